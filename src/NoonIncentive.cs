/*
 * Schedules a notification for 18:00 local time on the next day, with a Credits reward and a
 * marker reward that can be collected for six hours after it.
 */
using System;
using System.Collections.Generic;
using Engine;

public class NoonIncentive : NotifIncentive
{
	public Incentive Init()
	{
		this.ForcedNotifID = 1000;
		base.CreationTime = DateTime.UtcNow;
		double hoursAhead;
		// Both branches come to 42 minus the current local hour. At 09:00 that is 33 h ahead, and
		// at 20:00 it is 22 h ahead.
		if (DateTime.Now.TimeOfDay.TotalHours < 18.0)
		{
			hoursAhead = 42.0 - DateTime.Now.TimeOfDay.TotalHours;
		}
		else
		{
			hoursAhead = 24.0 - (DateTime.Now.TimeOfDay.TotalHours - 18.0);
		}
		// An 18:00 target already lies inside the 10:00–22:00 window, so EnsureGoodTiming leaves
		// it unchanged.
		base.TargetTime = this.EnsureGoodTiming(DateTime.UtcNow + TimeSpan.FromHours(hoursAhead));
		base.ExpireTime = base.TargetTime + TimeSpan.FromHours(6.0);
		this.Notif = new Notif
		{
			CreationTime = base.CreationTime,
			TargetTime = base.TargetTime,
			Title = GameStrings.NoonIncentiveTitle,
			Subtitle = GameStrings.NoonIncentiveSubtitle,
			TitleAndSub = GameStrings.NoonIncentiveTitleAndSub,
			ForcedID = this.ForcedNotifID
		};
		base.Reward = new List<Resource>
		{
			new Resource
			{
				Name = "Credits",
				Count = 250.0
			},
			new Resource
			{
				Name = "DailyNotifCollect",
				Count = 1.0
			}
		};
		this.Notif.Fire();
		return this;
	}
}
