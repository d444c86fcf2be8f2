/*
 * Loads the current lobby's background, either remotely through LobbyLoader or from Resources, and
 * stores it in LobbyLogic.LobbyBG. It then starts loading the Lobby1 scene asynchronously. Update
 * copies the progress of whichever operation is active into the progress bar.
 */
using System;
using System.Collections;
using UnityEngine;

public class LobbyLoaderLogic : MonoBehaviour
{
	public tk2dUIProgressBar ProgressBar;

	private AsyncOperation Async;

	public Camera LoadCam;

	private LobbyLoader Loader;

	private void Start()
	{
		this.LoadCam.transparencySortMode = TransparencySortMode.Orthographic;
		UILogic uiLogic = (UILogic)UnityEngine.Object.FindObjectOfType(typeof(UILogic));
		uiLogic.Camera.gameObject.SetActive(false);
		base.StartCoroutine(this.LoadLobbyAsync());

	}

	private void Update()
	{
		// The remote bundle request comes first. Loader is set to null after the download, so the
		// bar then follows the scene load.
		if (this.Loader != null && this.Loader.Request != null)
		{
			this.ProgressBar.Value = this.Loader.Request.progress;
		}
		else if (this.Async != null)
		{
			this.ProgressBar.Value = this.Async.progress;
		}
	}

	private IEnumerator LoadLobbyAsync()
	{
		Engine.LobbyConfig config = UserManager.Instance.User.LastBundleConfig.GetLobbyConfig(UserManager.Instance.User.CurrentLobby);
		// Cleared first, so a missing config or a failed local load leaves no stale background.
		LobbyLogic.LobbyBG = null;
		if (config != null) {
			if (config.IsRemote) {
				this.Loader = new LobbyLoader(config);
				Debug.Log("Attempting to load remote lobby from: " + this.Loader.GetAssetUrl());
				yield return base.StartCoroutine (this.Loader.Load());
				LobbyLogic.LobbyBG = this.Loader.LobbyBG;
				this.Loader = null;
			} else {
				string path = config.Filename;
                if (path.EndsWith(".unity3d")) {
					// Resources.Load takes a path without an extension, so a trailing ".unity3d"
					// (8 characters) is removed. For example, lobbies/beach.unity3d becomes
					// lobbies/beach.
					path = path.Substring(0, path.Length - 8);
				}
				Debug.Log ("Attempting to load local lobby from: " + path);
				GameObject lobbyBG = (GameObject)Resources.Load (path);
				if (lobbyBG != null) {
					LobbyLogic.LobbyBG = lobbyBG;
				}
			}
		}
		this.Async = Application.LoadLevelAsync("Lobby1");
	}
}
