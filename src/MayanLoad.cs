/*
 * Shows a loading screen while a level loads additively. Update mirrors the load progress into the
 * bar, and once loading ends the continue button appears. Its first click turns off the game's
 * modal, destroys this loader and asks GameLogic for the bet reminder; every click hides Content.
 */
using System;
using UnityEngine;
using System.Collections;
using Engine;

public class MayanLoad : MonoBehaviour 
{	
	public Camera LoadingCamera;
	public GameObject Content;
	public int LevelToLoad;
	
	public tk2dUIProgressBar Progress;
	
	public tk2dUIItem ContinueButton;
	
	public Material BGOverride;
	
	public GameObject BG;
	
	private AsyncOperation Async;
	
	private bool registered = false;
	
	private IEnumerator Start()
	{		
		ContinueButton.gameObject.SetActive(false);
		
		Async = Application.LoadLevelAdditiveAsync(LevelToLoad);
		
		yield return Async;
		
		Debug.Log("Loaded");
		
		ContinueButton.gameObject.SetActive(true);
		
		ContinueButton.OnClick += new Action(ContinueButton_OnClick);
		
		Progress.gameObject.SetActive(false);
	}
	
	void ContinueButton_OnClick ()
	{
		Debug.Log("Destroying!");
		
		var logic = (GameLogic)FindObjectOfType(typeof(GameLogic));
		
		logic.UI.Modal = ModalMode.Off;
		
		if (!registered)
		{
			// Destroy takes effect after the current frame, so the lines below still run.
			Destroy(gameObject);
			
			registered = true;
			
			logic.LoadingBetReminder();
		}
		
		
		Content.SetActive(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Async != null && Async.progress < 1.0)
		{
			this.Progress.Value = Async.progress;
		}
	}
}
