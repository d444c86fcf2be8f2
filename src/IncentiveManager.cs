/*
 * Keeps one lazily created instance that works on the pending incentive list of the user passed to
 * Init, which must be called before any other method. It builds incentives (the install retention
 * series, daily bonus and noon), grants the rewards of those that are due, and replaces earlier
 * ones of the same kind. It can also re-fire or shift their notifications. Removing an incentive
 * calls Clear first, so its notification is cancelled along with it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Engine;

internal class IncentiveManager
{
	private User User;

	private static IncentiveManager instance;

	private IncentiveManager()
	{
	}

	public static IncentiveManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new IncentiveManager();
			}
			return instance;
		}
	}

	public void Init(User user)
	{
		this.User = user;
	}

	public List<Incentive> CollectRewards()
	{
		List<Incentive> collected = new List<Incentive>();
		foreach (Incentive incentive in this.User.PendingIncentives)
		{
			// An incentive is granted only while the current time is strictly between its target
			// and expire times. One whose target is still ahead stays pending and untouched.
			if (!incentive.Collected && incentive.TargetTime < DateTime.UtcNow && incentive.ExpireTime > DateTime.UtcNow)
			{
				incentive.Collected = true;
				if (incentive.Reward != null)
				{
					this.User.UpdateResources(incentive.Reward);
					foreach (Resource resource in incentive.Reward)
					{
						// Only Credits feed the inflow stat. Marker resources are granted but not
						// tracked.
						if (resource.Name == "Credits")
						{
							this.User.Stats.TrackInflow("Incentive", resource.Count);
						}
					}
				}
				collected.Add(incentive);
			}
			else if (incentive.ExpireTime < DateTime.UtcNow)
			{
				// An expired incentive is flagged without any reward, so the RemoveAll below drops
				// it.
				incentive.Collected = true;
			}
		}
		// Removal is done after the loop because a List cannot be changed while it is being
		// enumerated.
		this.User.PendingIncentives.RemoveAll((Incentive i) => i.Collected);
		if (collected.Count > 0)
		{
			StatsManager.Instance.LogEvent("Incentives_CollectedRewards", new Dictionary<string, object>
			{
				{
					"Count",
					collected.Count.ToString()
				}
			}, false, 0L, true, 0.0, StatTarget.All);
		}
		return collected;
	}

	public void RefreshIncentives()
	{
		if (UserManager.Instance.GetExperiment("RefreshNotifs") != 1)
		{
			return;
		}
		StatsManager.Instance.LogEvent("Incentives_Refreshing", new Dictionary<string, object>
		{
			{
				"Count",
				this.User.PendingIncentives.Count.ToString()
			}
		}, false, 0L, false, 0.0, StatTarget.All);
		// Every fired notification is cleared first, and then each pending incentive fires its own
		// again.
		Notif.ClearAllNotifs();
		foreach (Incentive incentive in this.User.PendingIncentives)
		{
			incentive.Refresh();
		}
	}

	public void FlushDailyBonusIncentives()
	{
		// FindAll copies the matches, so calling Remove inside the loop does not disturb the
		// enumeration.
		List<Incentive> dailyBonusIncentives = this.User.PendingIncentives.FindAll((Incentive i) => i is DailyBonusCollectIncentive);
		foreach (Incentive incentive in dailyBonusIncentives)
		{
			incentive.Clear();
			this.User.PendingIncentives.Remove(incentive);
		}
	}

	public void FlushAndCreateDailyBonusIncentive()
	{
		this.FlushDailyBonusIncentives();
		DailyBonusCollectIncentive dailyBonusCollectIncentive = new DailyBonusCollectIncentive();
		dailyBonusCollectIncentive.Init();
		this.User.PendingIncentives.Add(dailyBonusCollectIncentive);
	}

	public void FlushAndCreateNoonIncentive()
	{
		List<Incentive> noonIncentives = this.User.PendingIncentives.FindAll((Incentive i) => i is NoonIncentive);
		foreach (Incentive incentive in noonIncentives)
		{
			incentive.Clear();
			this.User.PendingIncentives.Remove(incentive);
		}
		this.User.PendingIncentives.Add(new NoonIncentive().Init());
	}

	public void BuildInstallIncentives()
	{
		// Retention incentives are created for days 1, 2, 3, 5 and 7 with rising Credits. Each has
		// its own forced ID, so firing one does not cancel another.
		this.User.PendingIncentives.Add(new RetentionIncentive().Init(1.0, 500, 11000));
		this.User.PendingIncentives.Add(new RetentionIncentive().Init(2.0, 500, 12000));
		this.User.PendingIncentives.Add(new RetentionIncentive().Init(3.0, 500, 13000));
		this.User.PendingIncentives.Add(new RetentionIncentive().Init(5.0, 1000, 14000));
		this.User.PendingIncentives.Add(new RetentionIncentive().Init(7.0, 2000, 15000));
	}

	public void StompInstallIncentives(DateTime time)
	{
	}

	public void AdminShift(TimeSpan time)
	{
		foreach (Incentive incentive in this.User.PendingIncentives)
		{
			NotifIncentive notifIncentive = incentive as NotifIncentive;
			if (notifIncentive != null)
			{
				// This moves the target earlier by time. If that falls in the past, it is clamped
				// to one minute from now, and the actual shift is applied to the expiry and cancel
				// range. For example, with a target 2 h away and time of 3 h, the target becomes
				// now+60 s, a shift of about -1 h 59 min.
				DateTime newTarget = notifIncentive.TargetTime - time;
				if (newTarget < DateTime.UtcNow)
				{
					newTarget = DateTime.UtcNow + TimeSpan.FromSeconds(60.0);
				}
				TimeSpan shift = newTarget - notifIncentive.TargetTime;
				notifIncentive.ExpireTime += shift;
				notifIncentive.TargetTime = newTarget;
				notifIncentive.Notif.TargetTime = newTarget;
				if (notifIncentive is RetentionIncentive)
				{
					(notifIncentive as RetentionIncentive).CancelRangeMin += shift;
					(notifIncentive as RetentionIncentive).CancelRangeMax += shift;
				}
				notifIncentive.Refresh();
			}
		}
	}

	public string BuildStateText()
	{
		StringBuilder builder = new StringBuilder();
		foreach (Incentive incentive in this.User.PendingIncentives)
		{
			// Writes one line per pending incentive: the type name, then the target and expire
			// times in the default format.
			builder.Append(incentive.GetType() + " Target: " + incentive.TargetTime.ToString() + " Expire: " + incentive.ExpireTime.ToString() + "\r\n");
		}
		return builder.ToString();
	}
}
