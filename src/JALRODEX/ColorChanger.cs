using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// Tints a character's renderers: a hit colour blended in by a ratio that eases back, and the
	/// fade out of a dead body.
	/// </summary>
	public class ColorChanger
	{
		private Renderer[] _renderers = new Renderer[0];
		private Color _color = Color.white;
		private float _ratio;
		private float _targetRatio;
		private float _ratioSpeed;
		private float _returnDelay;
		private float _returnDuration;
		private float _alpha = 1f;
		private float _fadeSpeed;

		public bool IsLocked { get; set; }
		public bool IsCompleted { get { return _fadeSpeed == 0f || _alpha <= 0f; } }

		public void Initialize(GameObject owner)
		{
			_renderers = owner.GetComponentsInChildren<Renderer>(true);
		}

		public void InitAlpha()
		{
			_alpha = 1f;
			_fadeSpeed = 0f;
			Apply();
		}

		public void ChangeColorImmediately(Color color)
		{
			_color = color;
			Apply();
		}

		public void ChangeColorRatioImmediately(float ratio)
		{
			_ratio = _targetRatio = ratio;
			_ratioSpeed = 0f;
			Apply();
		}

		/// <summary>
		/// Eases to the ratio over duration; with bReturn it eases back to 0 after returnDelay over
		/// returnDuration.
		/// </summary>
		public void ChangeColorRatio(float ratio, float duration, bool bReturn, float returnDelay, float returnDuration)
		{
			if (IsLocked)
			{
				return;
			}
			_targetRatio = ratio;
			_ratioSpeed = (duration > 0f) ? Mathf.Abs(ratio - _ratio) / duration : 0f;
			if (_ratioSpeed == 0f)
			{
				_ratio = ratio;
			}
			_returnDelay = bReturn ? returnDelay : -1f;
			_returnDuration = returnDuration;
		}

		// Fades out in 1 / fadeSpeed seconds; the body can go once IsCompleted.
		public void FadeOut(GameObject owner, float fadeSpeed)
		{
			IsLocked = true;
			_fadeSpeed = fadeSpeed;
		}

		public void Update()
		{
			float delta = Time.deltaTime;
			if (_ratio != _targetRatio)
			{
				float step = _ratioSpeed * delta;
				_ratio = (Mathf.Abs(_targetRatio - _ratio) <= step) ? _targetRatio : _ratio + ((_targetRatio > _ratio) ? step : -step);
			}
			else if (_returnDelay >= 0f && (_returnDelay -= delta) < 0f)
			{
				ChangeColorRatio(0f, _returnDuration, false, 0f, 0f);
			}
			if (_fadeSpeed > 0f && _alpha > 0f)
			{
				_alpha = Mathf.Max(0f, _alpha - _fadeSpeed * delta);
			}
			Apply();
		}

		private void Apply()
		{
			Color color = Color.white + (_color - Color.white) * _ratio;
			color.a = _alpha;
			for (int i = 0; i < _renderers.Length; i++)
			{
				if (_renderers[i] != null && _renderers[i].material != null)
				{
					_renderers[i].material.color = color;
				}
			}
		}
	}
}
