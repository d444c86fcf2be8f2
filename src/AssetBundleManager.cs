/*
 * Downloads each bundle of the user's LastBundleConfig that is not yet cached at its version, one
 * after another in a coroutine, and keeps each download under its bundle name so GetProgress can
 * read it. RefreshBundleConfig restarts the pass and clears PromotedDownloadFailure, which a
 * failed download sets. IsMachineLoaded asks the cache with the same URL that GetUrl builds for
 * the download, so the two stay in step only while both go through GetUrl.
 */
using System.Collections;
using System.Collections.Generic;
using Engine;
using UnityEngine;

/// <summary>
/// Downloads the machines' bundles of the user's bundle config, one at a time, on a GameObject of
/// its own.
/// </summary>
public class AssetBundleManager : MonoBehaviour
{
	private static AssetBundleManager instance;

	public bool PromotedDownloadFailure;

	private Dictionary<string, WWW> Downloads = new Dictionary<string, WWW>();

	public static AssetBundleManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
			}
			return instance;
		}
	}

	public void RefreshBundleConfig()
	{
		// StopCoroutine with a string only stops a coroutine started with the same string, which
		// is why the start below passes the name too.
		this.StopCoroutine("DownloadBundles");
		this.PromotedDownloadFailure = false;
		this.StartCoroutine("DownloadBundles");
	}

	public bool IsMachineLoaded(string name)
	{
		Bundle bundle = UserManager.Instance.User.LastBundleConfig.GetBundle(name);
		return bundle != null && Caching.IsVersionCached(GetUrl(bundle), bundle.Version);
	}

	public float GetProgress(string name)
	{
		WWW download;
		// A bundle already cached when the pass ran gets no entry here, so it reports 0 rather
		// than 1.
		return this.Downloads.TryGetValue(name, out download) ? download.progress : 0f;
	}

	private IEnumerator DownloadBundles()
	{
		foreach (Bundle bundle in UserManager.Instance.User.LastBundleConfig.Bundles)
		{
			if (!Caching.IsVersionCached(GetUrl(bundle), bundle.Version))
			{
				WWW download = WWW.LoadFromCacheOrDownload(GetUrl(bundle), bundle.Version);
				this.Downloads[bundle.Name] = download;
				yield return download;
				// A failure is logged and flagged, and the loop goes on to the next bundle instead
				// of stopping.
				if (!string.IsNullOrEmpty(download.error))
				{
					Debug.Log("Machine download failed: " + download.error);
					this.PromotedDownloadFailure = true;
				}
			}
		}
	}

	private static string GetUrl(Bundle bundle)
	{
		return PlatformConstants.S3_BASE + "/Content/" + PlatformConstants.GAME_VERSION + "/" + Util.GetPromoPlatform() + "/" + bundle.Filename;
	}
}
