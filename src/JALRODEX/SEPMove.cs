/*
 * Moves the user forward for the definition's Duration. PrepareDoing copies the timing and
 * distance values, and then each Do call moves the user by its forward vector times
 * Distance/Duration times deltaTime times Speed, while time remains and CheckAttackMoveEnableBase
 * allows it. Do returns true once the time has run out.
 */
using UnityEngine;

namespace JALRODEX
{
	// SED : Skill Event Definition
	// SEP : Skill Event Processor
	// Move Skill Event Processor
	public class SEPMove : SEPFoundation
	{
		SEDMove _definition;
		/// <summary>
		/// Counts down from Duration in Do.
		/// </summary>
		float _leftTime;
		float _distance;
		float _speed;
		bool _bImmediately;

		public SEPMove(SEDMove definition) : base(definition)
		{
			_definition = definition;
		}

		public SEDMove Definition {
			get { return _definition; }
		}

		public override void PrepareDoing(SkillUser user)
		{
			_leftTime = _definition.Duration;
			_distance = _definition.Distance;
			_speed = _definition.Speed;
			_bImmediately = _definition.IsImmediately;
		}

		public override bool Do(SkillUser user)
		{
			_leftTime -= Time.deltaTime;
			// Frames where movement is not allowed still use up time, so the total distance is
			// smaller.
			if (_leftTime > 0 && user.CheckAttackMoveEnableBase()) {
				// Example: a Distance of 4, a Duration of 0.5 and a Speed of 1 with a 0.02 s frame
				// move the user 0.16 units. If Duration is 0, this line is never reached because
				// _leftTime is already 0.
				user.OnMove (user.Transform.forward * (_distance / Definition.Duration) * Time.deltaTime * _speed, _bImmediately);
			}

			return _leftTime <= 0;
		}
	}
}
