/*
 * Once at start, scales the start size of every particle system on this object or its children by
 * how much the real screen's width-to-height ratio differs from 1280x720.
 */
using UnityEngine;

public class ParticleResolution : MonoBehaviour
{
	float resolutionSize = 1.0f;
	// Use this for initialization
	void Start()
	{
		Vector2 getBasicResolution = new Vector2(1280f, 720f);
		float basicRatio = getBasicResolution.x / getBasicResolution.y;
		float currentScreenRatio = (float)ControlTower.WidthRealPixels / (float)ControlTower.HeightRealPixels;

		if (basicRatio != currentScreenRatio)
		{
			// For example, a 2400x1080 screen has a ratio of 2.22 against 1.78, so every particle
			// starts 1.25 times larger; a taller screen shrinks them.
			resolutionSize = currentScreenRatio / basicRatio;
		}

		ParticleSystem[] allParticleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < allParticleSystems.Length; i++)
		{
			allParticleSystems[i].startSize *= resolutionSize;
		}
	}

	// Update is called once per frame
	void Update()
	{
	
	}
}
