/*
 * Sorts the screen height into a resolution group when the app starts, then derives a rounded
 * scale factor and an asset-name suffix from that group. ResGroup, Fixer and Suffix only hold
 * meaningful values after OnAppStarted has run.
 */
using UnityEngine;

public static class ResolutionHelper
{
	private static ResGroup _resGroup;
	private static float _resFixer;

	// Suffixes.
	private static readonly string[] Suffixes =
	{
		"480p", "640p", "720p", "1080p" , "1536p",
	};

	public static ResGroup ResGroup
	{
		get
		{
			return _resGroup;
		}
	}

	public static float Fixer
	{
		get
		{
			return _resFixer;
		}
	}

	public static string Suffix
	{
		get
		{
			// This works only while each group's integer value matches its position in Suffixes.
			return Suffixes[(int)_resGroup];
		}
	}

	public static void OnAppStarted()
	{
		if (Screen.height < 480f)
		{
			_resGroup = ResGroup._480p;
		}
		else if (Screen.height < 720f)
		{
			_resGroup = ResGroup._640p;
		}
		else if (Screen.height < 1080)
		{
			_resGroup = ResGroup._720p;
		}
		else if (Screen.height < 1536f)
		{
			_resGroup = ResGroup._1080p;
		}
		else
		{
			_resGroup = ResGroup._1536p;
		}

		// 720p Only.
		_resGroup = ResGroup._720p;

		// Fixer.
		if (_resGroup == ResGroup._480p)
		{
			_resFixer = Screen.height / 480f;
		}
		else if (_resGroup == ResGroup._640p)
		{
			_resFixer = Screen.height / 640f;
		}
		else if (_resGroup == ResGroup._720p)
		{
			// The group was set to 720p just above, so this is the branch that runs: a screen 1080
			// pixels high gives 1.5, and rounding keeps two decimals.
			_resFixer = Screen.height / 720f;
		}
		else if (_resGroup == ResGroup._1080p)
		{
			_resFixer = Screen.height / 1080f;
		}
		else if (_resGroup == ResGroup._1536p)
		{
			_resFixer = Screen.height / 1536f;
		}

		// Round result.
		_resFixer = (float)System.Math.Round(_resFixer, 2);
	}

	public static float GetRatio()
	{
		return (float)Screen.width / (float)Screen.height;
	}

	/// <summary>
	/// Returns false for every screen, without looking at the ratio.
	/// </summary>
	public static bool IsFourByThree()
	{
		return false;
	}

	public static void SetResolutionForAndroid()
	{
		// Reads the real pixel size into ControlTower before applying it, in windowed rather than
		// full-screen mode.
		ControlTower.GetScreenResolution();
		Screen.SetResolution(ControlTower.WidthRealPixels, ControlTower.HeightRealPixels, false);
	}
}
