// Stand-in for the Facebook SDK (a sign-in service, not rebuilt): the friends and the liked pages are
// lists that the host or a test fills.
using System;
using System.Collections.Generic;

public static class FB
{
	public static bool IsLoggedIn;

	public static List<string> Friends = new List<string>();

	public static List<string> LikedPages = new List<string>();

	public static void Login(Action<bool> callback)
	{
		IsLoggedIn = true;
		callback(true);
	}

	/// <summary>
	/// Calls back with the friends the request went to.
	/// </summary>
	public static void AppRequest(string message, string[] to, Action<string[]> callback)
	{
		callback(to);
	}
}
