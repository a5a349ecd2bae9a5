/*
 * Plain data for one gacha card reveal: its card index, item grade and show time, all zero when
 * the parameterless constructor is used.
 */
using UnityEngine;

namespace JALRODEX
{
    public class GachaCardOpenInfo
    {
        public int _cardIndex = 0;
        public int _itemGrade = 0;
        public float _showTime = 0.0f;

        public GachaCardOpenInfo() { }

        public GachaCardOpenInfo(int cardIndex, float showTime, int itemGrade)
        {
            _cardIndex = cardIndex;
            _showTime = showTime;
            _itemGrade = itemGrade;
        }
    }
}
