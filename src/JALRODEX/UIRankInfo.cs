using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// The rank panel of the ranking match screen (UIRankingMatch keeps it as a serialized part); it holds no code
	/// of its own.
	/// </summary>
	public class UIRankInfo : MonoBehaviour
	{
	}
}
