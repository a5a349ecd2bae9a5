/*
 * Shows the matching wait texts: a message, an estimated time, and the elapsed wait. The cancel
 * button is enabled only while the elapsed wait is short enough.
 */
using UnityEngine;
using UnityEngine.UI;


namespace JALRODEX
{
	public class UIPvPLoading : MonoBehaviour
	{
        [SerializeField] Text _workingMessage;
		[SerializeField] Text _estimateTime;
		[SerializeField] Text _waitTime;
        
        public Button CancelBtn;

        void OnEnable()
        {
            // Cancel starts disabled on every enable and stays so until SetWaitTime decides
            // otherwise.
            CancelBtn.interactable = false;
        }
		
        public void SetMessage(string message)
        {
            _workingMessage.text = message;
        }

		public void SetEstimateTime(int estimateTime)
		{
			string time = string.Format("{0} ({1}{2})", Tables.Instance.GetString(28011), estimateTime.ToString(), Tables.Instance.GetString(28010));
			_estimateTime.text = time;
		}
		public void SetWaitTime(int waitTime)
		{
			string time = string.Format("{0} ({1}{2})", Tables.Instance.GetString(28012), waitTime.ToString(), Tables.Instance.GetString(28010));
			_waitTime.text = time;
			// With _waitTimeoutLimit 10 the threshold is 8, so waits of 0 to 8 seconds enable
			// cancel and 9 or more disable it.
			if (waitTime <= (int)LobbyManager.Instance.PvP._waitTimeoutLimit - 2)
			{
				CancelBtn.interactable = true;
			}
			else
			{
				CancelBtn.interactable = false;
			}
		}
		void Start()
		{
		}
		void Update()
		{
			
		}
	}
}
