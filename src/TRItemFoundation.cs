/*
 * Base record for item rows: an asset path, two string-table indexes and an item type, read after
 * TRFoundation's fields, plus two sprites loaded lazily from the path. Name and Desc look up
 * Tables.Instance on every access instead of caching the text. Each icon getter calls LoadIcons
 * whenever its cached sprite is null.
 */
using UnityEngine;
using System;
using System.Text;
using System.IO;
using JALRODEX;

public class TRItemFoundation : TRFoundation
{
    string      _path = string.Empty;
    int         _nameIndex = 0;
    int         _descIndex = 0;
    ItemType    _type = ItemType.Unknown;

    Sprite      _smallIcon = null;
    Sprite      _largeIcon = null;

    public string   Path { get { return _path; } }
    
    public int      NameIndex { get { return _nameIndex; } }
    public string   Name { get { return Tables.Instance.GetString(_nameIndex); } }

    public int      DescIndex { get { return _descIndex; } }
    public string   Desc { get { return Tables.Instance.GetString(_descIndex); } }

    public ItemType Type { get { return _type; } }
    /// <summary>
    /// A failed load leaves the field null, so every later access tries loading again.
    /// </summary>
    public Sprite   SmallIcon
    {
        get
        {
            if (_smallIcon == null)
                LoadIcons();
            return _smallIcon;
        }
    }
    public Sprite LargeIcon
    {
        get
        {
            if (_largeIcon == null)
                LoadIcons();
            return _largeIcon;
        }
    }

    public override bool Read(TextReader reader)
    {
        if (!base.Read(reader)) return false;

        if (!IOHelper.Read<string>  (reader, "TRItemFoundation::_path",         ref _path))         return false;
        if (!IOHelper.Read<int>     (reader, "TRItemFoundation::_nameIndex",    ref _nameIndex))    return false;
        if (!IOHelper.Read<int>     (reader, "TRItemFoundation::_descIndex",    ref _descIndex))    return false;

        int type = 0;
        // The int is cast to ItemType without a check. CheckValidation is where undefined values
        // and Unknown are rejected.
        if (!IOHelper.Read<int>     (reader, "TRItemFoundation::_type",         ref type))          return false;
        _type = (ItemType)type;

        return true;
    }

    public override bool ReadBinary(BinaryReader reader)
    {
        if (!base.ReadBinary(reader)) return false;

        _path       = reader.ReadString();
        _nameIndex  = reader.ReadInt32();
        _descIndex  = reader.ReadInt32();

        int type    = 0;
        type        = reader.ReadInt32();
        _type       = (ItemType)type;

        return true;
    }

    /// <summary>
    /// Stops at the first null result, so _largeIcon keeps its previous value when the small icon
    /// fails to load.
    /// </summary>
    public virtual bool LoadIcons()
    {
        _smallIcon = AssetBundleLoader.Instance.LoadSprite(_path);
        if (_smallIcon == null) return false;

        _largeIcon = AssetBundleLoader.Instance.LoadSprite(_path);
        if (_largeIcon == null) return false;

        return true;
    }

    /// <summary>
    /// Drops both references so that the next icon access loads them again.
    /// </summary>
    public virtual void ReleaseIcons()
    {
        _smallIcon = null;
        _largeIcon = null;
    }

    bool CheckValidation()
    {
        if (!Enum.IsDefined(typeof(ItemType), _type) || _type == ItemType.Unknown) return false;
        return true;
    }
}
