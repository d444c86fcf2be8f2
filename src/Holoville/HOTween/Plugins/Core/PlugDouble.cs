/*
 * Tweens a double value for HOTween. The base plugin assigns start and end values through the
 * typed setters, and SetChangeVal turns them into a start-plus-change pair. On each step, DoUpdate
 * passes that pair to the ease function and writes the result back through SetValue. The typed
 * fields save converting from object on every update.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

namespace Holoville.HOTween.Plugins.Core
{
	public class PlugDouble : ABSTweenPlugin
	{
		double typedStartVal;
		double typedEndVal;
		double changeVal;

		/// <summary>
		/// These are the property types this plugin lists as drivable (double and int); double is
		/// the only accepted value type.
		/// </summary>
		internal static Type[] validPropTypes = new Type[] {typeof(double), typeof(int)};
		internal static Type[] validValueTypes = new Type[] {typeof(double)};
		
		public PlugDouble(double p_endVal) : base(p_endVal, false) {}
		public PlugDouble(double p_endVal, EaseType p_easeType) : base(p_endVal, p_easeType, false) {}
		public PlugDouble(double p_endVal, bool p_isRelative) : base(p_endVal, p_isRelative) {}
		public PlugDouble(double p_endVal, EaseType p_easeType, bool p_isRelative) : base(p_endVal, p_easeType, p_isRelative) {}
		public PlugDouble(double p_endVal, AnimationCurve p_easeAnimCurve, bool p_isRelative) : base(p_endVal, p_easeAnimCurve, p_isRelative) {}

		#region Overrides
		protected override object startVal {
			get { return _startVal; }
			set {
				// For a relative from-tween the given value is an offset from the end, so an end
				// of 10 and a value of 5 start the tween at 15.
				if (tweenObj.isFrom && isRelative) {
					_startVal = (typedStartVal = (typedEndVal + System.Convert.ToDouble(value)));
				} else {
					_startVal = (typedStartVal = System.Convert.ToDouble(value));
				}
			}
		}
		protected override object endVal {
			get { return _endVal; }
			set { 
				_endVal = (typedEndVal = System.Convert.ToDouble(value));
			}
		}

		protected override float GetSpeedBasedDuration(float p_speed)
		{
			float cDur = (float)changeVal / p_speed;
			if (cDur < 0) cDur = -cDur;
			return cDur;
		}
		
		protected override void SetChangeVal()
		{
			// In a relative to-tween the end already holds the offset, so it is the change itself.
			// Otherwise the change is end minus start, e.g. 25 − 10 = 15.
			if (isRelative && !tweenObj.isFrom)
			{
				changeVal = (typedEndVal);
			}
			else
			{
				changeVal = (typedEndVal - typedStartVal);
			}
		}

		protected override void SetIncremental(int p_diffIncr)
		{
			// Each loop step moves the start by one whole change, so start 10 with change 15 and a
			// step of 2 gives 40.
			typedStartVal += (changeVal * p_diffIncr);
		}

		protected override void DoUpdate(float p_totElapsed)
		{
			SetValue((double)ease(p_totElapsed, (float)typedStartVal, (float)changeVal, _duration, tweenObj.easeOvershootOrAmplitude, tweenObj.easePeriod));
		}
		#endregion
	}
}
