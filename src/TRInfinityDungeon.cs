/*
 * Holds read-only data for one floor entry, loaded from a binary stream. The data is a floor
 * number, a scene name, a wave array, a recommended attack power, two groups of type, value and
 * count fields (Res and RepeatRes), and a background-music index. Only the binary reader is
 * overridden, so the text Read is the one inherited from TRFoundation.
 */
using UnityEngine;
using System.IO;

public class TRInfinityDungeon : TRFoundation
{
    int             _floor                          = 0;
    string          _scene                          = string.Empty;
    /// <summary>
    /// Stays null until ReadBinary fills it through IOHelper.ReadBinaryArray.
    /// </summary>
    int[]           _waves                          = null;
    int             _recommendedAttackPower         = 0;
    int             _resType                        = 0;
    int             _resValue                       = 0;
    int             _resCount                       = 0;
    int             _repeatResType                  = 0;
    int             _repeatResValue                 = 0;
    int             _repeatResCount                 = 0;
    int             _bgmSoundIndex                  = 0;

    public int      Floor                           { get { return _floor;                      } }
    public string   Scene                           { get { return _scene;                      } }
    public int[]    Waves                           { get { return _waves;                      } }
    public int      RecommendedAttackPower          { get { return _recommendedAttackPower;     } }
    public int      ResType                         { get { return _resType;                    } }
    public int      ResValue                        { get { return _resValue;                   } }
    public int      ResCount                        { get { return _resCount;                   } }
    public int      RepeatResType                   { get { return _repeatResType;              } }
    public int      RepeatResValue                  { get { return _repeatResValue;             } }
    public int      RepeatResCount                  { get { return _repeatResCount;             } }
    public int      BGMSoundIndex                   { get { return _bgmSoundIndex;              } }
    
    /// <summary>
    /// Fields are read strictly in declaration order after the base fields, so adding or reordering
    /// a read shifts every later value. The method returns false only when the base read fails, and
    /// a truncated stream throws from BinaryReader.
    /// </summary>
    public override bool ReadBinary(BinaryReader reader)
    {
        if (!base.ReadBinary(reader))                           return false;

        _floor                      = reader.ReadInt32();
        _scene                      = reader.ReadString();
        // Passes an empty label, unlike the labelled array reads in TRItem.
        IOHelper.ReadBinaryArray(reader, string.Empty, ref _waves);
        _recommendedAttackPower     = reader.ReadInt32();
        _resType                    = reader.ReadInt32();
        _resValue                   = reader.ReadInt32();
        _resCount                   = reader.ReadInt32();
        _repeatResType              = reader.ReadInt32();
        _repeatResValue             = reader.ReadInt32();
        _repeatResCount             = reader.ReadInt32();
        _bgmSoundIndex              = reader.ReadInt32();

        return true;
    }
}
