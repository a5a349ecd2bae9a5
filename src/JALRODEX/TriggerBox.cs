/*
 * Trigger volume that reports entering units to BattleManager.OnTrigger with its _type, only while
 * a battle is in progress. Units are looked up on the collider's root object: with _bOurForces
 * set, only Players that are not PvP enemies count; otherwise any Player or Enemy does.
 */
namespace JALRODEX
{
    public class TriggerBox : UnityEngine.MonoBehaviour
    {
        public TriggerBoxType _type;

        public bool _bOurForces; // true : 우리편, false : 상대편
        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }


        void OnTriggerEnter(UnityEngine.Collider col)
        {
            // Triggers fired without a battle manager or outside the Battle state are ignored.
            if (BattleManager.Instance == null)
                return;

            if (BattleManager.Instance.State != BattleState.Battle)
                return;

            if (_bOurForces)
            {
                // The Player component must be on the hierarchy root; a Player on a child object
                // is not found.
                if (col.gameObject.transform.root.gameObject.GetComponent<JALRODEX.Player>() != null)
                {
                    JALRODEX.Player player = col.gameObject.transform.root.gameObject.GetComponent<JALRODEX.Player>();
                    if (player.IsPvPEnemy())
                    {
                        return;
                    }
                    BattleManager.Instance.OnTrigger(_type, player);
                }
                return;
            }
            else
            {
                SkillUser skillUser = null;
                // Player is checked before Enemy, so a root with both is reported as the Player;
                // colliders with neither are ignored.
                if (col.gameObject.transform.root.gameObject.GetComponent<JALRODEX.Player>() != null)
                {
                    skillUser = col.gameObject.transform.root.gameObject.GetComponent<JALRODEX.Player>();
                }
                else if (col.gameObject.transform.root.gameObject.GetComponent<JALRODEX.Enemy>() != null)
                {
                    skillUser = col.gameObject.transform.root.gameObject.GetComponent<JALRODEX.Enemy>();
                }


                if (skillUser != null)
                {
                    BattleManager.Instance.OnTrigger(_type, skillUser);
                }
                return;
            }
        }
    }
}
