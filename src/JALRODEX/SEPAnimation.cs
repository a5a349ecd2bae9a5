/*
 * Plays a skill's animation on the user in two steps. PrepareDoing starts the Layer1 clip and arms
 * a timer if a Layer0 clip is named. Do, called repeatedly, advances that timer, starts Layer0
 * once the Layer1 fade length has elapsed, and reports completion. One float serves as both the
 * timer and a -1 sentinel meaning Layer0 is absent or already started, so PrepareDoing must run
 * before Do.
 */
using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// 애니메이션 재생
	/// </summary>
	public class SEPAnimation : SEPFoundation
	{
		private SEDAnimation	_definition;

		private float	_accruedLayer0StartTime;

		#region property

		public SEDAnimation Definition { get { return _definition; } }

		#endregion
		
		public SEPAnimation(SEDAnimation definition)
			: base(definition)
		{
			_definition = definition;
		}

        /// <summary>
        /// 대상을 정한 후, 실행전 준비
        /// </summary>
        /// <param name="user"></param>
        public override void PrepareDoing(SkillUser user)
        {
            // A Layer1 clip that is already playing is stopped before it is played again below.
            if (user.Animator.IsPlaying(_definition.Layer1Name))
            {
                // 동작중인 레이어 정지
                user.Animator.Stop(_definition.Layer1Name);
            }

            // A zero Layer1 fade plays without crossfade. Otherwise, a negative Layer0 fade length
            // selects StopAll and any other value selects StopSameLayer, both fading Layer1 in
            // over Layer1FadeLength.
            if (_definition.Layer1FadeLength == 0)
            {
                user.Animator.PlayNoCrossFade(_definition.Layer1Name);
            }
            else if (_definition.Layer0FadeLength < 0)
            {
                user.Animator.Play(_definition.Layer1Name, _definition.Layer1FadeLength, PlayMode.StopAll);
            }
            else
            {
                user.Animator.Play(_definition.Layer1Name, _definition.Layer1FadeLength, PlayMode.StopSameLayer);
            }

            // Arms the timer at 0 when a Layer0 clip is named, or sets -1 so Do never starts one.
            _accruedLayer0StartTime = string.IsNullOrEmpty(_definition.Layer0Name) ? -1.0f : 0.0f;
        }

        public override bool Do(SkillUser user)
        {
            // Layer0 체크
            if (_accruedLayer0StartTime >= 0.0f)
            {
                _accruedLayer0StartTime += Time.deltaTime;
                // Example: with a Layer1FadeLength of 0.25 and 0.1 s frames, the sums are 0.1, 0.2
                // and 0.3, so Layer0 starts on the third Do call. With a fade length of 0, it
                // starts on the first call.
                if (_accruedLayer0StartTime >= _definition.Layer1FadeLength)
                {
                    user.Animator.Play(_definition.Layer0Name, _definition.Layer0FadeLength, PlayMode.StopSameLayer);
                    _accruedLayer0StartTime = -1.0f;
                }
            }

            // 둘 다 재생완료되면 종료
            return (_definition.IsLooping || !user.Animator.IsPlaying(_definition.Layer1Name)) && _accruedLayer0StartTime == -1.0f;
        }
    }
}
