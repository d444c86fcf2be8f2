/// <summary>
/// The notifications' texts; the retention ones take the credits as {0}.
/// </summary>
public static class GameStrings
{
	/// <summary>
	/// These three are format strings: string.Format puts the credits in place of {0}, and a text
	/// used unformatted still shows the braces.
	/// </summary>
	public static string RetentionIncentiveTitle = "{0} free credits!";
	public static string RetentionIncentiveSubtitle = "Come back and collect your {0} credits.";
	public static string RetentionIncentiveTitleAndSub = "{0} free credits! Come back and collect them.";

	/// <summary>
	/// The noon and daily bonus texts have no placeholder; the 250 in the noon text is fixed in the
	/// string, not read from any reward.
	/// </summary>
	public static string NoonIncentiveTitle = "Your daily credits are here!";
	public static string NoonIncentiveSubtitle = "Spin now to collect 250 credits.";
	public static string NoonIncentiveTitleAndSub = "Your daily credits are here! Spin now to collect 250 credits.";

	public static string DailyBonusIncentiveTitle = "Daily bonus ready!";
	public static string DailyBonusIncentiveSubtitle = "Your daily bonus is waiting to be collected.";
	public static string DailyBonusIncentiveTitleAndSub = "Daily bonus ready! It is waiting to be collected.";
}
