// Stand-in for the UiEffect package's GradientColor: holds the top and bottom colours of a vertical gradient (nothing is drawn).
using UnityEngine;

namespace UiEffect
{
	public class GradientColor : MonoBehaviour
	{
		public Color colorTop = Color.white;
		public Color colorBottom = Color.black;
	}
}
