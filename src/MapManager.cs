/*
 * Shows at most one action button per map button. Clicking a map button hides all action buttons
 * and, if its own was hidden, pops it in with a scale tween; clicking it again leaves all hidden.
 * Start begins with the first action button shown.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class MapManager : MonoBehaviour
{
	public MapButton[] ActionButtons;
	public MapButton[] MapButtons;
	public SlotMachineView[] SlotMachines;
	// Use this for initialization
	void Start ()
	{
		for (int i = 0; i < ActionButtons.Length; i++)
		{
			var actionButton = ActionButtons[i];
			
			int buttonIndex = i;
			
			actionButton.Clicked += delegate(object s, EventArgs e) {
				
				if (SlotMachines.Length > buttonIndex) 
				{
					
				}
				
			};
		}
		
		HideAllButtons();
		ShowButton(0);
		
		for (int i = 0; i < MapButtons.Length; i++)
		{
			var mapButton = MapButtons[i];
			
			// Copying the index gives each handler its own value rather than the shared loop
			// variable.
			int buttonIndex = i;
			
			mapButton.Clicked += delegate(object s, EventArgs e) {
				
				// MapButtons[i] drives ActionButtons[i], so ActionButtons needs at least as many
				// entries.
				var active = ActionButtons[buttonIndex].gameObject.activeSelf;
				
				HideAllButtons();
				
				if (!active)
				{
					ShowButton(buttonIndex);
				} 
				else 
				{
					ActionButtons[buttonIndex].gameObject.SetActive(!active);
				}
				
				
			};
		}
	}
	
	void HideAllButtons() 
	{
		for (int i = 0; i < ActionButtons.Length; i++)
		{
			var actionButton = ActionButtons[i];
			
			actionButton.gameObject.SetActive(false);
		}
	}
	
	void ShowButton(int index)
	{
		ActionButtons[index].gameObject.SetActive(true);
		
		ActionButtons[index].transform.localScale = new Vector3(.3f, .3f, .3f);
		
		// Grows from 0.3 to full scale over 0.5 s; EaseOutBack overshoots slightly before
		// settling.
		HOTween.To(ActionButtons[index].transform, 0.5f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1), false).Ease(EaseType.EaseOutBack));
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
