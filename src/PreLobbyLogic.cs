/*
 * Runs the startup sequence before the lobby. Awake starts stats and in-app purchase setup. The
 * Start coroutine then loads the game config, prepares the user, loads the bundle config and the
 * lobby card sprites, and finally loads the LobbyLoader scene. Each config loader uses a file
 * saved under persistentDataPath only when its version is newer than the copy built into
 * Resources. reportDeltaTime records a timing mark after each stage, and flushLoadStats sends all
 * marks as stats events once loading is done.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Engine;

/// <summary>
/// One timing mark, holding seconds since Awake and since the previous mark.
/// </summary>
public class LoadTiming
{
	public string Name;
	public double SecondsFromStart;
	public double Seconds;
}

public class PreLobbyLogic : MonoBehaviour 
{
	private AsyncOperation Async;
	
	public Camera LoadCam;
	
	public tk2dUIProgressBar ProgressBar;

	/// <summary>
	/// File names under Application.persistentDataPath that are checked for newer config data.
	/// </summary>
	public static string DISK_GAME_BYTES_NAME = "Game.bytes";
	public static string DISK_BUNDLE_BYTES_NAME = "Bundles.bytes";
	
	private DateTime startTime;
	private DateTime curTime;
	private List<LoadTiming> LoadTimings = new List<LoadTiming>();
	
	private IEnumerator Start()
	{		
		LoadCam.transparencySortMode = TransparencySortMode.Orthographic;
		ProgressBar.Value = 0.0f;
		
		// If the device is held in portrait or lies flat, the screen is forced to landscape left
		// for half a second. Autorotation is then re-enabled, limited to the two landscape
		// orientations.
		switch (Input.deviceOrientation) 
		{
			case DeviceOrientation.Portrait:
			case DeviceOrientation.PortraitUpsideDown:
			case DeviceOrientation.FaceUp:
			case DeviceOrientation.FaceDown:
				Screen.orientation = ScreenOrientation.LandscapeLeft;
				
				yield return new WaitForSeconds(.5f);
				
				Screen.orientation = ScreenOrientation.AutoRotation;
				Screen.autorotateToLandscapeLeft = true;
				Screen.autorotateToLandscapeRight = true;
				Screen.autorotateToPortrait = false;
				Screen.autorotateToPortraitUpsideDown = false;
			break;
			default:
			break;
		}
		
		yield return StartCoroutine(LoadGameConfig());
		reportDeltaTime("GameConfig");
		
		ProgressBar.Value = 0.25f;

		var user = UserManager.Instance.User;
		reportDeltaTime("UserLoad");
		user.EnsureSetup();
		ProgressBar.Value = 0.5f;
		
		Debug.Log("User Loaded - " + user.UserID);
		
		// Must run before LoadLobbyCards, which reads LobbyCardsVersion from the LastBundleConfig
		// set here.
		yield return StartCoroutine(LoadBundleConfig(user));
		reportDeltaTime("BundleConfig");
		
		AssetBundleManager.Instance.RefreshBundleConfig();
		ProgressBar.Value = 0.75f;
		
		yield return StartCoroutine(LoadLobbyCards());
		reportDeltaTime("LobbyCards");
		
		ProgressBar.Value = 1f;
		
		StatsManager.Instance.SessionStart();
		StatsManager.Instance.LogEvent("loadingFinish", new Dictionary<string, object>(), false, 0L, true, 0d, StatTarget.All);
		
		UserManager.Instance.Save(true);
		reportDeltaTime("Complete");
		flushLoadStats();
		
		// The scene changes only after every stage, including the save, has finished.
		Application.LoadLevel("LobbyLoader");
	}
	
	public IEnumerator LoadLobbyCards()
	{
		string platformFolder = "Android/"; 
		
		bool loadedFromCache = false;
		// The bundle is used only if that exact version is already cached, so this step never
		// downloads. A load error also falls back to the card set built into Resources.
		if (Caching.IsVersionCached(PlatformConstants.S3_BASE + "/Content/" + PlatformConstants.GAME_VERSION + "/" + platformFolder + "LobbyCards.unity3d", UserManager.Instance.User.LastBundleConfig.LobbyCardsVersion))
		{
			//. . . Download cardset
			WWW cardswww = WWW.LoadFromCacheOrDownload(
                PlatformConstants.S3_BASE + "/Content/" + PlatformConstants.GAME_VERSION + "/" + platformFolder + "LobbyCards.unity3d",
				UserManager.Instance.User.LastBundleConfig.LobbyCardsVersion );
			yield return cardswww;

			if ( string.IsNullOrEmpty(cardswww.error)  )
			{
				LobbyLogic.LobbyCardData = (cardswww.assetBundle.mainAsset as GameObject).GetComponent<tk2dSpriteCollectionData>();
				loadedFromCache = true;
				
				Debug.Log("Lobby cards loaded from cache");
			}
		}
		
		if (!loadedFromCache)
		{
			var lobbyCardsGO = Resources.Load ("LobbyCards") as GameObject;
			LobbyLogic.LobbyCardData = lobbyCardsGO.GetComponent<tk2dSpriteCollectionData>();
		
			Debug.Log("Lobby cards loaded locally");
		}
		
		yield return null;
	}
	
	public IEnumerator LoadBundleConfig(User user)
	{
		bool loadedFromDisk = false;
		if (File.Exists (Application.persistentDataPath + "/" + DISK_BUNDLE_BYTES_NAME))
		{
			var diskBytes = File.ReadAllBytes(Application.persistentDataPath + "/" + DISK_BUNDLE_BYTES_NAME);
			
			// The disk file wins only with a strictly greater version. Disk 12 against app 11
			// loads from disk; 12 against 12 uses the built-in copy.
			bool diskIsNewerThanApp = false;
			using (Stream diskCheck = new MemoryStream(diskBytes))
			{
				var textAsset = Resources.Load("Bundles") as TextAsset;
				using (Stream appCheck = new MemoryStream(textAsset.bytes))
				{
					int diskVersion = BundleConfig.FindVersionNumber(diskCheck);
					int appVersion = BundleConfig.FindVersionNumber(appCheck);
					
					Debug.Log ("Versions - Disk: " + diskVersion + " App: " + appVersion);
					
					if (diskVersion > appVersion)
					{
						diskIsNewerThanApp = true;
					}
				}
			}
			
			if (diskIsNewerThanApp)
			{
				// A fresh stream over the same bytes lets parsing start from the beginning,
				// whatever position the version check left.
				using (Stream fs = new MemoryStream(diskBytes))
				{
					var bundle = new BundleConfig(fs);
					UserManager.Instance.User.LastBundleConfig = bundle;
					
					loadedFromDisk = true;
					Debug.Log("Bundle file loaded from Disk");
				}
			}
		}
		
		if (!loadedFromDisk)
		{
			var textAsset = Resources.Load ("Bundles") as TextAsset;
			using (Stream fs = new MemoryStream(textAsset.bytes))
			{
				var bundle = new BundleConfig(fs);
				UserManager.Instance.User.LastBundleConfig = bundle;
				Debug.Log("Bundle file loaded locally");
			}
		}
		
		yield return null;
	}
	
	public IEnumerator LoadGameConfig()
	{
			//Check if old disk cache is newer
		bool loadedFromDisk = false;
		// Applies the same disk-versus-built-in version rule as LoadBundleConfig, here to the game
		// config.
		if (File.Exists (Application.persistentDataPath + "/" + DISK_GAME_BYTES_NAME))
		{
			var diskBytes = File.ReadAllBytes(Application.persistentDataPath + "/" + DISK_GAME_BYTES_NAME);
			
			bool diskIsNewerThanApp = false;
			using (Stream diskCheck = new MemoryStream(diskBytes))
			{
				var textAsset = Resources.Load("Game") as TextAsset;
				using (Stream appCheck = new MemoryStream(textAsset.bytes))
				{
					int diskVersion = GameConfig.FindVersionNumber(diskCheck);
					int appVersion = GameConfig.FindVersionNumber(appCheck);
					
					Debug.Log ("Versions - Disk: " + diskVersion + " App: " + appVersion);
					
					if (diskVersion > appVersion)
					{
						diskIsNewerThanApp = true;
					}
				}
			}
			
			if (diskIsNewerThanApp)
			{
				using (Stream fs = new MemoryStream(diskBytes))
				{
					GameConfig.Instance.LoadConfig(fs);
					
					loadedFromDisk = true;
					Debug.Log("Game file loaded from Disk");
				}
			}
		}
		
		if (!loadedFromDisk)
		{
			var textAsset = Resources.Load ("Game") as TextAsset;
			using (Stream fs = new MemoryStream(textAsset.bytes))
			{
				GameConfig.Instance.LoadConfig(fs);
				Debug.Log("Game file loaded locally");
			}
		}
		
		yield return null;
	}
	
	void reportDeltaTime(string label) 
	{
		// Each mark measures from the previous mark and from Awake. For example, marks at 1.2 s
		// and 3.0 s give the second one a delta of 1.8 s and 3.0 s from start.
		var newTime = DateTime.Now;
		var curTimespan = newTime - curTime;
		var startTimeSpan = newTime - startTime;
		
		LoadTimings.Add(new LoadTiming() {
			Name = label,
			SecondsFromStart = startTimeSpan.TotalSeconds,
			Seconds = curTimespan.TotalSeconds
		});
		
		curTime = newTime;
	}
	
	void flushLoadStats() 
	{
		foreach (var loadEvent in LoadTimings)
		{
			// Each mark becomes an event named after its label, e.g. LoadFunnelGameConfig. Its
			// seconds are rounded to whole numbers by Convert.ToInt32, so 2.7 becomes 3.
			StatsManager.Instance.LogEvent("LoadFunnel" + loadEvent.Name, 
				new Dictionary<string, object>() { 
					{ "FromStart", Convert.ToInt32(loadEvent.SecondsFromStart).ToString() },
					{ "Delta", Convert.ToInt32(loadEvent.Seconds).ToString() }
				}, false, 0L, false, 0d, StatTarget.All);
		}
	}
	
	// Use this for initialization
	void Awake ()
	{	 
		startTime = DateTime.Now;
		curTime = DateTime.Now;
		StatsManager.Instance.Init(true);
		
		var packageNames = PlatformConstants.GetPackageNames();
		var config = PlatformConstants.GetPaymentConfig<GooglePaymentConfig>();
		if (config != null) IAP.init(config.StoreKey);
		// IAP setup uses the store key only if a Google payment config exists. Product data is
		// requested for the package names either way.
		IAP.requestProductData(packageNames, packageNames, delegate(List<IAPProduct> iapProducts) {
		});
		reportDeltaTime("IAP Initialized");
	}
}
