using System;
using System.Collections.Generic;
using System.Text;
using Engine;

/// <summary>
/// Process-wide singleton; Init must run before any other member, since every method reads User
/// without a null check.
/// </summary>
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
		List<Incentive> list = new List<Incentive>();
		// A pending incentive is granted only inside its window, TargetTime to ExpireTime; one
		// past ExpireTime is dropped without reward.
		foreach (Incentive current in this.User.PendingIncentives)
		{
			if (!current.Collected && current.TargetTime < DateTime.UtcNow && current.ExpireTime > DateTime.UtcNow)
			{
				// Marking collected here lets the RemoveAll below drop it after the loop, since
				// removing inside the foreach would break enumeration.
				current.Collected = true;
				if (current.Reward != null)
				{
					this.User.UpdateResources(current.Reward);
					foreach (Resource current2 in current.Reward)
					{
						if (current2.Name == "Credits")
						{
							// Only credits feed the inflow stats; marker resources are granted but
							// not tracked.
							this.User.Stats.TrackInflow("Incentive", current2.Count);
						}
					}
				}
				list.Add(current);
			}
			else if (current.ExpireTime < DateTime.UtcNow)
			{
				current.Collected = true;
			}
		}
		this.User.PendingIncentives.RemoveAll((Incentive i) => i.Collected);
		if (list.Count > 0)
		{
			StatsManager.Instance.LogEvent("Incentives_CollectedRewards", new Dictionary<string, object>
			{
				{
					"Count",
					list.Count.ToString()
				}
			}, false, 0L, true, 0.0, StatTarget.All);
		}
		return list;
	}

	public void RefreshIncentives()
	{
		// Runs only when the RefreshNotifs experiment is set to 1.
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
		// Clears fired notifications before each incentive re-fires its own.
		Notif.ClearAllNotifs();
		foreach (Incentive current in this.User.PendingIncentives)
		{
			current.Refresh();
		}
	}

	public void FlushDailyBonusIncentives()
	{
		// Copies matches into a list first so removal does not alter the list being enumerated.
		List<Incentive> list = this.User.PendingIncentives.FindAll((Incentive i) => i is DailyBonusCollectIncentive);
		foreach (Incentive current in list)
		{
			// Clear cancels the scheduled phone notification; removing without it would leave a
			// stale alert.
			current.Clear();
			this.User.PendingIncentives.Remove(current);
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
		List<Incentive> list = this.User.PendingIncentives.FindAll((Incentive i) => i is NoonIncentive);
		foreach (Incentive current in list)
		{
			current.Clear();
			this.User.PendingIncentives.Remove(current);
		}
		this.User.PendingIncentives.Add(new NoonIncentive().Init());
	}

	public void BuildInstallIncentives()
	{
		// Days after install, credit amount and fixed notification ID; IDs must stay distinct so
		// one does not replace another.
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
		foreach (Incentive current in this.User.PendingIncentives)
		{
			NotifIncentive notifIncentive = current as NotifIncentive;
			if (notifIncentive != null)
			{
				// Moves each notification earlier by the given span, but never into the past: the
				// floor is one minute from now.
				DateTime dateTime = notifIncentive.TargetTime - time;
				if (dateTime < DateTime.UtcNow)
				{
					dateTime = DateTime.UtcNow + TimeSpan.FromSeconds(60.0);
				}
				// Delta actually applied, e.g. a 2-day shift clamped to 1 day moves expiry and
				// cancel range by 1 day too, keeping the window width.
				TimeSpan timeSpan = dateTime - notifIncentive.TargetTime;
				notifIncentive.ExpireTime += timeSpan;
				notifIncentive.TargetTime = dateTime;
				notifIncentive.Notif.TargetTime = dateTime;
				if (notifIncentive is RetentionIncentive)
				{
					(notifIncentive as RetentionIncentive).CancelRangeMin += timeSpan;
					(notifIncentive as RetentionIncentive).CancelRangeMax += timeSpan;
				}
				notifIncentive.Refresh();
			}
		}
	}

	public string BuildStateText()
	{
		StringBuilder builder = new StringBuilder();
		foreach (Incentive current in this.User.PendingIncentives)
		{
			builder.Append(string.Concat(new object[]
			{
				current.GetType(),
				" Target: ",
				current.TargetTime.ToString(),
				" Expire: ",
				current.ExpireTime.ToString(),
				"\r\n"
			}));
		}
		return builder.ToString();
	}
}
