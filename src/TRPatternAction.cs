/*
 * Holds one named action with a list of float parameters, loaded from labelled text or binary
 * after the base fields. Values returns a fresh ArrayList copy of the floats on each access, so
 * callers cannot change the stored array through it.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class TRPatternAction : TRFoundation
{
    private string _actionName;
    private float[] _values;

    public string ActionName { get { return _actionName; } }
    public ArrayList Values { get { return new ArrayList(_values); } }

    public override bool Read(TextReader reader)
    {
        if (!base.Read(reader))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPatternAction::_actionName", ref _actionName))
        {
            return false;
        }
        IOHelper.ReadArray(reader, string.Empty, ref _values);
        return true;
    }

    public override bool ReadBinary(BinaryReader reader)
    {
        if (!base.ReadBinary(reader))
        {
            return false;
        }
        _actionName = reader.ReadString();
        IOHelper.ReadBinaryArray(reader, string.Empty, ref _values);
        return true;
    }
}
