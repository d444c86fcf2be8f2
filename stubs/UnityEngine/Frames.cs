// Stand-in for the Unity engine's player loop (the host, not rebuilt): the host steps frames by hand.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Each step: Start before a behaviour's first Update, Update for active and enabled behaviours,
	/// then the coroutines that may go on, then the tweens.
	/// </summary>
	public static class Frames
	{
		internal static List<GameObject> Scene = new List<GameObject>();

		internal static List<Coroutine> Routines = new List<Coroutine>();

		internal static int Count;

		public static float Time;

		public static void Step(float seconds = 0.03125f)
		{
			Count++;
			Time += seconds;
			foreach (MonoBehaviour behaviour in Behaviours())
			{
				if (!behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
				{
					if (!behaviour.started)
					{
						behaviour.started = true;
						if (Send(behaviour, "Start") is IEnumerator routine)
						{
							behaviour.StartCoroutine(routine);
						}
					}
					Send(behaviour, "Update");
				}
			}
			Routines.ToList().ForEach(c => c.Resume());
			Holoville.HOTween.HOTween.Step(seconds);
		}

		/// <summary>
		/// Steps frames until the clock has moved on by the given seconds.
		/// </summary>
		public static void Run(float seconds)
		{
			for (float end = Time + seconds; Time < end; )
			{
				Step();
			}
		}

		public static void OnApplicationPause(bool paused)
		{
			Behaviours().ForEach(b => Send(b, "OnApplicationPause", paused));
		}

		/// <summary>
		/// Unloads the scene: every object is destroyed and every coroutine stopped.
		/// </summary>
		public static void Reset()
		{
			Scene.ToList().ForEach(Object.Destroy);
			Routines.Clear();
		}

		private static List<MonoBehaviour> Behaviours()
		{
			return Scene.FindAll(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
		}

		internal static object Send(MonoBehaviour behaviour, string message, params object[] args)
		{
			MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return method == null ? null : method.Invoke(behaviour, args);
		}
	}

	public class YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// Done one frame after it was made.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		private int doneFrame = Frames.Count + 1;

		public bool isDone
		{
			get { return Frames.Count >= this.doneFrame; }
		}

		public float progress
		{
			get { return this.isDone ? 1f : 0f; }
		}
	}

	/// <summary>
	/// Runs at once up to its first yield, then goes on in the frames: null waits a frame,
	/// WaitForSeconds the driver's clock, a coroutine or an operation until it is done.
	/// </summary>
	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;

		internal string name;

		internal bool done;

		private IEnumerator routine;

		private float resumeTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			this.owner = owner;
			this.routine = routine;
			this.name = name;
			Frames.Routines.Add(this);
			this.Advance();
		}

		internal void Resume()
		{
			object wait = this.routine.Current;
			if (this.owner.destroyed)
			{
				this.done = true;
			}
			else if (!this.done && Frames.Time >= this.resumeTime && !(wait is Coroutine c && !c.done) && !(wait is AsyncOperation op && !op.isDone))
			{
				this.Advance();
			}
			if (this.done)
			{
				Frames.Routines.Remove(this);
			}
		}

		private void Advance()
		{
			this.done = !this.routine.MoveNext();
			if (this.routine.Current is WaitForSeconds wait)
			{
				this.resumeTime = Frames.Time + wait.seconds;
			}
		}
	}
}
