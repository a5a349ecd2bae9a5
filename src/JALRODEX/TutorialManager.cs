/*
 * Runs the tutorial's step handlers. Awake stores the instance and fills the static OnEvent table,
 * and Start removes the whole GameObject when every entry of Sharing.Tutorial equals 10000.
 * Callers pass an event name to ActivateEvent, which parses it to EVENT_TUTORIAL and runs the
 * matching static handler with a TutorialCommon payload. Enter handlers mostly build the overlay
 * through CreateInfomation, and some also send a save or item request through HttpManager. Exit
 * handlers press the matching game UI button in code and clear the overlay with
 * TutorialCommander.DestroyChildren. SetTutorialInputCommand queues the remaining steps of a
 * group, and the Receive methods add server items to Items.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

namespace JALRODEX
{
    public class TutorialManager : MonoBehaviour
    {
        #region private field
        /// <summary>
        /// Assigned in Awake, so the last instance to wake wins. Static handlers such as
        /// OnClickedBlockBtn reach instance state through it.
        /// </summary>
        private static TutorialManager _instance;

        private readonly Vector2 initPos = new Vector2(0, 0);
        private readonly int initType = 0;

        private Dictionary<string, TutorialInputCommand> _dicCommand = new Dictionary<string, TutorialInputCommand>();

        /// <summary>
        /// Each member's integer value is its slot in OnEvent. Length stays last, so its value
        /// equals the number of real events and sizes the array. ActivateEvent matches callers'
        /// strings against these names, so renaming a member changes the string that must be sent.
        /// </summary>
        private enum EVENT_TUTORIAL
        {
            EnterNickName,
            ExitNickName,
            EnterSaveExplain,
            EnterExplain,
            ExitDestroyExplain,
            EnterInventory,
            ExitClickedItem,
            ExitClickedReinforce,
            ExitClickedMaterial,
            ExitClickedShopPurchase,
            ExitClickedStage,
            ExitClickedStageStart,
            ExitDailyDungeon,
            ExitAdventure,
            ExitTeamBattle,
            ExitTeamBattleBoss,
            ExitPvP,
            ExitPvPEnter,
            EnterAffinity,
            EnterThdam,
            ExitClickedGiftTab,
            ExitClickedGiftBtn,
            EnterBlacksmith,
            ExitClickedBlacksmithItem,
            ExitClickedBlacksmithCreate,
            EnterRaid,
            ExitClickedRaidReady,
            ExitClickedRaidStart,
            EnterReinforceExplain,
            Length,
        }
        #endregion

        #region public method
        /// <summary>
        /// Null until an instance's Awake has run.
        /// </summary>
        public static TutorialManager Instance
        {
            get
            {
                return _instance;
            }
        }
        #endregion

        #region unity event function
        /// <summary>
        /// Filling the table in Awake means it is ready before Start runs on objects loaded with
        /// this one, which may call ActivateEvent.
        /// </summary>
        void Awake()
        {
            _instance = this;

            RegisterEvents();
        }

        /// <summary>
        /// CheckTutorial may destroy this object on its first frame when no group has anything left
        /// to show.
        /// </summary>
        void Start()
        {
            CheckTutorial();
        }
        #endregion

        #region private method
        /// <summary>
        /// Assigns a handler to every EVENT_TUTORIAL slot except Length. Because OnEvent is static,
        /// a second instance's Awake only reassigns the same handlers. A member left out here would
        /// leave a null slot, and ActivateEvent would throw NullReferenceException for it.
        /// </summary>
        private void RegisterEvents()
        {
            OnEvent[(int)EVENT_TUTORIAL.EnterNickName]            = OnEnterNickName;
            OnEvent[(int)EVENT_TUTORIAL.ExitNickName]             = OnExitNickName;
            OnEvent[(int)EVENT_TUTORIAL.EnterSaveExplain]         = OnEnterSaveExplain;
            OnEvent[(int)EVENT_TUTORIAL.EnterExplain]             = OnEnterExplain;
            OnEvent[(int)EVENT_TUTORIAL.ExitDestroyExplain]       = OnExitDestroyExplain;
            OnEvent[(int)EVENT_TUTORIAL.EnterInventory]           = OnEnterInventory;
            OnEvent[(int)EVENT_TUTORIAL.ExitClickedItem]          = OnExitClickedItem;
            OnEvent[(int)EVENT_TUTORIAL.ExitClickedReinforce]     = OnExitClickedReinforce;
            OnEvent[(int)EVENT_TUTORIAL.ExitClickedMaterial]      = OnExitClickedMaterial;
            OnEvent[(int)EVENT_TUTORIAL.ExitClickedShopPurchase]  = OnExitClickedShopPurchase;
            OnEvent[(int)EVENT_TUTORIAL.ExitClickedStage]         = OnExitClickedStage;
            OnEvent[(int)EVENT_TUTORIAL.ExitClickedStageStart]    = OnExitClickedStageStart;
            OnEvent[(int)EVENT_TUTORIAL.ExitDailyDungeon]         = OnExitDailyDungeon;
            OnEvent[(int)EVENT_TUTORIAL.ExitAdventure]            = OnExitAdventure;
            OnEvent[(int)EVENT_TUTORIAL.ExitTeamBattle]           = OnExitTeamBattle;
            OnEvent[(int)EVENT_TUTORIAL.ExitTeamBattleBoss]       = OnExitTeamBattleBoss;
            OnEvent[(int)EVENT_TUTORIAL.ExitPvP]                  = OnExitPvP;
            OnEvent[(int)EVENT_TUTORIAL.ExitPvPEnter]             = OnExitPvPEnter;
            OnEvent[(int)EVENT_TUTORIAL.EnterAffinity]            = OnEnterAffinity;
            OnEvent[(int)EVENT_TUTORIAL.EnterThdam]               = OnEnterThdam;
            OnEvent[(int)EVENT_TUTORIAL.ExitClickedGiftTab]       = OnExitClickedGiftTab;
            OnEvent[(int)EVENT_TUTORIAL.ExitClickedGiftBtn]       = OnExitClickedGiftBtn;
            OnEvent[(int)EVENT_TUTORIAL.EnterBlacksmith]          = OnEnterBlacksmith;
            OnEvent[(int)EVENT_TUTORIAL.ExitClickedBlacksmithItem] = OnExitClickedBlacksmithItem;
            OnEvent[(int)EVENT_TUTORIAL.ExitClickedBlacksmithCreate] = OnExitClickedBlacksmithCreate;
            OnEvent[(int)EVENT_TUTORIAL.EnterRaid] = OnEnterRaid;
            OnEvent[(int)EVENT_TUTORIAL.ExitClickedRaidReady] = OnExitClickedRaidReady;
            OnEvent[(int)EVENT_TUTORIAL.ExitClickedRaidStart] = OnExitClickedRaidStart;
            OnEvent[(int)EVENT_TUTORIAL.EnterReinforceExplain] = OnEnterReinforceExplain;
        }

        // 외부에서 Activate 호출
        public void ActivateEvent(string type, TutorialCommon result)
        {
            // Enum.Parse here is case-sensitive and throws ArgumentException for a name that is
            // not a member. The name "Length" parses to the array size itself, so it is not a
            // usable event.
            OnEvent[(int)System.Enum.Parse(typeof(EVENT_TUTORIAL), type)](result);
            
        }

        /// <summary>
        /// Looks for any Sharing.Tutorial entry other than 10000. If none is found, the GameObject
        /// is destroyed, and that includes an empty array. Example: {10000, 10000} destroys it,
        /// while {10000, 5} keeps it. OnClickSkipButton calls this again after clearing the current
        /// steps.
        /// </summary>
        public void CheckTutorial()
        {
            bool done = false;
            for(int i = 0; i < Sharing.Tutorial.Length; i++)
            {
                if (Sharing.Tutorial[i] != 10000)
                {
                    done = true;
                    break;
                }
            }
            if(!done)
            {
                // Unity defers Destroy to the end of the frame, so the rest of the current call
                // still runs on the live object.
                Destroy(this.gameObject);
            }
        }

        /// <summary>
        /// Reads the group's saved progress index from Sharing.Tutorial[(int)type] and finds that
        /// table row. It then takes every row sharing the row's TutorialGroup and queues a command
        /// for each row at or after the saved index, in the order the table returns them. Example:
        /// with a saved index of 103 in a group holding 101 to 105, rows 103, 104 and 105 are
        /// queued.
        /// </summary>
        public void SetTutorialInputCommand(TutorialType type)
        {
            // 튜토리얼 그룹 리스트 받아와서 처리하는 부분(동적으로 관리하는 부분)
            int groupType = (int)type;
            TRTutorial tblStart = Tables.Instance.GetTutorialByIndex(Sharing.Tutorial[groupType]);
            List<TRTutorial> tblList = Tables.Instance.GetTutorialListGroup(tblStart.TutorialGroup);
            TutorialInputController.Instance.NowGoingTutoIndex = Sharing.Tutorial[groupType];   // 현재 진행중인 튜토리얼 인덱스 

            for (int i = 0; i < tblList.Count; i++)
            {
                // Using >= keeps the saved step itself, so resuming repeats the step that was in
                // progress rather than skipping it.
                if (tblList[i].Index >= Sharing.Tutorial[groupType])
                {
                    // TutorialWork picks the command class. A row with any other value is only
                    // logged and gets no command, so that step is never queued.
                    switch (tblList[i].TutorialWork)
                    {
                        case "CmdCheck":
                            TutorialInputController.Instance.AddCommand(new CmdCheck(tblList[i]));
                            break;
                        case "CmdAffinityThdam":
                            TutorialInputController.Instance.AddCommand(new CmdAffinityThdam(tblList[i]));
                            break;
                        default:
                            Debug.Log("Doesn't have a TutorialWork Type.");
                            break;
                    }
                }
            }
                
        }

        #region OnEvent Methord
        public static void OnEnterNickName(TutorialCommon result)
        {
            TutorialCommander.Instance.CreateNickNamePopup();
        }

        /// <summary>
        /// The payload must be a TutorialInfo, or the cast throws InvalidCastException. The popup
        /// is removed before the save request is sent.
        /// </summary>
        public static void OnExitNickName(TutorialCommon result)
        {
            TutorialCommander.Instance.DestroyNickNamePopup();

            // Request Save Directly (new)
            UIIndicator.Instance.Show(IndicatorState.Receiving);
            // Sends the fixed value 10000 for this group, the same value CheckTutorial skips over
            // when deciding whether to keep the manager.
            HttpManager.Instance.CallTutorialSave(((TutorialInfo)result).TutorialGroup, 10000);
        }

        /// <summary>
        /// The save request goes out before the overlay is built, the reverse of OnEnterInventory's
        /// order.
        /// </summary>
        public static void OnEnterSaveExplain(TutorialCommon result)
        {
            TutorialInfo info = (TutorialInfo)result;

            // Request Save Directly
            UIIndicator.Instance.Show(IndicatorState.Receiving);
            HttpManager.Instance.CallTutorialSave(info.TutorialGroup, 10000);

            CreateInfomation(info);
        }

        public static void OnEnterExplain(TutorialCommon result)
        {
            TutorialInfo info = (TutorialInfo)result;

            CreateInfomation(info);
        }

        /// <summary>
        /// When the first item-data panel is active, the first hole rectangle and the select effect
        /// position are overwritten with fixed coordinates before drawing. Otherwise the table
        /// values are drawn unchanged. Because the new SelectEffectPos is non-zero,
        /// CreateInfomation builds a separate select-effect button for this case instead of using
        /// the shared render button.
        /// </summary>
        public static void OnEnterReinforceExplain(TutorialCommon result)
        {
            TutorialInfo info = (TutorialInfo)result;

            Debug.Log("OnEnterReinforceExplain");
            // 튜토리얼의 강화 선택창 부분을 관리 => 이외의 영웅이 선택된 상황을 관리해주는 부분
            if (UIHero.Instance.GetUIHeroInventory.GetUIItemData[0].gameObject.activeSelf)  // 아리아 := 강화선택창
            {
                info.HoleMin[0] = new Vector2(41, -592);
                info.HoleMax[0] = new Vector2(136, -550);
                info.SelectEffectPos = new Vector2(10, -533);
                CreateInfomation(info);
            }
            else
            {
                CreateInfomation(info);
            }
            
        }

        /// <summary>
        /// Wired as the click listener in CreateInfomation. This class sets isCheckFlag only to
        /// true and never back to false, and the call throws if no instance has woken.
        /// </summary>
        public static void OnClickedBlockBtn()
        {
            Instance.isCheckFlag = true;
            Debug.Log("Click Button");
        }

        /// <summary>
        /// Only clears the overlay children and ignores the payload.
        /// </summary>
        public static void OnExitDestroyExplain(TutorialCommon result)
        {
            TutorialCommander.Instance.DestroyChildren();
        }

        /// <summary>
        /// Builds the overlay first, then shows the indicator and asks the server to give the
        /// group's tutorial items.
        /// </summary>
        public static void OnEnterInventory(TutorialCommon result)
        {
            TutorialInfo info = (TutorialInfo)result;

            CreateInfomation(info);

            UIIndicator.Instance.Show(IndicatorState.Receiving);
            HttpManager.Instance.CallGiveTutorialItem(info.TutorialGroup, 10000);
        }

        /// <summary>
        /// Presses the first inventory item object in code, so the step depends on that item
        /// sitting at index 0.
        /// </summary>
        public static void OnExitClickedItem(TutorialCommon result)    // 강화소 4번 강화할 때 클릭함.
        {
            UIHero.Instance.GetUIHeroInventory.ItemObj[0].GetComponent<Button>().onClick.Invoke();        // 아리아 선택
            TutorialCommander.Instance.DestroyChildren();
        }

        /// <summary>
        /// The active state of panel 0 picks which panel's upgrade button is pressed: panel 0 when
        /// it is active, otherwise panel 1.
        /// </summary>
        public static void OnExitClickedReinforce(TutorialCommon result)   // 강화 버튼.
        {
            if (UIHero.Instance.GetUIHeroInventory.GetUIItemData[0].gameObject.activeSelf) // 아리아 := 기본 강화창
            {
                UIHero.Instance.GetUIHeroInventory.GetUIItemData[0].UpgradeButton.GetComponent<Button>().onClick.Invoke();        // 버튼 인벤토리로 1
            }
            else // 우나
            {
                UIHero.Instance.GetUIHeroInventory.GetUIItemData[1].UpgradeButton.GetComponent<Button>().onClick.Invoke();        // 버튼 인벤토리로 2
            }
            
         
            TutorialCommander.Instance.DestroyChildren();
        }

        /// <summary>
        /// Clears the overlay only after the click, so the press goes to the item object while the
        /// tutorial layer still exists.
        /// </summary>
        public static void OnExitClickedMaterial(TutorialCommon result)    // 강화의 재료 선택창에서 클릭함. 
        {
            // 리스트에 들어오면 상관없으니 고정 인덱스로 터뜨림.
            UIHero.Instance.GetUIHeroInventory.ItemObj[0].GetComponent<Button>().onClick.Invoke();
            TutorialCommander.Instance.DestroyChildren();
        }
        
        public static void OnExitClickedShopPurchase(TutorialCommon result)
        {
            /* 상점의 경우, 가정상황이라 고정형태가 아님.*/
            UnityEngine.Debug.Log("ShopPurchase !");
            

            // The fixed shop row 2001 is set as the current purchase in both branches below.
            TRShop tblShop = Tables.Instance.GetShop(2001);
            UIShop.Instance.SetCurrentPurchasingItem(tblShop);  // 상점의 다이아몬드 구매상품 아이템 
   
            // With a full inventory, the common popup is created and a purchase request is made.
            // Otherwise the lobby moves with GotchaMove(false). Either way the overlay is then
            // cleared.
            if ( Items.Instance.IsFullItemCnt )                 // 전체 아이템 개수 Max일 때
            {
                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE);
                UIShop.Instance.RequestPurchase();
            }
            else // 전체 아이템 개수 Max인 아닐 때
            {
                LobbyManager.Instance.GotchaMove(false);
            }

            TutorialCommander.Instance.DestroyChildren();
        }
        
        public static void OnExitClickedStage(TutorialCommon result)
        {
            // GameObject.Find returns only active objects, so the world map must be open and
            // active or the next line throws. The stage id 11110101 is fixed.
            GameObject worldMap = GameObject.Find("WorldMap");
            UIWorldMap uiWorldMap = worldMap.GetComponent<UIWorldMap>();
            uiWorldMap.ShowStageDetailFromQuest(11110101);
            
            TutorialCommander.Instance.DestroyChildren();
        }

        public static void OnExitClickedStageStart(TutorialCommon result)
        {
            // Unlike its neighbours, this clears the overlay before pressing enter, so the overlay
            // is already gone when OnEnterButton runs.
            TutorialCommander.Instance.DestroyChildren();
            GameObject worldMap = GameObject.Find("WorldMap");
            UIWorldMap uiWorldMap = worldMap.GetComponent<UIWorldMap>();
            uiWorldMap.StageDetails.OnEnterButton();
        }

        public static void OnExitDailyDungeon(TutorialCommon result)
        {
            GameObject worldMap = GameObject.Find("WorldMap");
            UIWorldMap uiWorldMap = worldMap.GetComponent<UIWorldMap>();
            uiWorldMap.OnDailyRaidBtnClicked();

            TutorialCommander.Instance.DestroyChildren();
        }

        public static void OnExitAdventure(TutorialCommon result)
        {
            GameObject worldMap = GameObject.Find("WorldMap");
            UIWorldMap uiWorldMap = worldMap.GetComponent<UIWorldMap>();
            uiWorldMap.OnAdventureBtnClicked();

            TutorialCommander.Instance.DestroyChildren();
        }

        public static void OnExitTeamBattle(TutorialCommon result)
        {
            // Finds the lobby by object name "LobbyMain". The MoveTeamBattleScene call fails if
            // that object is not active.
            GameObject LobbyMain = GameObject.Find("LobbyMain");
            UILobbyMain uiLobbyMain = LobbyMain.GetComponent<UILobbyMain>();
            uiLobbyMain.MoveTeamBattleScene();

            TutorialCommander.Instance.DestroyChildren();
        }

        public static void OnExitTeamBattleBoss(TutorialCommon result)
        {
            // Looks up the team battle screen by name and picks mode 1 on it.
            GameObject LobbyTeamBattle = GameObject.Find("TeamBattle");
            UILobbyTeamBattle uiLobbyTeamBattle = LobbyTeamBattle.GetComponent<UILobbyTeamBattle>();
            uiLobbyTeamBattle.ModeBtnClicked(1);

            TutorialCommander.Instance.DestroyChildren();
        }

        public static void OnExitPvP(TutorialCommon result)
        {
            GameObject LobbyMain = GameObject.Find("LobbyMain");
            UILobbyMain uiLobbyMain = LobbyMain.GetComponent<UILobbyMain>();
            uiLobbyMain.MovePvpScene();

            TutorialCommander.Instance.DestroyChildren();
        }

        public static void OnExitPvPEnter(TutorialCommon result)
        {
            // Requires an active object named "Pvp" carrying UIPvP.
            GameObject LobbyPvP = GameObject.Find("Pvp");
            UIPvP uiPvP = LobbyPvP.GetComponent<UIPvP>();
            uiPvP.OnStartPvP();

            TutorialCommander.Instance.DestroyChildren();
        }

        /// <summary>
        /// Together with the three handlers after it, this toggles isBlockCharacter in a fixed
        /// order: true here, false at Thdam, true at the gift tab and false at the gift button.
        /// DoSkipException also clears it when a skip happens on the Affinity frame.
        /// </summary>
        public static void OnEnterAffinity(TutorialCommon result)
        {
            TutorialInfo info = (TutorialInfo)result;
            CreateInfomation(info);

            // 대화창 이외는 클릭하지 않도록 처리
            // onClick에 대화창을 클릭하는 이벤트가 아닐 시 return;
            UIAffinityTalk.Instance.isBlockCharacter = true;

            UIIndicator.Instance.Show(IndicatorState.Receiving);
            HttpManager.Instance.CallGiveTutorialItem(info.TutorialGroup, 10000);
        }

        /// <summary>
        /// Draws only a hole block, passing false where CreateInfomation passes true. No arrow,
        /// description, skip button or click listener is added for this step.
        /// </summary>
        public static void OnEnterThdam(TutorialCommon result)
        {
            TutorialInfo info = (TutorialInfo)result;

            UIAffinityTalk.Instance.isBlockCharacter = false;
            TutorialCommander.Instance.CreateHoleBlock(info.HoleType, info.HoleMin, info.HoleMax, false);
        }
        
        public static void OnExitClickedGiftTab(TutorialCommon result)
        {
            UIAffinityTalk.Instance.isBlockCharacter = true;
            TutorialCommander.Instance.DestroyChildren();

            // Selects view 1 after clearing the overlay, with character clicks blocked again.
            UIAffinityTalk.Instance.ClickedTalkOrGift(1);
        }

        public static void OnExitClickedGiftBtn(TutorialCommon result)
        {
            UIAffinityTalk.Instance.isBlockCharacter = false;
            TutorialCommander.Instance.DestroyChildren();

            UIAffinityTalk.Instance.AffinityGiftWindow.GiftButtonClicked();
        }

        public static void OnEnterBlacksmith(TutorialCommon result)
        {
            TutorialInfo info = (TutorialInfo)result;
            CreateInfomation(info);

            UIIndicator.Instance.Show(IndicatorState.Receiving);
            HttpManager.Instance.CallGiveTutorialItem(info.TutorialGroup, 10000);
        }

        public static void OnExitClickedBlacksmithItem(TutorialCommon result)
        {
            // Presses the first blacksmith entry, index 0.
            UIBlacksmith.Instance.InvokeBlacksmithPrefabButton(0);
            TutorialCommander.Instance.DestroyChildren();
        }

        public static void OnExitClickedBlacksmithCreate(TutorialCommon result)
        {
            UIBlacksmith.Instance.InvokeBlacksmithPopupCreateButton();
            TutorialCommander.Instance.DestroyChildren();
        }

        /// <summary>
        /// Uses CallTutorialRaid instead of CallGiveTutorialItem, with the same group and 10000
        /// arguments.
        /// </summary>
        public static void OnEnterRaid(TutorialCommon result)
        {
            TutorialInfo info = (TutorialInfo)result;
            CreateInfomation(info);

            UIIndicator.Instance.Show(IndicatorState.Receiving);
            HttpManager.Instance.CallTutorialRaid(info.TutorialGroup, 10000);
        }

        public static void OnExitClickedRaidReady(TutorialCommon result)
        {
            LobbyManager.Instance.LobbyRaid.ReadyButtonClicked();
            TutorialCommander.Instance.DestroyChildren();
        }

        public static void OnExitClickedRaidStart(TutorialCommon result)
        {
            LobbyManager.Instance.LobbyRaid.BossInfoPopup.StartBtnClicked();
            TutorialCommander.Instance.DestroyChildren();
        }
        #endregion

        #region Get Received Data function
        // Server에서 아이템 지급 시(신규 지급), function의 순서 체크
        public void ReceiveInventoryItem(ServerItem[] items)
        {
            // Each call replaces sortItemSrls with the serials in server order. An empty array
            // leaves it empty but still refreshes the inventory.
            sortItemSrls = new long[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                sortItemSrls[i] = items[i].srl;
            }

            /* Reward Item Data 처리 */
            for (int i = 0; i < items.Length; i++)
            {
                // All items are added before the single inventory refresh below, so the tab
                // redraws once with the full set.
                Items.Instance.AddItem(items[i].srl, items[i].index, items[i].level, items[i].exp, items[i].option);
            }

            /* inventory의 아이템 정보를 갱신하는 부분. */
            //강화창 갱신은 1번이면 된다.
            UIHero.Instance.GetUIHeroInventory.OnClickedTab(-1);                           // 아리아   
            UIIndicator.Instance.Show(IndicatorState.Length);
        }

        // Affinity Gift 에 해당하는 튜토리얼 아이템 전달
        // Item 중복으로 가져 옴.
        public void ReceiveAffinityItem(ServerItem[] items)
        {
            // Same serial record and add as ReceiveInventoryItem, done in one loop, but the
            // inventory tab is not refreshed.
            sortItemSrls = new long[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                sortItemSrls[i] = items[i].srl;
                Items.Instance.AddItem(items[i].srl, items[i].index, items[i].level, items[i].exp, items[i].option);
            }

            Debug.Log("Got AffinityItem");

            UIIndicator.Instance.Show(IndicatorState.Length);
        }

        public void ReceiveBlacksmithItem(ServerItem[] items)
        {
            // Does not touch sortItemSrls, so it keeps the serials from the last inventory or
            // affinity receive.
            for (int i = 0; i < items.Length; i++)
            {
                Items.Instance.AddItem(items[i].srl, items[i].index, items[i].level, items[i].exp, items[i].option);
            }
            UIIndicator.Instance.Show(IndicatorState.Length);
        }

        public void OnClickSkipButton()
        {
            // The order matters here: frame-specific flags are reset first, then the commands and
            // overlay are cleared with isServerConnecting held true, and finally CheckTutorial
            // decides whether the manager survives. Nothing in this method changes
            // Sharing.Tutorial.
            Debug.Log("Skip");
            DoSkipException();

            TutorialInputController.Instance.isServerConnecting = true;
            TutorialInputController.Instance.RemoveCommands();
            TutorialCommander.Instance.DestroyChildren();
            TutorialInputController.Instance.isServerConnecting = false;

            CheckTutorial();
        }

        private void DoSkipException()
        {
            // 튜토리얼 스킵 할 때마다 추가해 줘야 하는 내용
            if (Sharing.FrameTop() == FrameType.Affinity)
            {
                // Only the Affinity frame needs a reset, undoing the character block that
                // OnEnterAffinity and OnExitClickedGiftTab set.
                UIAffinityTalk.Instance.isBlockCharacter = false;
            }
        }
        #endregion

        #region private.etc

        #region Helper Method
        /// <summary>
        /// Uses Unity's Vector2 equality, which is approximate, so (0,0) or a value within its
        /// tolerance counts as "no select area". Example: (10,-533) returns true.
        /// </summary>
        private static bool isEnableSelectArea(Vector2 pos)
        {
            if (pos == Vector2.zero)
            {
                return false;
            }

            return true;
        }

        private static void CreateInfomation(TutorialInfo info)
        {
            // Builds the overlay in this order: hole, arrow, description, next text, then skip
            // button. SetResolution runs last, after all of them exist.
            TutorialCommander.Instance.CreateHoleBlock(info.HoleType, info.HoleMin, info.HoleMax, true);
            TutorialCommander.Instance.CreateArrow(info.ArrowStartPos, info.ArrowEndPos);
            TutorialCommander.Instance.CreateDesc(info.DescBoxMin, info.DescBoxMax, info.Desc, TextAnchor.MiddleCenter);
            TutorialCommander.Instance.CreateNextText(info.DescNextPos);

            TutorialCommander.Instance.CreateSkipButton(info.Skip);

            // With a zero SelectEffectPos, the listener is added to the shared TutorialRender
            // button. AddListener appends rather than replaces, so each such call adds another
            // listener that sets the same flag.
            if (!isEnableSelectArea(info.SelectEffectPos))
            {
                TutorialRender.Instance.button.onClick.AddListener(() =>
                {
                    OnClickedBlockBtn();
                });
            }
            else
            {
                // Otherwise a new select-effect button is created at that position and given its
                // own listener.
                Button button = TutorialCommander.Instance.CreateSelectEffect(info.SelectEffectPos);
                button.onClick.AddListener(() =>
                {
                    OnClickedBlockBtn();
                });
            }
            TutorialCommander.Instance.SetResolution();
        }

        #endregion
        #endregion
        #endregion

        #region public field
        /* 튜토리얼　중복 실행 방지 */
        public bool isCheckFlag = false;
        /// <summary>
        /// Holds the serials from the most recent inventory or affinity receive, in server order.
        /// It stays null until one of them runs.
        /// </summary>
        public long[] sortItemSrls;
        #endregion

        #region private delegate
        private delegate void OnTutorialEventDelegate(TutorialCommon result);
        #endregion

        /// <summary>
        /// Static table sized by EVENT_TUTORIAL.Length and indexed by the enum's integer value. It
        /// is filled in RegisterEvents.
        /// </summary>
        private static readonly OnTutorialEventDelegate[] OnEvent = new OnTutorialEventDelegate[(int)EVENT_TUTORIAL.Length];
    }
}
