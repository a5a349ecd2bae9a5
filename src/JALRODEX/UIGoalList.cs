/*
 * Shows a titled list of three game goals. Initialize creates one GoalRecord row per goal under
 * _goalListRoot, and ChagneGoalState later toggles a row by index between the active and
 * deactivated looks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace JALRODEX
{
    public class UIGoalListString
    {
        public const int GameGoalTitle = 29067;
    }


    public class UIGoalList : MonoBehaviour
    {
        [SerializeField] private RectTransform _goalListRoot = null;
        [SerializeField]
        private Text _title = null;
        private List<UIGoalRecord> _uiGoalRecords = new List<UIGoalRecord>();
        
        public void Initialize(GameGoal gameGoal)
        {
            _title.text = Tables.Instance.GetString(UIGoalListString.GameGoalTitle);
            // Exactly three rows are made, so gameGoal must provide records 0 to 2.
            for (int i = 0, goalListCnt = 3; i < goalListCnt; i++)
            {
                GameObject goalListRecord = AppHelper.LoadResource(Bundles.Battle, "GoalRecord") as GameObject;
                GameObject obj = AppHelper.AddUIChild(_goalListRoot.gameObject, goalListRecord);
                UIGoalRecord uiGoalRecord = obj.GetComponent<UIGoalRecord>();
                uiGoalRecord.Initialize(gameGoal.GetGameGoalRecord(i).GoalTitle);
                _uiGoalRecords.Add(uiGoalRecord);
            }

		}

        /// <summary>
        /// index follows the order in which rows were created in Initialize; true restores the
        /// active look, and false applies the struck-through look.
        /// </summary>
        public void ChagneGoalState(int index, bool result)
        {
            if(result)
            {
                _uiGoalRecords[index].ActiveGoal();
            }
            else
            {
                _uiGoalRecords[index].DeactiveGoal();
            }
        }

        private void Start ()
        {
	
	    }
	
	    private void Update ()
	    {
        
	    }
    }
}
