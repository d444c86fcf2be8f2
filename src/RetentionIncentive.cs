/*
 * Builds one retention incentive a given number of days ahead. It schedules the notification,
 * grants the given Credits plus a marker resource for that day, and can be collected for one day
 * from its target.
 */
using System;
using System.Collections.Generic;
using Engine;

public class RetentionIncentive : NotifIncentive
{
	public DateTime CancelRangeMin;

	public DateTime CancelRangeMax;

	public Incentive Init(double daysFromNow, int rewardAmount, int forcedID)
	{
		this.ForcedNotifID = forcedID;
		base.CreationTime = DateTime.UtcNow;
		base.TargetTime = this.EnsureGoodTiming(DateTime.UtcNow + TimeSpan.FromDays(daysFromNow));
		DateTime localTarget = Util.ConvertToLocal(base.TargetTime);
		// The range spans the target's local calendar day. A target at 14:00 local gives a minimum
		// 14 h before it and a maximum 10 h after it, at the next local midnight.
		this.CancelRangeMin = base.TargetTime - TimeSpan.FromHours(localTarget.TimeOfDay.TotalHours);
		this.CancelRangeMax = base.TargetTime + TimeSpan.FromHours(24.0 - localTarget.TimeOfDay.TotalHours);
		base.ExpireTime = base.TargetTime + TimeSpan.FromDays(1.0);
		this.Notif = new Notif
		{
			CreationTime = base.CreationTime,
			TargetTime = base.TargetTime,
			Title = string.Format(GameStrings.RetentionIncentiveTitle, rewardAmount),
			Subtitle = string.Format(GameStrings.RetentionIncentiveSubtitle, rewardAmount),
			TitleAndSub = string.Format(GameStrings.RetentionIncentiveTitleAndSub, rewardAmount),
			ForcedID = this.ForcedNotifID
		};
		base.Reward = new List<Resource>
		{
			new Resource
			{
				Name = "Credits",
				Count = rewardAmount
			},
			new Resource
			{
				Name = "RetentionD" + daysFromNow + "Collect",
				Count = 1.0
			}
		};
		this.Notif.Fire();
		return this;
	}
}
