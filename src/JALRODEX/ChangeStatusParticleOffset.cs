namespace JALRODEX
{
	/// <summary>
	/// Where on its owner a status changer's particle sits; the skill data gives it as an int
	/// (its particle part index, -1 when it names none: at the feet).
	/// </summary>
	public enum ChangeStatusParticleOffset
	{
		Bottom = -1,
		Top = 0,
		Middle = 1,
	}
}
