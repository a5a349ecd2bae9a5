/*
 * Shows a pop-up for a team battle invitation, using notice data held by TeamBattleManager.
 * Activate starts the manager's notice timer and fills the pop-up from the current notice.
 * Refusing, or the timer running out, calls PopNoticeData and then CheckExit. CheckExit either
 * restarts the timer and refills the same pop-up for the remaining notice, or stops the timer and
 * destroys the pop-up. Accepting queues four scene commands in order (enter team battle, wait for
 * it to open, pick the mode, join the invited room), then clears all notice data and destroys the
 * pop-up.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace JALRODEX
{
    public class TeamBattleNotice : MonoBehaviour
    {

        [SerializeField]
        GameObject _standard;
        [SerializeField]
        Text _inviteText;
        [SerializeField]
        Text _modeText;
        [SerializeField]
        Text _acceptButtonText;
        [SerializeField]
        Text _refuseButtonText;
        [SerializeField]
        Image _background;


        /// <summary>
        /// Stays true until the first InitNotice. It makes Activate a no-op after that, and it
        /// limits the slide-in tween to the first notice shown.
        /// </summary>
        bool _isFirstStart = true;


        public void Activate()
        {
            if (_isFirstStart)
            {
                TeamBattleManager.Instance.StartTeamBattleInvitationNoticeTimer(OnShowTimerOver);
                InitNotice();
            }
        
        }


        public void CheckExit() {
            TeamBattleNoticeData noticeData = TeamBattleManager.Instance.GetNoticeData();

            // Checked after the current notice has been popped. If any remain, this same pop-up is
            // reused instead of being destroyed and recreated.
            if (TeamBattleManager.Instance.DoesNoticeRemain())
            {
                TeamBattleManager.Instance.StartTeamBattleInvitationNoticeTimer(OnShowTimerOver);
                InitNotice();
            }
            else
            {
                TeamBattleManager.Instance.StopTeamBattleInvitationNoticeTimer();
                DestroyImmediate(gameObject);
            }
                
        
        }

        public void OnClickedRefuseInvitationBtn()
        {
            TeamBattleManager.Instance.PopNoticeData();
            CheckExit();
        }

        /// <summary>
        /// A timeout is handled exactly like a refusal. The timer's argument is ignored.
        /// </summary>
        public void OnShowTimerOver(object obj)
        {
            TeamBattleManager.Instance.PopNoticeData();
            CheckExit();

        
        }


        public void OnClickedAcceptInvitationBtn()
        {
            // The room, stage and mode are read from the notice here, before ClearNoticeData runs.
            TeamBattleNoticeData noticeData = TeamBattleManager.Instance.GetNoticeData();

            UIIndicator.Instance.Show(IndicatorState.Loading);

            Sharing.FrameClear();
            SceneInputController.Instance.AddCommand(new CmdMoveToTeamBattleCommand());
            SceneInputController.Instance.AddCommand(new CmdWaitForTeamBattleOpen());
            // The battle mode enum is passed as its int value.
            SceneInputController.Instance.AddCommand(new CmdMoveToTeamBattleModeCommand((int)noticeData.battleMode));
            SceneInputController.Instance.AddCommand(new CmdMoveToTeamBattleJoinByInvitationCommand(noticeData.RoomId, noticeData.StageIndex));

            TeamBattleManager.Instance.ClearNoticeData();
            TeamBattleManager.Instance.StopTeamBattleInvitationNoticeTimer();


            DestroyImmediate(gameObject);
        
        }

        void InitNotice()
        {

            TeamBattleNoticeData noticeData = TeamBattleManager.Instance.GetNoticeData();


            _background.sprite = AssetBundleLoader.Instance.LoadSprite("Lobby_TeamBattleNotice");

            _modeText.text = noticeData.NoticeText;

            string nickname = "[" + noticeData.Nickname + "]";

            // The bracketed nickname, e.g. "[Name]", is wrapped in colour markup for opaque RGB
            // (136, 238, 52) and then put in front of the invite string.
            string result = ColorHelper.GetColorMarkup(new Color32((byte)(136), (byte)(238), (byte)(52), (byte)(255)), nickname);

            _inviteText.text = result + GetStringFromTable(28039);
            _acceptButtonText.text = GetStringFromTable(28040);
            _refuseButtonText.text = GetStringFromTable(28041);

            // Only the first fill plays the slide-in. Later refills from CheckExit update the
            // texts in place.
            if (_isFirstStart)
            {
                _isFirstStart = false;
                MoveStandard();
            }
        }

        /// <summary>
        /// Tweens _standard to local position (446, -98, 0) over 0.5 s with quadratic ease-out.
        /// iTween then sends StartTextMove to this GameObject when the move finishes.
        /// </summary>
        void MoveStandard()
        {
            Hashtable ht = new Hashtable();
            ht.Add("position", new Vector3(446f, -98, 0f));
            ht.Add("islocal", true);
            ht.Add("onCompleteTarget", this.gameObject);
            ht.Add("onComplete", "StartTextMove");
            ht.Add("time", 0.5f);
            ht.Add("easetype", iTween.EaseType.easeOutQuad);
            iTween.MoveTo(_standard, ht);
        
        }

        string GetStringFromTable(int index)
        {
            return Tables.Instance.GetString(index);
        }


    }
}
