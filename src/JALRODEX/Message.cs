/*
 * Defines the objects passed between characters. Each Telegram subclass only fixes its
 * TelegramType in its constructor, so receivers can switch on type instead of testing the class.
 * The network-driven enemy telegrams also carry payload fields for destination, position data,
 * skill data or knockdown movement. Message is separate from this hierarchy: it pairs a squad
 * message type with a sender and a receiver controller.
 */
namespace JALRODEX
{
public class Telegram
{
	/// <summary>
	/// Set by each subclass constructor; a plain Telegram keeps the enum's default value.
	/// </summary>
	public TelegramType type;
}
public class WayPointsTelegram : Telegram
{
	public WayPointsTelegram()
	{
		type = TelegramType.WayPoints;
	}
}
public class StatusChangeCompletedTelegram : Telegram
{
	public StatusChangeCompletedTelegram()
	{
		type = TelegramType.StatusChangeCompleted;
	}
}
public class LureAggroTelegram : Telegram
{
	public LureAggroTelegram()
	{
		type = TelegramType.LureAggro;
	}
}
public class RevivalTelegram : Telegram
{
	public RevivalTelegram()
	{
		type = TelegramType.Revival;
	}
}
public class DeadTelegram : Telegram
{
    public DeadTelegram()
    {
        type = TelegramType.Dead;
    }
}
public class UseSkillTelegram : Telegram
{
	public UseSkillTelegram()
	{
		type = TelegramType.UseSkill;
	}
}
public class TutorialTelegram : Telegram
{
    public TutorialTelegram()
    {
        type = TelegramType.Tutorial;
    }
}
public class SeeTargetTelegram : Telegram
{
    public SeeTargetTelegram()
    {
        type = TelegramType.SeeTarget;
    }
}
public class MultiuserLeaderChangedTelegram : Telegram
{
    public MultiuserLeaderChangedTelegram()
    {
        type = TelegramType.MultiuserLeaderChanged;
    }
}
public class EnemySpawnedTelegram : Telegram
{
	public EnemySpawnedTelegram()
	{
		type = TelegramType.EnemySpawned;
	}
}
public class EnemyDestChangedTelegram : Telegram
{
	/// <summary>
	/// Target position for the enemy to move toward.
	/// </summary>
	public UnityEngine.Vector3 destPos;
	public EnemyDestChangedTelegram()
	{
		type = TelegramType.EnemyDestChanged;
	}
}
public class EnemyStopTelegram : Telegram
{
	/// <summary>
	/// Vector3 with the same name as the value that OnEnemyStop receives.
	/// </summary>
	public UnityEngine.Vector3 transformInfo;
	public EnemyStopTelegram()
	{
		type = TelegramType.EnemyStop;
	}
}
public class EnemyTargetChangedTelegram : Telegram
{
	public EnemyTargetChangedTelegram()
	{
		type = TelegramType.EnemyTargetChanged;
	}
}
/// <summary>
/// Fields match the arguments of OnEnemyUseSkill, so one update can be carried whole.
/// </summary>
public class EnemyUseSkillTelegram : Telegram
{
	public int index;
	public UnityEngine.Vector3 transformInfo;
	public int isAttack;
	public UnityEngine.Vector3 skillTargetPos;
	public UnityEngine.Quaternion skillTargetRot;
	/// <summary>
	/// Session id of the player tied to the skill, as passed to OnEnemyUseSkill.
	/// </summary>
	public int playerSessID;
	public EnemyUseSkillTelegram()
	{
		type = TelegramType.EnemyUseSkill;
	}
}
public class EnemyIncHPTelegram : Telegram
{
	public EnemyIncHPTelegram()
	{
		type = TelegramType.EnemyIncHP;
	}
}
public class EnemyDecHPTelegram : Telegram
{
	public EnemyDecHPTelegram()
	{
		type = TelegramType.EnemyDecHP;
	}
}
public class EnemyDamageTelegram : Telegram
{
	public EnemyDamageTelegram()
	{
		type = TelegramType.EnemyDamage;
	}
}
public class EnemyKnockdownTelegram : Telegram
{
	/// <summary>
	/// These four fields match the parameters of SendEnemyKnockdown and OnEnemyKnockdown.
	/// </summary>
	public UnityEngine.Vector3 dir;
    public int pushedType;
	public float speed;
    public float friction;
	public EnemyKnockdownTelegram()
	{
		type = TelegramType.EnemyKnockdown;
	}
}
public class EnemyDeadTelegram : Telegram
{
	public EnemyDeadTelegram()
	{
		type = TelegramType.EnemyDead;
	}
}
/// <summary>
/// Broadcast to all enemies by DeadMidddleBoss in team battle.
/// </summary>
public class InstantaneousDeathTelegram : Telegram
{
	public InstantaneousDeathTelegram()
	{
		type = TelegramType.InstantaneousDeath;
	}
}
/// <summary>
/// A squad member's report to the others (Squad.ReportMessage turns it into a Command).
/// </summary>
public class Message
{
	public SquadMessageType Type;
	public InputController Sender;
	public InputController Receiver;
}
public class RunTelegram : Telegram
{
	public RunTelegram()
	{
		type = TelegramType.Run;
	}
}
public class PushedTelegram : Telegram
{
	public PushedTelegram()
	{
		type = TelegramType.Pushed;
	}
}
public class StunnedTelegram : Telegram
{
	public StunnedTelegram()
	{
		type = TelegramType.Stunned;
	}
}
public class JustActivatedTelegram : Telegram
{
	public JustActivatedTelegram()
	{
		type = TelegramType.JustActivated;
	}
}
public class OtherSideDeadTelegram : Telegram
{
	public OtherSideDeadTelegram()
	{
		type = TelegramType.OtherSideDead;
	}
}
public class AttackInNotSkillPlayingTelegram : Telegram
{
	public AttackInNotSkillPlayingTelegram()
	{
		type = TelegramType.AttackInNotSkillPlaying;
	}
}
}
