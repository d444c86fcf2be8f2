using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using Engine;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a new player on a new scene: an empty save folder, the built-in configs, the
/// content folder as the server, and the console captured.
/// </summary>
public abstract class GameTest
{
	protected StringWriter Log = new StringWriter();

	protected GameTest()
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Frames.Reset();
		Caching.CleanCache();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "slots-tests", Guid.NewGuid().ToString("N"));
		PlatformConstants.S3_BASE = "file://" + Path.Combine(AppContext.BaseDirectory, "content");
		ELANManager.Scheduled.Clear();
		FB.IsLoggedIn = false;
		FB.Friends.Clear();
		FB.LikedPages.Clear();
		StatsManager.Instance.Init(true);
		GameConfig.Instance.LoadConfig(Resource("Game"));
		NewStart();
		Console.SetOut(Log);
	}

	protected static User User
	{
		get { return UserManager.Instance.User; }
	}

	protected static Stream Resource(string name)
	{
		return new MemoryStream(((TextAsset)Resources.Load(name)).bytes);
	}

	protected static BundleConfig Bundles(string entries)
	{
		return new BundleConfig(new MemoryStream(Encoding.UTF8.GetBytes("<Bundles Version=\"1\" LobbyCardsVersion=\"1\">" + entries + "</Bundles>")));
	}

	/// <summary>
	/// The game starts again and loads what was saved.
	/// </summary>
	protected static void NewStart()
	{
		typeof(UserManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		User.EnsureSetup();
		User.LastBundleConfig = new BundleConfig(Resource("Bundles"));
	}

	protected static T Make<T>(Component parent = null) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		go.transform.parent = parent == null ? null : parent.transform;
		return go.AddComponent<T>();
	}

	/// <summary>
	/// A button as the scenes have it: a UI item with its sprite.
	/// </summary>
	protected static tk2dUIItem Button(Component parent = null)
	{
		tk2dUIItem button = Make<tk2dUIItem>(parent);
		button.gameObject.AddComponent<tk2dSprite>();
		return button;
	}

	protected static string Sprite(Component button)
	{
		return button.GetComponent<tk2dSprite>().spriteName;
	}

	protected int Count(string text)
	{
		return Log.ToString().Split(text).Length - 1;
	}
}
