/// <summary>
/// Where the content comes from, and the store's products.
/// </summary>
public static class PlatformConstants
{
	// Set by the host to the content server, a folder read through file:// URLs.
	public static string S3_BASE = string.Empty;

	public const string GAME_VERSION = "1.0";

	public static string[] GetPackageNames()
	{
		return new string[] { "credits_small", "credits_medium", "credits_large" };
	}

	/// <summary>
	/// No store key is held here: null.
	/// </summary>
	public static T GetPaymentConfig<T>() where T : class
	{
		return null;
	}
}

public class GooglePaymentConfig
{
	public string StoreKey;
}
