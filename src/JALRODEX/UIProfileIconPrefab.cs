/*
 * One entry in a profile icon list. SetProfilePrefab stores the icon's table row and index, then
 * shows either the icon sprite loaded from the row's path or a disabled image, depending on
 * ownership. A click passes the stored row to ProfilePopup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIProfileIconPrefab : MonoBehaviour
    {
        public GameObject ProfileImage;
        public GameObject DisableImage;
        public GameObject SelectImage;
        public int ProfileIndex;

        private TRProfileIcon profileTbl;

        public void SetProfilePrefab(TRProfileIcon info, bool isOwn)
        {
            profileTbl = info;
            ProfileIndex = info.Index;

            if (isOwn)
            {
                DisableImage.SetActive(false);
                ProfileImage.GetComponent<Image>().sprite = AssetBundleLoader.Instance.LoadSprite(profileTbl.Path);
            }
            else
            {
                // Icons that are not owned load no sprite; the image is hidden instead.
                ProfileImage.SetActive(false);
                DisableImage.SetActive(true);
            }
        }

        public void SetSelected(bool isActive)
        {
            SelectImage.SetActive(isActive);
        }

        /// <summary>  Button Event  </summary>
        public void OnClickProfileIcon()
        {
            // SetProfilePrefab must have run first, or profileTbl is still null here.
            ProfilePopup.Instance.SelectProfile(profileTbl);
        }
    }
}
