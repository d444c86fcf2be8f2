/*
 * Schedules a local notification for when the user's daily bonus can be collected again, and pairs
 * it with a single collect-marker reward.
 */
using System;
using System.Collections.Generic;
using Engine;

public class DailyBonusCollectIncentive : NotifIncentive
{
	public Incentive Init()
	{
		this.ForcedNotifID = 2000;
		base.CreationTime = DateTime.UtcNow;
		// The delay is the user's DailyBonusMinuteDuration. EnsureGoodTiming can only push the
		// target later, never earlier.
		base.TargetTime = this.EnsureGoodTiming(DateTime.UtcNow + TimeSpan.FromMinutes((double)UserManager.Instance.User.DailyBonusMinuteDuration));
		// A MaxValue expiry means CollectRewards never drops this incentive as expired.
		base.ExpireTime = DateTime.MaxValue;
		this.Notif = new Notif
		{
			CreationTime = base.CreationTime,
			TargetTime = base.TargetTime,
			Title = GameStrings.DailyBonusIncentiveTitle,
			Subtitle = GameStrings.DailyBonusIncentiveSubtitle,
			TitleAndSub = GameStrings.DailyBonusIncentiveTitleAndSub,
			ForcedID = this.ForcedNotifID
		};
		base.Reward = new List<Resource>
		{
			new Resource
			{
				Name = "DailyBonusNotifCollect",
				Count = 1.0
			}
		};
		this.Notif.Fire();
		return this;
	}
}
