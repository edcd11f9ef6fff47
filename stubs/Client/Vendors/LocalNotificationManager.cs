// Stand-in for the game's local-notification wrapper (LocalNotificationManager) over Ultimate Mobile's UM_NotificationController: schedules the game's reminders there.
using System;
using UnityEngine;

public class LocalNotificationManager : MonoBehaviour
{
	int dailyBonusId;

	public void RegisterDailyBonus()
	{
		UM_NotificationController.Instance.CancelLocalNotification(dailyBonusId);
		dailyBonusId = UM_NotificationController.Instance.ScheduleLocalNotification("DailyBonus", DateTime.Now.AddDays(1));
	}

	public int RegisterFiveDaysNotification()
	{
		return UM_NotificationController.Instance.ScheduleLocalNotification("FiveDays", DateTime.Now.AddDays(5));
	}

	public void RegisterPack(int packId, DateTime expires)
	{
		UM_NotificationController.Instance.ScheduleLocalNotification("Pack" + packId, expires);
	}
}
