using System;
using Engine;

public class NotifIncentive : Incentive
{
	public Notif Notif;

	public int ForcedNotifID;

	public override void Refresh()
	{
		if (this.Notif != null)
		{
			this.Notif.Fire();
		}
		base.Refresh();
	}

	public override void Clear()
	{
		if (this.Notif != null)
		{
			this.Notif.Cancel();
		}
		base.Clear();
	}

	/// <summary>
	/// Pushes a time into the 10:00–22:00 local window. 07:30 gains 2.5 h, so 10:00. 22:30 gains
	/// 11.5 h and 23:00 gains 11 h, so 10:00 next day.
	/// </summary>
	public DateTime EnsureGoodTiming(DateTime time)
	{
		DateTime localTime = Util.ConvertToLocal(time);
		if (localTime.TimeOfDay.TotalHours < 10.0)
		{
			time += TimeSpan.FromHours(10.0 - localTime.TimeOfDay.TotalHours);
		}
		else if (localTime.TimeOfDay.TotalHours > 22.0)
		{
			time += TimeSpan.FromHours(10.0 + (24.0 - localTime.TimeOfDay.TotalHours));
		}
		return time;
	}
}
