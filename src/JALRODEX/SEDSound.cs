/*
 * Defines a sound skill event: the effect sound name, one volume for the selected unit and one for
 * the other party members. These are read after the base entries and given to an SEPSound.
 */
using System.IO;
using UnityEngine;

namespace JALRODEX
{
    public class SEDSound : SEDFoundation
    {
        private string _name                = string.Empty; // 효과음 이름
        private float _selectPlayerVolume   = 1.0f;         // 선택된 유닛 효과음 볼륨 (0.0f ~ 10.0f)
        private float _partyPlayerVolume    = 0.5f;         // 선택안된 유닛 효과음 볼륨 (0.0f ~ 10.0f)

        #region property

        public string Name
        {
            get { return _name; }
        }

        public float SelectPlayerVolume
        {
            get { return _selectPlayerVolume; }
        }

        public float PartyPlayerVolume
        {
            get { return _partyPlayerVolume; }
        }
        #endregion

        /// <summary>
        /// Entries are read as name, selected volume, then party volume. The volumes are stored
        /// exactly as read, with no clamping to the 0 to 10 range noted on the fields.
        /// </summary>
        public override bool Read(TextReader reader)
        {
            if (!base.Read(reader))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_name", ref _name))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_selectPlayerVolume", ref _selectPlayerVolume))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_partyPlayerVolume", ref _partyPlayerVolume))
            {
                return false;
            }

            return true;
        }

        public override SEPFoundation CreatePlayer()
        {
            return new SEPSound(this);
        }
    }
}
