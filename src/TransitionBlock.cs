/// <summary>
/// One transition of an enemy attack pattern: the conditions to check, the behaviour to run and
/// whether it loops.
/// </summary>
public struct TransitionBlock
{
	public int[] conditionIndex;
	public int behaviorIndex;
	public int bLoop;
}
