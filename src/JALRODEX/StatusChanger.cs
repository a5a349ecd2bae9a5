using System;

namespace JALRODEX
{
    /// <summary>
    /// Holds one resistance entry; until SetInfo is called, the type is the Length sentinel and
    /// resistance is zero.
    /// </summary>
    public class StatusChangerResistInfo
    {
        StatusChangerType _type;
        Infliction _infliction;
        ResistType _resistType;
        
        float _resistance;
        
        #region init / close / clear
        public StatusChangerResistInfo()
        {
            _type = StatusChangerType.Length;
            _infliction = Infliction.None;
            _resistType = ResistType.None;
            _resistance = 0f;
        }

        public void SetInfo(StatusChangerType type, Infliction infliction, ResistType resistType, float resistance)
        {
            _type = type;
            _infliction = infliction;
            _resistType = resistType;
            _resistance = resistance;
        }

        #endregion

        #region functions

        public float GetResistance() { return _resistance; }
        #endregion
    }


    /// <summary>
    /// Carries whether a status-change slow finished and its weight, which defaults to zero.
    /// </summary>
    public class StatusChangerSlowAddedEventArgs : EventArgs
    {
        public bool isCompleted;
        public float weight;
        public StatusChangerSlowAddedEventArgs(bool isCompleted, float weight = 0f) : base()
        {
            this.isCompleted = isCompleted;
            this.weight = weight;
            }
        }

    /// <summary>
    /// Same shape as the status-changer args, but raised for slows caused by damage.
    /// </summary>
    public class DamageSlowAddedEventArgs : EventArgs
    {
        public bool isCompleted;
        public float weight;
        public DamageSlowAddedEventArgs(bool isCompleted, float weight = 0f) : base()
        {
            this.isCompleted = isCompleted;
            this.weight = weight;
        }
    }
}
