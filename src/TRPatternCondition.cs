/*
 * Holds a condition entry with a name, a predicate string, a value-type string and a float array,
 * read in that order from text or binary after the base fields.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class TRPatternCondition : TRFoundation
{
    private string _conditionName;
    private string _predicate;
    private string _valueType;
    private float[] _values;

    public string ConditionName { get { return _conditionName; } }
    public string Predicate { get { return _predicate; } }
    public string ValueType { get { return _valueType; } }
    /// <summary>
    /// Shortcut for the first element; it throws IndexOutOfRangeException when the array is empty
    /// and needs one of the readers to have run first.
    /// </summary>
    public float Value { get { return _values[0]; } }
    /// <summary>
    /// Builds a new ArrayList on each access, holding boxed copies of the floats, so edits to it
    /// never reach _values.
    /// </summary>
    public ArrayList Values { get { return new ArrayList(_values); } }

    public override bool Read(TextReader reader)
    {
        if (!base.Read(reader))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPatternCondition::_conditionName", ref _conditionName))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPatternCondition::_predicate", ref _predicate))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPatternCondition::_valueType", ref _valueType))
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
        _conditionName = reader.ReadString();
        _predicate = reader.ReadString();
        _valueType = reader.ReadString();
        IOHelper.ReadBinaryArray(reader, string.Empty, ref _values);
        return true;
    }
}
