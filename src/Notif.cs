/*
 * Wraps one local notification sent through ELANManager. Fire cancels any earlier copy, using the
 * ID from the last send or otherwise ForcedID, then schedules a new one for the seconds left until
 * TargetTime. Cancel looks up the ID the same way and resets NotifID.
 */
using System;

public class Notif
{
	public DateTime CreationTime
	{
		get;
		set;
	}

	public DateTime TargetTime
	{
		get;
		set;
	}

	public string Title
	{
		get;
		set;
	}

	public string Subtitle
	{
		get;
		set;
	}

	public string TitleAndSub
	{
		get;
		set;
	}

	public int ForcedID
	{
		get;
		set;
	}

	private int NotifID
	{
		get;
		set;
	}

	public Notif()
	{
		// -1 marks that nothing has been sent yet.
		this.NotifID = -1;
	}

	public void Fire()
	{
		// If TargetTime is now or past, nothing is sent and nothing is cancelled.
		if (this.TargetTime > DateTime.UtcNow)
		{
			// Seconds are rounded to the nearest whole number, so 90.6 s becomes 91.
			int delaySeconds = Convert.ToInt32((this.TargetTime - DateTime.UtcNow).TotalSeconds);
			if (this.NotifID != -1)
			{
				ELANManager.CancelLocalNotification(this.NotifID);
			}
			else
			{
				ELANManager.CancelLocalNotification(this.ForcedID);
			}
			this.NotifID = ELANManager.SendNotification(this.Title, this.Subtitle, delaySeconds, this.ForcedID);
		}
	}

	public void Cancel()
	{
		if (this.NotifID != -1)
		{
			ELANManager.CancelLocalNotification(this.NotifID);
			this.NotifID = -1;
		}
		else
		{
			ELANManager.CancelLocalNotification(this.ForcedID);
		}
	}

	public static void ClearAllNotifs()
	{
		ELANManager.CancelAllFiredNotifs();
	}
}
