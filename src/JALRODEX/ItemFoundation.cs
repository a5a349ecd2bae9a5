/*
 * Defines value records for rewards and item effects that parse themselves field by field from
 * text or binary readers, plus the base wrapper around an item definition record. Each main effect
 * reads a status type followed by a base/increase pair. Each sub effect reads a changer type
 * followed by a weight pair and a probability pair, so the stream order must match exactly.
 * ItemFoundation forwards common definition fields, and Create builds the concrete Item from the
 * table.
 */
using UnityEngine;

namespace JALRODEX
{
    /// <summary>
    /// Read-only pair of reward kind and amount; a default instance holds the zero value of both.
    /// </summary>
    public struct RewardInfo
    {
        private RewardType _type;
        private int _value;

        public RewardInfo(RewardType type, int value)
        {
            this._type = type;
            this._value = value;
        }

        public RewardType Type
        {
            get { return _type; }
        }

        public int Value
        {
            get { return _value; }
        }
    }

    public struct ItemEffectValues
    {
        private float _value;
        private float _increase;

        public float Value { get { return _value; } }
        public float Increase { get { return _increase; } }

        /// <summary>
        /// Reads the base value, then the per-level increase; stops at the first failed field and
        /// returns false, leaving fields read before it already set.
        /// </summary>
        public bool Read(System.IO.TextReader reader)
        {
            if (!IOHelper.Read<float>(reader, "ItemEffectValues::_value", ref _value))
                return false;
            if (!IOHelper.Read<float>(reader, "ItemEffectValues::_increase", ref _increase))
                return false;

            return true;
        }
        /// <summary>
        /// Two 32-bit floats in the same order as the text format; end of stream surfaces as a
        /// reader exception rather than a false result.
        /// </summary>
        public bool ReadBinary(System.IO.BinaryReader reader)
        {
            _value = reader.ReadSingle();
            _increase = reader.ReadSingle();
            return true;
        }
    }

    public struct ItemMainEffect
    {
        private StatusType _type;
        /// <summary>
        /// A mutable field, so Read can fill it in place through this; reading into a copy would
        /// lose the values.
        /// </summary>
        private ItemEffectValues _values;

        public StatusType Type { get { return _type; } }
        public float Base { get { return _values.Value; } }
        public float Increase { get { return _values.Increase; } }


        /// <summary>
        /// The type is read as an int and cast to StatusType without a range check.
        /// </summary>
        public bool Read(System.IO.TextReader reader)
        {
            int type = 0;
            if (!IOHelper.Read<int>(reader, "ItemMainEffect::_type", ref type))
                return false;

            _type = (StatusType)type;

            if (!this._values.Read(reader))
                return false;

            return true;
        }
        /// <summary>
        /// Binary layout: an Int32 type, then the eight bytes of the value pair.
        /// </summary>
        public bool ReadBinary(System.IO.BinaryReader reader)
        {
            int type = 0;
            type = reader.ReadInt32();
            _type = (StatusType)type;

            if (!this._values.ReadBinary(reader))
                return false;
            return true;
        }
    }

    /// <summary>
    /// Pairs a status changer type with a weight and a probability, each stored as a base plus a
    /// per-level increase.
    /// </summary>
    public struct ItemSubEffect
    {
        private StatusChangerType _type;
        private ItemEffectValues _weight;
        private ItemEffectValues _probability;

        public StatusChangerType Type { get { return _type; } }
        public float WeightBase { get { return _weight.Value; } }
        public float WeightIncrease { get { return _weight.Increase; } }
        public float ProbBase { get { return _probability.Value; } }
        public float ProbIncrease { get { return _probability.Increase; } }

        public bool Read(System.IO.TextReader reader)
        {
            int type = 0;
            if (!IOHelper.Read<int>(reader, "ItemSubEffect::_type", ref type))
                return false;

            _type = (StatusChangerType)type;

            if (!this._weight.Read(reader))
                return false;

            if (!this._probability.Read(reader))
                return false;

            return true;
        }
        /// <summary>
        /// Binary layout: Int32 type, then weight value and increase, then probability value and
        /// increase.
        /// </summary>
        public bool ReadBinary(System.IO.BinaryReader reader)
        {
            int type = 0;
            type = reader.ReadInt32();
            _type = (StatusChangerType)type;

            if (!this._weight.ReadBinary(reader))
                return false;

            if (!this._probability.ReadBinary(reader))
                return false;

            return true;
        }
    }

    /// <summary>
    /// Holds a definition record and exposes its common fields; subclasses can swap the record
    /// through ChangeDefinition.
    /// </summary>
    public class ItemFoundation
    {
        private TRItemFoundation _definition;

        public ItemFoundation(TRItemFoundation definition)
        {
            this._definition = definition;
        }

        // Definition
        public TRItemFoundation Definition { get { return _definition; } }
        public int Index { get { return _definition.Index; } }
        public ItemType Type { get { return _definition.Type; } }
        public string Path { get { return _definition.Path; } }
        public string Name { get { return _definition.Name; } }
        public string Desc { get { return _definition.Desc; } }
        public Sprite SmallIcon { get { return _definition.SmallIcon; } }
        public Sprite LargeIcon { get { return _definition.LargeIcon; } }

        public override string ToString()
        {
            return string.Format("index:{0}, type:{1}, name:{2}", Index, Type, Name);
        }

        /// <summary>
        /// Does nothing here; Item overrides it to clear the item's options through the Items
        /// singleton.
        /// </summary>
        public virtual void RemoveItemOption(){}

        protected void ChangeDefinition(TRItemFoundation definition)
        {
            this._definition = definition;
        }


        /// <summary>
        /// Returns null when the index is missing or its definition is not a TRItem; otherwise
        /// returns an Item.
        /// </summary>
        public static ItemFoundation Create(int index)
        {
            ItemFoundation itemFoundation = null;

            TRItem def = Tables.Instance.GetItem(index) as TRItem;
            if (def == null)
            {
                return null;
            }

            itemFoundation = new Item(def);

            return itemFoundation;
        }
    }
}
