using UnityEngine;

/// <summary>
/// The Lobby1 scene: shows the background that the lobby loader chose, with the lobby cards beside.
/// </summary>
public class LobbyLogic : MonoBehaviour
{
	public static GameObject LobbyBG;

	public static tk2dSpriteCollectionData LobbyCardData;

	private void Start()
	{
		if (LobbyBG != null)
		{
			GameObject background = (GameObject)Instantiate(LobbyBG);
			background.transform.parent = this.transform;
			Debug.Log("Lobby background shown: " + LobbyBG.name);
		}
	}
}
