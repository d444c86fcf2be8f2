/*
 * Analytics as debug logs: each LogEvent overload ends in the seven-argument one, which writes the
 * event's name and parameters only after Init has turned logging on; before that, or with false,
 * events are dropped.
 */
using System.Collections.Generic;
using System.Linq;
using Engine;
using UnityEngine;

/// <summary>
/// The game's analytics: each event is logged with its parameters.
/// </summary>
public class StatsManager
{
	private static StatsManager instance;

	private bool logEvents;

	public static StatsManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new StatsManager();
			}
			return instance;
		}
	}

	public void Init(bool logEvents)
	{
		this.logEvents = logEvents;
	}

	public void SessionStart()
	{
		this.LogEvent("sessionStart", new Dictionary<string, object>());
	}

	public void LogEvent(string name, Dictionary<string, object> parameters)
	{
		this.LogEvent(name, parameters, false, 0L, false, 0.0, StatTarget.All);
	}

	public void LogEvent(string name, Dictionary<string, object> parameters, bool timed, long value, bool flush, double revenue, StatTarget target)
	{
		if (this.logEvents)
		{
			// Pairs print in the dictionary's enumeration order, and a null value prints as an
			// empty string.
			Debug.Log("Event " + name + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value).ToArray()));
		}
	}
}
