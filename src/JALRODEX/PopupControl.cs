/*
 * Creates and closes popups. It loads prefabs from asset bundles and parents each instance under
 * one of four roots: general, event, server or camera. Each creation method plays the popup sound,
 * returns null or does nothing when the prefab fails to load, and renames the instance to the
 * requested name. Closing works on the last child of a root. For the general root, ExceptionPopup
 * matches that name and hands certain popups to their own exit handlers instead of destroying
 * them.
 */
using System;
using UnityEngine;

namespace JALRODEX
{
    public class PopupControl : MonoBehaviour
    {
        #region UI Elemets
        public GameObject POPUP_ROUTE;
        public GameObject POPUP_EVENT_ROUTE;//이벤트팝업전용방
        public GameObject SERVER_POPUP_ROUTE;//서버팝업전용방
        public GameObject POPUP_CAM_ROUTE;

        #endregion
        private static PopupControl _instance;
        /// <summary>
        /// Finds an existing PopupControl in the scene on first use. It also searches again after
        /// the cached one is destroyed, because destroyed Unity objects test false. It never
        /// instantiates one, so it returns null if none is in the scene.
        /// </summary>
        public static PopupControl Instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = (PopupControl)FindObjectOfType(typeof(PopupControl));
                    Debug.Log("Create PopupControl");
                }

                return _instance;
            }
        }


        public GameObject PopupCreation(string name)
        {
            SoundManager.Instance.PlaySound(Bundles.Audio, SFXID.ResultPopup);

            var popup = AppHelper.LoadResource(Bundles.Popup, name) as GameObject;

            if (popup != null)
            {
                var temp = AppHelper.AddChild(POPUP_ROUTE, popup);
                // This reads the component on the instance returned by AddChild.
                if (temp.GetComponent<CommonPopup>() != null)
                {
                    // Only instances that carry a CommonPopup are set to SINGLE. Other prefabs are
                    // added unchanged.
                    temp.GetComponent<CommonPopup>().SetMethod(CommonPopup.CommonPopupState.SINGLE);
                }

                // Naming the instance after the prefab lets ExceptionPopup recognize it by string
                // when it is closed.
                temp.name = name;
                return temp;
            }

            return null;
        }

        /// <summary>
        /// Unlike the other creators, this returns nothing and does no CommonPopup setup.
        /// </summary>
        public void CamPopupCreation(string name)
        {
            SoundManager.Instance.PlaySound(Bundles.Audio, SFXID.ResultPopup);

            var popup = AppHelper.LoadResource(Bundles.CamPopup, name) as GameObject;

            if (popup != null)
            {
                var temp = AppHelper.AddChild(POPUP_CAM_ROUTE, popup);
                temp.name = name;
            }
        }

        public GameObject EventPopupCreation(string name)
        {
            SoundManager.Instance.PlaySound(Bundles.Audio, SFXID.ResultPopup);

            var popup = AppHelper.LoadResource(Bundles.Popup, name) as GameObject;

            if (popup != null)
            {
                var temp = AppHelper.AddChild(POPUP_EVENT_ROUTE, popup);
                if (temp.GetComponent<CommonPopup>() != null)
                {
                    temp.GetComponent<CommonPopup>().SetMethod(CommonPopup.CommonPopupState.SINGLE);
                }

                temp.name = name;
                return temp;
            }

            return null;
        }

        public CommonPopup CommonPopupCreation(string prefabName, CommonPopup.CommonPopupState type = CommonPopup.CommonPopupState.SINGLE,
            Action firstAction = null, Action secondAction = null, Action thirdAction = null)
        {
            SoundManager.Instance.PlaySound(Bundles.Audio, SFXID.ResultPopup);

            var popup = AppHelper.LoadResource(Bundles.Popup, prefabName) as GameObject;
            if (popup != null)
            {
                var temp = AppHelper.AddChild(POPUP_ROUTE, popup);
                // The prefab must carry a CommonPopup, because comp is used without a null check.
                // SetMethod wires up to three actions for the given state.
                var comp = temp.GetComponent<CommonPopup>();
                comp.GetComponent<CommonPopup>().SetMethod(type, firstAction, secondAction, thirdAction);

                temp.name = prefabName;
                return comp;
            }

            return null;
        }

        public CommonPopup CommonPopupCreation(string prefabName, string titleText, string descText, CommonPopup.CommonPopupState type = CommonPopup.CommonPopupState.SINGLE,
             Action firstAction = null, Action secondAction = null, Action thirdAction = null,
             string firstBtnText = "", string secondBtnText = "", string thirdBtnText = "")
        {
            SoundManager.Instance.PlaySound(Bundles.Audio, SFXID.ResultPopup);

            var popup = AppHelper.LoadResource(Bundles.Popup, prefabName) as GameObject;
            if (popup != null)
            {
                var temp = AppHelper.AddChild(POPUP_ROUTE, popup);
                var comp = temp.GetComponent<CommonPopup>();
                comp.GetComponent<CommonPopup>().SetMethod(type, firstAction, secondAction, thirdAction);

                temp.name = prefabName;
                // Texts are applied through the static CommonPopup.Instance, after SetMethod has
                // run.
                CommonPopup.Instance.SetTextToType(titleText, descText, firstBtnText, secondBtnText, thirdBtnText);
                return comp;
            }

            return null;
        }

        public CommonPopup ServerErrorPopupCreation(string name, CommonPopup.CommonPopupState type = CommonPopup.CommonPopupState.SINGLE,
            Action firstAction = null, Action secondAction = null, Action thirdAction = null)
        {
            SoundManager.Instance.PlaySound(Bundles.Audio, SFXID.ResultPopup);

            var popup = AppHelper.LoadResource(Bundles.Popup, name) as GameObject;

            if (popup != null)
            {
                // This lives under the server root, which DestroyLastCreatedPopup and
                // CheckPopupEmpty never look at.
                var temp = AppHelper.AddChild(SERVER_POPUP_ROUTE, popup);
                var comp = temp.GetComponent<CommonPopup>();
                comp.GetComponent<CommonPopup>().SetMethod(type, firstAction, secondAction, thirdAction);

                temp.name = name;
                return comp;
            }

            return null;
        }

        public GameObject PopupGetCreation(string name)
        {
            SoundManager.Instance.PlaySound(Bundles.Audio, SFXID.ResultPopup);

            var popup = AppHelper.LoadResource(Bundles.Popup, name) as GameObject;
            GameObject tempGameObject = null;            
            if (popup != null)
            {
                tempGameObject = AppHelper.AddChild(POPUP_ROUTE, popup);
                tempGameObject.name = name;
            }
            return tempGameObject;
        }

        public bool DestroyLastCreatedCamPopup()
        {
            // With no camera root, this returns false before any sound plays. With a root but no
            // children, the close sound plays and false is returned.
            if (POPUP_CAM_ROUTE == null)
            {
                return false;
            }

            SoundManager.Instance.PlaySound(Bundles.Audio, SFXID.CloseWindow);

            int count = POPUP_CAM_ROUTE.transform.childCount;            
            if (count == 0) return false;

            // Destroy takes effect at the end of the frame, so childCount does not drop until
            // then. Two calls in one frame would pick the same child.
            Destroy((PopupControl.Instance.POPUP_CAM_ROUTE.transform.GetChild(count - 1)).gameObject);
            return true;
        }

        public bool DestroyLastCreatedPopup()
        {
            // The close sound plays before the empty check, so it is heard even when nothing is
            // closed.
            SoundManager.Instance.PlaySound(Bundles.Audio, SFXID.CloseWindow);

            int count = POPUP_ROUTE.transform.childCount;
            if (count == 0)
                return false;
            var destroyResult = PopupControl.Instance.POPUP_ROUTE.transform.GetChild(count - 1).gameObject;
            // Named exceptions close through their own handlers and still report true. For
            // example, a last child named Mail calls UIMail.Instance.OnClickExitBtn and is not
            // destroyed here.
            if (ExceptionPopup(destroyResult.name))
            {
                return true;
            }
            Destroy((PopupControl.Instance.POPUP_ROUTE.transform.GetChild(count - 1)).gameObject);
            return true;
        }

        /// <summary>
        /// Only the general root is checked; event, server and camera popups do not count.
        /// </summary>
        public bool CheckPopupEmpty()
        {
            int count = POPUP_ROUTE.transform.childCount;
            return (count == 0);
        }
        /// <summary>
        /// Returns true when the name was handled, which skips the caller's Destroy.
        /// UserLevelUpPopup is handled by doing nothing, so closing the last popup this way leaves
        /// it open.
        /// </summary>
        bool ExceptionPopup(string popupName)
        {
            switch(popupName)
            {
                case "TeamBattleRoomPopup":
                    UITeamBattleRoomPopup.Instance.OnExitButton();
                    return true;

                case "Mail":
                    UIMail.Instance.OnClickExitBtn();
                    return true;
                case "AdventurePopup":
                    AdventurePopup.Instance.OnCancleButtonClicked();
                    return true;
                case "CommonPopup":
                    CommonPopup.Instance.OKBtnClicked();
                    return true;
                case "UserLevelUpPopup":
                    return true;

            }
            return false;
        }
    }
}
