/// <summary>
/// What a ParticleHelper tells when its particle has finished.
/// </summary>
public interface IParticleOwner
{
	void OnParticleCompleted(ParticleHelper particle);
}
