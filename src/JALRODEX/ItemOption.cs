/*
 * Holds option values for single items. ItemOptionsInfo ties a serial and an item index to an
 * array of ItemOptionInfo, and each ItemOptionInfo carries an option index with an int or float
 * value.
 */
using UnityEngine;

namespace JALRODEX
{
    public class ItemOptionsInfo
    {
        private long _srl;
        private int _itemIndex;
        private ItemOptionInfo[] _itemOptionInfo = null;

        public ItemOptionsInfo()
        {
        }

        public long Srl { get { return _srl; } }
        public int ItemIndex { get { return _itemIndex; } }
        public ItemOptionInfo[] ItemOptionInfoArray { get { return _itemOptionInfo; } }

        /// <summary>
        /// Keeps the given array reference rather than copying it.
        /// </summary>
        public void SetOptions(long srl, int itemIndex, ItemOptionInfo[] optionInfo)
        {
            _srl = srl;
            _itemIndex = itemIndex;
            _itemOptionInfo = optionInfo;
        }
    }

    public class ItemOptionInfo
    {
        private int _index;
        private int _currentOptionIntValue;
        private float _currentOptionFloatValue;

        public ItemOptionInfo()
        {
        }

        public int Index { get { return _index; } }
        public int IntValue { get { return _currentOptionIntValue; } }
        public float FloatValue { get { return _currentOptionFloatValue; } }

        /// <summary>
        /// Each setter overwrites the index but leaves the other value untouched, so after mixed
        /// calls IntValue and FloatValue can both be nonzero.
        /// </summary>
        public void SetIntValue(int index, int currentOptionIntValue)
        {
            _index = index;
            _currentOptionIntValue = currentOptionIntValue;
        }

        public void SetFloatValue(int index, float currentOptionFloatValue)
        {
            _index = index;
            _currentOptionFloatValue = currentOptionFloatValue;
        }
    }
}
