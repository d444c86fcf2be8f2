// Stand-in for the ELAN local-notification plug-in (a device, not rebuilt): it keeps what is scheduled.
using System;
using System.Collections.Generic;
using System.Linq;

public static class ELANManager
{
	public static Dictionary<int, KeyValuePair<string, DateTime>> Scheduled = new Dictionary<int, KeyValuePair<string, DateTime>>();

	public static int SendNotification(string title, string message, long delaySeconds, int id)
	{
		Scheduled[id] = new KeyValuePair<string, DateTime>(title, DateTime.UtcNow.AddSeconds(delaySeconds));
		return id;
	}

	public static void CancelLocalNotification(int id)
	{
		Scheduled.Remove(id);
	}

	public static void CancelAllFiredNotifs()
	{
		Scheduled.Where(n => n.Value.Value <= DateTime.UtcNow).ToList().ForEach(n => Scheduled.Remove(n.Key));
	}
}
