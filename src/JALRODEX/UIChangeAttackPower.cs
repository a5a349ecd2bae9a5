/*
 * Shows a floating "+ N" or "- N" label for an attack power change. Create instantiates the prefab
 * and stores the value in a static field, and Start applies it. Update then raises the label 100
 * units while fading it out over one second, and destroys it once the time runs out.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIChangeAttackPower : MonoBehaviour
	{
		private const float MinTime = 0.0f;
		private const float MaxTime = 1.0f;
		private const float MaxPos = 100.0f;

		private float _currentTime;
		private float _currentPos;
		[SerializeField]
		private Text _changeValue;

		private bool _bStartAction;

		private static int _value = 0;

		void Start()
		{
			_bStartAction = false;
			_currentTime = MaxTime;
			SetChangeValue(_value);
		}
		void Update()
		{
			if (_bStartAction && _currentTime > MinTime)
			{
				_currentTime -= Time.deltaTime;
				_currentPos += Time.deltaTime;
				// Alpha falls from 1 to 0 while y rises from 0 to 100; for example, after 0.25 s
				// alpha is 0.75 and y is 25.
				_changeValue.color = new Color(_changeValue.color.r, _changeValue.color.g, _changeValue.color.b , _currentTime / MaxTime);
				gameObject.transform.localPosition = new Vector3(0.0f, (_currentPos / MaxTime) * MaxPos, 0.0f);
			}

			if (_currentTime <= MinTime)
			{
				DestroyImmediate(gameObject);
			}
		}

		public void SetChangeValue(int changeValue)
		{
			if (changeValue < 0)
			{
				_changeValue.color = Color.red;
				_changeValue.text = "- " + Mathf.Abs(changeValue).ToString();
			}
			else
			{
				_changeValue.color = Color.green;
				_changeValue.text = "+ " + changeValue.ToString();
			}

			_bStartAction = true;
		}
		public static void Create(Transform parent, int value)
		{
			GameObject temp = Instantiate(Resources.Load("Prefabs/UIs/Lobby/UIChangeAttackPower")) as GameObject;
			temp.transform.SetParent(parent);
			temp.transform.localScale = Vector3.one;
			temp.transform.localPosition = Vector3.zero;
			// Set after Instantiate returns, yet still used because Start reads _value later,
			// before the new object's first Update. The field is shared by every instance.
			_value = value;
		}
	}
}
