/// <summary>
/// Generic singleton base that keeps Android local notifications scheduled only while the app is
/// paused. They are cancelled at start and on resume. Scheduling first cancels existing ones, so
/// overrides should call the base before adding their own.
/// </summary>
public class LORNETIALocalNotificationManager<T> : LORNETIASingleton<T> where T : UnityEngine.MonoBehaviour {
	
	protected virtual void Start () {
		CancelLocalNotifications();
	}
	
	protected virtual void OnApplicationPause(bool paused) {
		if (paused) {
			ScheduleLocalNotifications();
		} else {
			CancelLocalNotifications();
		}
	}
	
	public virtual void ScheduleLocalNotifications() {
		CancelLocalNotifications();
	}
	
	public virtual void CancelLocalNotifications() {
		EtceteraAndroid.cancelAllNotifications();
	}
	
	public virtual void ScheduleLocalNotification(int secondsFromNow, string message, string buttonText = null) {
		EtceteraAndroid.scheduleNotification(secondsFromNow, message);
	}
}
