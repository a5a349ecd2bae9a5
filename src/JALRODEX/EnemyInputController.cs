/*
 * Keeps the enemy passed to the constructor; Update does nothing unless overridden, and
 * SimpleEnemyInputController's override also does nothing.
 */
using UnityEngine;

namespace JALRODEX
{
public abstract class EnemyInputController
{
	protected Enemy _enemy;

	public EnemyInputController(Enemy enemy)
	{
		_enemy = enemy;
	}

    virtual public void Update() { }
}

//========================================================
public class SimpleEnemyInputController : EnemyInputController
{
    public SimpleEnemyInputController(Enemy enemy) : base(enemy)
    {
    }

    override public  void Update()
    {
        return;
    }
}
}
