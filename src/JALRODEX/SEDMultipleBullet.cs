/*
 * Defines a multi-bullet skill event from one template SEDBullet and a count. Read loads the count
 * and then the template, and CreateBullets fills the list with that many clones, so Bullets
 * reflects the last successful Read. LoadResource prepares only the template's resources, and
 * CreatePlayer hands everything to an SEPMultipleBullet.
 */
using System.IO;
using UnityEngine;
using System.Collections.Generic;

namespace JALRODEX
{
    public class SEDMultipleBullet : SEDFoundation
    {
        private List<SEDBullet> _bullets;
        private SEDBullet       _mainBullet;
        private int             _count;

        public SEDMultipleBullet()
            : base()
        {
            _bullets = new List<SEDBullet>();
            _mainBullet = new SEDBullet();
        }

        #region property
        public List<SEDBullet> Bullets
        {
            get { return _bullets; }
        }

        public SEDBullet MainBullet
        {
            get { return _mainBullet; }
        }

        public int Count
        {
            get { return _count; }
        }
        #endregion


        /// <summary>
        /// Clears the list before refilling it, so repeated calls never accumulate bullets, and a
        /// count of zero or less leaves it empty. Example: a count of 3 gives three separate clones
        /// of the template.
        /// </summary>
        public void CreateBullets()
        {
            _bullets.Clear();

            for (int i = 0; i < _count; ++i)
            {
                _bullets.Add(_mainBullet.Clone() as SEDBullet);
            }
        }

        public override bool Read(TextReader reader)
        {
            if (!base.Read(reader))
                return false;

            if (!IOHelper.Read(reader, ClassName + "::_count", ref _count))
                return false;

            bool bResult = false;
            if (_mainBullet == null)
            {
                Debug.Log("Not Found _mainBullet");
                _mainBullet = new SEDBullet();
            }

            if (_mainBullet != null)
            {
                // The template reads its own block directly after the count, through OnRead rather
                // than Read.
                bResult = _mainBullet.OnRead(reader);
                _mainBullet.SetActiveTime(ActiveTime); // 다른 발사체와 달리 시간차 발생없이 나가므로, 해당 발사체 정보로 ActiveTime을 덮어씀
            }
            

            // The list is rebuilt only after the template reads successfully, so a failed read
            // leaves the previous bullets in place.
            if (bResult)
            {
                CreateBullets();
            }

            return bResult;
        }

        public override bool LoadResource()
        {
            return _mainBullet.LoadResource();
        }

        public override SEPFoundation CreatePlayer()
        {
            return new SEPMultipleBullet(this);
        }
    }
}
