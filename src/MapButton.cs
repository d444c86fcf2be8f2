using UnityEngine;
using System;
using Holoville.HOTween;

public class MapButton : MonoBehaviour
{
	public event EventHandler Clicked;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	/// <summary>
	/// Raises Clicked only when something is subscribed.
	/// </summary>
	public void RaiseClicked()
	{
		if (Clicked != null)
		{
			Clicked(this, EventArgs.Empty);
		}
	}
}
