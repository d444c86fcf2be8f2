/*
 * Hides a notification marker while its stored date is in the future. Trigger pushes that date 5
 * to 8 days ahead and hides the marker.
 */
using UnityEngine;
using System;

public class NotifJewel : MonoBehaviour
{
	public string DateTimeKey;
	
	// Use this for initialization
	void Start ()
	{
		if (UserManager.Instance.User.Dates.ContainsKey(DateTimeKey) && UserManager.Instance.User.Dates[DateTimeKey] > DateTime.UtcNow)
		{
			gameObject.SetActive(false);
		}
	}
	
	public void Trigger() 
	{
		UserManager.Instance.User.Dates[DateTimeKey] = DateTime.UtcNow.AddDays(UnityEngine.Random.Range(5f, 8f));
		
		gameObject.SetActive(false);
	}
}
