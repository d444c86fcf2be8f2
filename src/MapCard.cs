using UnityEngine;
using System.Collections;
using System;
using Engine;

/// <summary>
/// Sets up a lobby card for one machine. Start locks or unlocks the play button by comparing the
/// machine's bundle level with the user's level. A click, or the end of AwaitDownload, raises
/// OnPlayClicked with the card's machine name and load type.
/// </summary>
public class MapCard : MonoBehaviour
{
	public string MachineName;
	public string LoadType;
	
	public tk2dUIItem PlayButton;
	
	public tk2dSprite PlayButtonSprite;
	
	public tk2dUIProgressBar DownloadProgressBar;
	
	public tk2dTextMesh DescriptionText;
	
	public tk2dSprite HeaderSprite;
	
	public event EventHandler<MachineClickedEvent> OnPlayClicked;
	
	public tk2dTextMesh LockedLevel;

	// Use this for initialization
	public void Start ()
	{	
		DownloadProgressBar.gameObject.SetActive(false);
		
		var bundleConfig = UserManager.Instance.User.LastBundleConfig.GetBundle(MachineName);
		
		if (bundleConfig != null) 
		{
			if (bundleConfig.Level <= UserManager.Instance.User.Level.LevelNum) 
			{
				PlayButton.OnClick += new Action(PlayButton_OnClick);
			
				LockedLevel.gameObject.SetActive(false);
			} else {
				Debug.Log("LEVEL: " + bundleConfig.Level);
				
				// Removing the animator keeps it from replacing the locked sprite set below. The
				// required level is shown on the card.
				Destroy(PlayButtonSprite.GetComponent<tk2dSpriteAnimator>());
				
				PlayButtonSprite.SetSprite("locked");
				
				LockedLevel.gameObject.SetActive(true);
				
				LockedLevel.text = bundleConfig.Level.ToString();
				
				LockedLevel.Commit();
					
			}
			
			// A description starting with "#" is a layout marker, not text. "#" alone moves the
			// header by −60 on y, "#25" moves it by 25, and the description is hidden. Any text
			// after "#" must parse as an integer, or int.Parse throws.
			if (HeaderSprite != null && DescriptionText != null && PlayButton != null  && DescriptionText.text.StartsWith("#")) 
			{
				int yLift = -60;
				if (DescriptionText.text.Length > 1)
				{
					yLift = int.Parse(DescriptionText.text.Substring(1));
				}
				
				
				HeaderSprite.transform.Translate(new Vector3(0, yLift, 0));
				DescriptionText.gameObject.SetActive(false);
			}
		} 
		else 
		{
			// With no bundle entry, no click handler is attached.
			PlayButtonSprite.SetSprite("lobby_100");
		}
	}
	
	public void ClearDownloadBar()
	{
		DownloadProgressBar.gameObject.SetActive(false);
	}
		
	public IEnumerator AwaitDownload()
	{
		DownloadProgressBar.gameObject.SetActive(true);
		
		// Polls every 0.1 s. A reported download failure ends the wait early, and the play click
		// is raised in both cases.
		while (!AssetBundleManager.Instance.IsMachineLoaded(MachineName))
		{
			DownloadProgressBar.Value = AssetBundleManager.Instance.GetProgress(MachineName);
			
			yield return new WaitForSeconds(0.1f);
			if (AssetBundleManager.Instance.PromotedDownloadFailure)
			{
				break;
			}
		}
		
		PlayButton_OnClick();
		
	}
	
	void PlayButton_OnClick ()
	{
		if (OnPlayClicked != null)
		{
			OnPlayClicked(this, new MachineClickedEvent() {MachineName = MachineName, LoadType = LoadType});
		}
	}
}

public class MachineClickedEvent : EventArgs
{
	public string MachineName;
	public string LoadType;
}
