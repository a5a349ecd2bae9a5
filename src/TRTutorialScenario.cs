/*
 * Holds one tutorial scenario entry as three integers: speaker index, speaker face and dialog.
 * Read takes each through a labeled IOHelper call, and ReadBinary reads three Int32 values in the
 * same order. Both return false if the base read fails.
 */
using System.IO;
using UnityEngine;

public class TRTutorialScenario : TRFoundation
{
    int _speakerIndex;
    int _speakerFace;
    int _dialog;

    public int SpeakerIndex { get { return _speakerIndex; } }
    public int SpeakerFace { get { return _speakerFace; } }
    public int Dialog { get { return _dialog; } }

    public override bool Read(TextReader reader)
    {
        if (!base.Read(reader))
            return false;

        if (!IOHelper.Read(reader, "TRTutorialScenario::_speakerIndex", ref _speakerIndex))
            return false;
        if (!IOHelper.Read(reader, "TRTutorialScenario::_speakerFace", ref _speakerFace))
            return false;
        if (!IOHelper.Read(reader, "TRTutorialScenario::_dialog", ref _dialog))
            return false;

        return true;
    }

    public override bool ReadBinary(BinaryReader reader)
    {
        if (!base.ReadBinary(reader))
            return false;

        _speakerIndex = reader.ReadInt32();
        _speakerFace = reader.ReadInt32();
        _dialog = reader.ReadInt32();

        return true;
    }
}
