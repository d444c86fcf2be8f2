/*
 * Tests how the incentive manager creates, schedules, collects, refreshes, shifts, reports and
 * saves pending incentives. Each test starts with the base class's new player, who already holds
 * five retention incentives. ELANManager.Scheduled maps notification ids to fire times. Times
 * depend on DateTime.UtcNow, so they are compared with a few seconds' leeway or as ranges of local
 * hours.
 */
using System;
using System.Linq;
using Engine;
using Xunit;

public class IncentiveTests : GameTest
{
	private static IncentiveManager Incentives
	{
		get { return IncentiveManager.Instance; }
	}

	private static DateTime Scheduled(int id)
	{
		return ELANManager.Scheduled[id].Value;
	}

	private static void AssertNear(DateTime expected, DateTime actual)
	{
		// Five seconds either way covers the time that passes between the code reading the clock
		// and the test reading it.
		Assert.InRange((actual - expected).TotalSeconds, -5, 5);
	}

	[Fact]
	public void ANewUserGetsFiveRetentionIncentivesScheduledInDaytime()
	{
		var retention = User.PendingIncentives.Cast<RetentionIncentive>().ToList();
		Assert.Equal(new[] { 500.0, 500, 500, 1000, 2000 }, retention.Select(i => i.Reward[0].Count));
		Assert.Equal(new[] { 11000, 12000, 13000, 14000, 15000 }, ELANManager.Scheduled.Keys.OrderBy(k => k));
		foreach (RetentionIncentive incentive in retention)
		{
			// The lower bound sits just under 10, so a target of exactly 10:00 local still passes.
			Assert.InRange(incentive.TargetTime.ToLocalTime().TimeOfDay.TotalHours, 9.99, 22);
			AssertNear(incentive.TargetTime, Scheduled(incentive.ForcedNotifID));
		}
		Assert.InRange((retention[4].TargetTime - DateTime.UtcNow).TotalDays, 6.9, 8);
	}

	[Fact]
	public void TheDailyBonusIncentiveIsReplaced()
	{
		Incentives.FlushAndCreateDailyBonusIncentive();
		// Removing notification 2000 shows that the second call schedules it again, and Single
		// shows that the old bonus was flushed.
		ELANManager.Scheduled.Remove(2000);
		Incentives.FlushAndCreateDailyBonusIncentive();

		var bonus = User.PendingIncentives.OfType<DailyBonusCollectIncentive>().Single();
		AssertNear(bonus.EnsureGoodTiming(DateTime.UtcNow.AddMinutes(User.DailyBonusMinuteDuration)), bonus.TargetTime);
		AssertNear(bonus.TargetTime, Scheduled(2000));
		Assert.Equal(DateTime.MaxValue, bonus.ExpireTime);
	}

	[Fact]
	public void TheNoonIncentiveIsReplacedAndTargetsSixPm()
	{
		Incentives.FlushAndCreateNoonIncentive();
		Incentives.FlushAndCreateNoonIncentive();

		var noon = User.PendingIncentives.OfType<NoonIncentive>().Single();
		Assert.InRange(noon.TargetTime.ToLocalTime().TimeOfDay.TotalHours, 17.99, 18.01);
		Assert.Equal(TimeSpan.FromHours(6), noon.ExpireTime - noon.TargetTime);
		Assert.Equal(new[] { "Credits", "DailyNotifCollect" }, noon.Reward.Select(r => r.Name));
		AssertNear(noon.TargetTime, Scheduled(1000));
		noon.Clear();
		Assert.False(ELANManager.Scheduled.ContainsKey(1000));
	}

	[Fact]
	public void CollectingGrantsTheIncentivesThatAreDue()
	{
		// A target one minute in the past makes only the first incentive due, which leaves four
		// pending.
		User.PendingIncentives[0].TargetTime = DateTime.UtcNow.AddMinutes(-1);

		var granted = Incentives.CollectRewards();

		Assert.IsType<RetentionIncentive>(granted.Single());
		Assert.Equal(4, User.PendingIncentives.Count);
		Assert.Equal(500, User.GetResource("Credits").Count);
		Assert.Equal(500, User.Stats.Inflow["Incentive"]);
		Assert.Equal(1, User.GetResource("RetentionD1Collect").Count);
		Assert.Contains("Event Incentives_CollectedRewards Count=1", Log.ToString());
	}

	[Fact]
	public void CollectingKeepsWhatIsNotDueAndDropsWhatExpired()
	{
		// The first incentive is past both its target and its expiry, so it is expected to be
		// dropped without any grant: five become four and credits stay at 0.
		User.PendingIncentives[0].TargetTime = DateTime.UtcNow.AddDays(-2);
		User.PendingIncentives[0].ExpireTime = DateTime.UtcNow.AddMinutes(-1);

		Assert.Empty(Incentives.CollectRewards());
		Assert.Equal(4, User.PendingIncentives.Count);
		Assert.Equal(0, User.GetResource("Credits").Count);
		Assert.DoesNotContain("Incentives_CollectedRewards", Log.ToString());
	}

	[Fact]
	public void RefreshingClearsFiredNotificationsAndSchedulesEachIncentiveAgain()
	{
		ELANManager.Scheduled.Clear();
		// Id 7 belongs to no incentive; refreshing is expected to remove it and schedule the five
		// retention ids again.
		ELANManager.SendNotification("fired", "", -60, 7);

		Incentives.RefreshIncentives();

		Assert.Equal(new[] { 11000, 12000, 13000, 14000, 15000 }, ELANManager.Scheduled.Keys.OrderBy(k => k));
	}

	[Fact]
	public void RefreshingIsOffUnlessTheExperimentIsOne()
	{
		User.LastBundleConfig.Experiments["RefreshNotifs"] = 2;
		ELANManager.Scheduled.Clear();
		ELANManager.SendNotification("fired", "", -60, 7);

		Incentives.RefreshIncentives();

		// With the experiment at 2, notification 7 is the only one left and nothing is
		// rescheduled.
		Assert.Equal(new[] { 7 }, ELANManager.Scheduled.Keys);
	}

	[Fact]
	public void AdminShiftMovesEachNotificationEarlierButNotIntoThePast()
	{
		var first = (RetentionIncentive)User.PendingIncentives[0];
		var second = (RetentionIncentive)User.PendingIncentives[1];
		DateTime target = second.TargetTime, cancelMin = second.CancelRangeMin, expire = first.ExpireTime;

		// Three days would put the first target in the past, so it is clamped to one minute from
		// now. Its notification and its one-day expiry window follow it, and the second
		// incentive's target and cancel range move by the same amount.
		Incentives.AdminShift(TimeSpan.FromDays(3));

		AssertNear(DateTime.UtcNow.AddMinutes(1), first.TargetTime);
		AssertNear(DateTime.UtcNow.AddMinutes(1), Scheduled(11000));
		Assert.Equal(expire - first.TargetTime, expire - first.Notif.TargetTime);
		Assert.Equal(first.ExpireTime - first.TargetTime, TimeSpan.FromDays(1));
		Assert.Equal(target - second.TargetTime, cancelMin - second.CancelRangeMin);
	}

	[Fact]
	public void TheStateTextHasALinePerIncentive()
	{
		string[] lines = Incentives.BuildStateText().Split("\r\n", StringSplitOptions.RemoveEmptyEntries);

		Assert.Equal(5, lines.Length);
		Assert.StartsWith("RetentionIncentive Target: " + User.PendingIncentives[0].TargetTime + " Expire: ", lines[0]);
	}

	[Fact]
	public void PendingIncentivesSurviveASaveAndANewStart()
	{
		Incentives.FlushAndCreateNoonIncentive();
		DateTime target = User.PendingIncentives[0].TargetTime;
		UserManager.Instance.Save(true);
		NewStart();

		// Five retention incentives plus the noon one make six, and the noon one comes last after
		// reloading.
		Assert.Equal(6, User.PendingIncentives.Count);
		Assert.IsType<NoonIncentive>(User.PendingIncentives[5]);
		Assert.Equal(target, User.PendingIncentives[0].TargetTime);
		User.PendingIncentives.ForEach(i => i.Clear());
		Assert.Empty(ELANManager.Scheduled);
		User.PendingIncentives[0].TargetTime = DateTime.UtcNow.AddMinutes(-1);
		Assert.Equal(500, Incentives.CollectRewards().Single().Reward[0].Count);
	}

	[Theory]
	[InlineData(7.5, 10)]
	[InlineData(15, 15)]
	[InlineData(23, 34)]
	public void EnsureGoodTimingMovesTimesIntoTenToTwentyTwoLocal(double hour, double expectedHour)
	{
		// Counting from local midnight, 7:30 moves to 10:00, 15:00 stays, and 23:00 moves to 10:00
		// the next day, 34 hours on.
		DateTime day = new DateTime(2026, 1, 14, 0, 0, 0, DateTimeKind.Local);

		DateTime moved = new NotifIncentive().EnsureGoodTiming(day.AddHours(hour).ToUniversalTime());

		Assert.Equal(day.AddHours(expectedHour), moved.ToLocalTime());
	}
}
