/*
 * Fetches a lobby background from a versioned asset bundle. Load, run as a coroutine, waits for
 * the cache, then loads or downloads the bundle at GetAssetUrl with the config's version. It loads
 * the prefab named after the file and unloads the bundle. IsCached checks the same URL and
 * version.
 */
using UnityEngine;
using System.Collections;
using Engine;

public class LobbyLoader
{
	public LobbyLoader(LobbyConfig lobbyConfig) 
	{
		this.LobbyConfig = lobbyConfig;
	}
	
	public WWW Request { get; private set; }
	
	public GameObject LobbyBG { get; private set; }
	
	public LobbyConfig LobbyConfig { get; private set; }
	
	public AssetBundle Asset { get; private set; }
	
	public bool IsCached()
	{
		return Caching.IsVersionCached(GetAssetUrl(), LobbyConfig.Version);
	}
	
	public IEnumerator Load() 
	{
		while (!Caching.ready)
		{
			yield return null;
		}
		
		Request = WWW.LoadFromCacheOrDownload(GetAssetUrl(), LobbyConfig.Version);
		
		yield return Request;
		
		Asset = Request.assetBundle;
		
		if (Asset != null)
		{
			// The prefab name is the filename up to its first dot, e.g. "Jungle.unity3d" gives
			// "Jungle"; a filename with no dot is the name itself.
			string prefabName = LobbyConfig.Filename.Split('.')[0];
			
			AssetBundleRequest prefabRequest =  Asset.LoadAsync(prefabName, typeof(GameObject));

			yield return prefabRequest;
			
			LobbyBG = prefabRequest.asset as GameObject;
			
			// Passing false frees the bundle but keeps LobbyBG and other already loaded objects
			// alive.
			Asset.Unload(false);
		}
	}
	
	public string GetAssetUrl()
	{
		return PlatformConstants.S3_BASE + "/Content/" + PlatformConstants.GAME_VERSION + "/" + Util.GetPromoPlatform() + "/Lobbies/" + LobbyConfig.Filename;
	}
}
