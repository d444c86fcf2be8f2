// Stand-in for the HOTween tween library (outside code): tweens of fields and properties found by
// name, stepped on the engine stand-in's frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;
using UnityEngine;

namespace Holoville.HOTween
{
	/// <summary>
	/// Only four ease types, where HOTween has many more, such as the sine, cubic, elastic and
	/// bounce families.
	/// </summary>
	public enum EaseType
	{
		Linear,
		EaseInQuad,
		EaseOutQuad,
		EaseOutBack
	}

	public static class HOTween
	{
		private static List<ABSTweenComponent> running = new List<ABSTweenComponent>();

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			var tweener = new Tweener(target, duration, parms);
			running.Add(tweener);
			return tweener;
		}

		internal static void Play(ABSTweenComponent tween, bool play)
		{
			running.Remove(tween);
			if (play)
			{
				running.Add(tween);
			}
		}

		internal static void Step(float seconds)
		{
			running.RemoveAll(t => t.killed);
			running.ToList().ForEach(t => t.Goto(t.elapsed + seconds));
		}

		// Robert Penner's easing equations: t elapsed, b start, c change, d duration, s overshoot.
		internal static TweenDelegate.EaseFunc Ease(EaseType type)
		{
			switch (type)
			{
				case EaseType.Linear:
					return (t, b, c, d, s, p) => c * t / d + b;
				case EaseType.EaseInQuad:
					return (t, b, c, d, s, p) => c * (t /= d) * t + b;
				case EaseType.EaseOutBack:
					return (t, b, c, d, s, p) => c * ((t = t / d - 1) * t * ((s + 1) * t + s) + 1) + b;
				default:
					return (t, b, c, d, s, p) => -c * (t /= d) * (t - 2) + b;
			}
		}
	}

	public class TweenParms
	{
		internal List<KeyValuePair<string, ABSTweenPlugin>> props = new List<KeyValuePair<string, ABSTweenPlugin>>();

		internal EaseType easeType = EaseType.EaseOutQuad;

		internal TweenDelegate.TweenCallback onComplete;

		public TweenParms Prop(string propName, object endVal)
		{
			return this.Prop(propName, endVal, false);
		}

		public TweenParms Prop(string propName, object endVal, bool isRelative)
		{
			// Any end value that is not a plugin goes to PlugFields, which only handles a float or
			// a struct of public float fields such as Vector3 or Color; HOTween picks a plugin by
			// the member's type and also tweens ints, strings, Quaternions and more.
			this.props.Add(new KeyValuePair<string, ABSTweenPlugin>(propName, endVal as ABSTweenPlugin ?? new PlugFields(endVal, isRelative)));
			return this;
		}

		public TweenParms Ease(EaseType easeType)
		{
			this.easeType = easeType;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback callback)
		{
			this.onComplete = callback;
			return this;
		}
	}

	public abstract class ABSTweenComponent
	{
		internal float elapsed;

		internal bool killed;

		/// <summary>
		/// In this stub Kill only sets a flag, so the tween is dropped on the next Step; in HOTween
		/// it is removed from the running tweens at once.
		/// </summary>
		public void Kill()
		{
			this.killed = true;
		}

		internal abstract void Goto(float time);
	}

	/// <summary>
	/// Reads its start values when it starts, and calls OnComplete once it reaches its duration.
	/// </summary>
	public class Tweener : ABSTweenComponent
	{
		/// <summary>
		/// isFrom is never read here and there is no From call, so every tween runs from the
		/// current value to the given one; in HOTween a From tween runs the other way.
		/// </summary>
		public bool isFrom;

		public float easeOvershootOrAmplitude = 1.70158f;

		public float easePeriod;

		private object target;

		private float duration;

		private TweenParms parms;

		private bool started;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			this.target = target;
			this.duration = duration;
			this.parms = parms;
		}

		internal override void Goto(float time)
		{
			if (this.killed)
			{
				return;
			}
			if (!this.started)
			{
				this.started = true;
				this.parms.props.ForEach(p => p.Value.Startup(this, this.target, p.Key, this.duration, HOTween.Ease(this.parms.easeType)));
			}
			this.elapsed = time;
			this.parms.props.ForEach(p => p.Value.Update(Math.Min(time, this.duration)));
			if (time >= this.duration)
			{
				this.killed = true;
				this.parms.onComplete?.Invoke();
			}
		}
	}

	/// <summary>
	/// Tweens and callbacks placed on one time line.
	/// </summary>
	public class Sequence : ABSTweenComponent
	{
		private List<KeyValuePair<float, ABSTweenComponent>> tweens = new List<KeyValuePair<float, ABSTweenComponent>>();

		private List<KeyValuePair<float, TweenDelegate.TweenCallback>> callbacks = new List<KeyValuePair<float, TweenDelegate.TweenCallback>>();

		public void Insert(float time, Tweener tweener)
		{
			HOTween.Play(tweener, false);
			this.tweens.Add(new KeyValuePair<float, ABSTweenComponent>(time, tweener));
		}

		public void InsertCallback(float time, TweenDelegate.TweenCallback callback)
		{
			this.callbacks.Add(new KeyValuePair<float, TweenDelegate.TweenCallback>(time, callback));
		}

		public void Play()
		{
			HOTween.Play(this, true);
		}

		internal override void Goto(float time)
		{
			this.elapsed = time;
			this.tweens.FindAll(t => t.Key <= time).ForEach(t => t.Value.Goto(time - t.Key));
			var due = this.callbacks.FindAll(c => c.Key <= time);
			this.callbacks.RemoveAll(c => c.Key <= time);
			due.ForEach(c => c.Value());
			this.killed = this.tweens.All(t => t.Value.killed) && this.callbacks.Count == 0;
		}
	}
}

namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();

		public delegate float EaseFunc(float elapsed, float startValue, float changeValue, float duration, float overshootOrAmplitude, float period);
	}
}

namespace Holoville.HOTween.Plugins.Core
{
	/// <summary>
	/// Tweens one field or property of the target, found by name.
	/// </summary>
	public abstract class ABSTweenPlugin
	{
		protected object _startVal;

		protected object _endVal;

		protected float _duration;

		protected bool isRelative;

		protected Tweener tweenObj;

		protected TweenDelegate.EaseFunc ease;

		private object target;

		private MemberInfo member;

		protected ABSTweenPlugin(object p_endVal, bool p_isRelative)
		{
			this._endVal = p_endVal;
			this.isRelative = p_isRelative;
		}

		protected ABSTweenPlugin(object p_endVal, EaseType p_easeType, bool p_isRelative) : this(p_endVal, p_isRelative)
		{
			this.ease = HOTween.Ease(p_easeType);
		}

		// The curve is not read: such a plugin eases by its tweener's ease.
		protected ABSTweenPlugin(object p_endVal, AnimationCurve p_easeAnimCurve, bool p_isRelative) : this(p_endVal, p_isRelative)
		{
		}

		protected abstract object startVal { get; set; }

		protected abstract object endVal { get; set; }

		protected abstract float GetSpeedBasedDuration(float p_speed);

		protected abstract void SetChangeVal();

		protected abstract void SetIncremental(int p_diffIncr);

		protected abstract void DoUpdate(float p_totElapsed);

		internal void Startup(Tweener tweener, object target, string propName, float duration, TweenDelegate.EaseFunc defaultEase)
		{
			this.tweenObj = tweener;
			this.target = target;
			this._duration = duration;
			this.ease = this.ease ?? defaultEase;
			this.member = target.GetType().GetMember(propName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).First();
			this.endVal = this._endVal;
			this.startVal = this.member is PropertyInfo property ? property.GetValue(target) : ((FieldInfo)this.member).GetValue(target);
			this.SetChangeVal();
		}

		internal void Update(float time)
		{
			this.DoUpdate(time);
		}

		protected void SetValue(object value)
		{
			if (this.member is PropertyInfo property)
			{
				property.SetValue(this.target, value is IConvertible ? Convert.ChangeType(value, property.PropertyType) : value);
			}
			else
			{
				FieldInfo field = (FieldInfo)this.member;
				field.SetValue(this.target, value is IConvertible ? Convert.ChangeType(value, field.FieldType) : value);
			}
		}
	}
}

namespace Holoville.HOTween.Plugins
{
	/// <summary>
	/// The built-in tweening of a float, or of each float field of a Vector3 or a Color.
	/// </summary>
	internal class PlugFields : ABSTweenPlugin
	{
		private object changeVal;

		internal PlugFields(object p_endVal, bool p_isRelative) : base(p_endVal, p_isRelative)
		{
		}

		protected override object startVal { get; set; }

		protected override object endVal { get; set; }

		// Speed-based and looping tweens are not part of this stand-in.
		protected override float GetSpeedBasedDuration(float p_speed)
		{
			throw new NotSupportedException();
		}

		protected override void SetChangeVal()
		{
			if (this.startVal is float)
			{
				this.endVal = Convert.ToSingle(this.endVal);
			}
			this.changeVal = this.isRelative ? this.endVal : Add(this.endVal, this.startVal, -1f);
		}

		protected override void SetIncremental(int p_diffIncr)
		{
			throw new NotSupportedException();
		}

		protected override void DoUpdate(float p_totElapsed)
		{
			this.SetValue(Add(this.startVal, this.changeVal, this.ease(p_totElapsed, 0f, 1f, this._duration, this.tweenObj.easeOvershootOrAmplitude, this.tweenObj.easePeriod)));
		}

		// a + b * k, field by field.
		private static object Add(object a, object b, float k)
		{
			if (a is float)
			{
				return (float)a + (float)b * k;
			}
			object sum = Activator.CreateInstance(a.GetType());
			foreach (FieldInfo field in a.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				field.SetValue(sum, (float)field.GetValue(a) + (float)field.GetValue(b) * k);
			}
			return sum;
		}
	}
}
