using UnityEngine;

/// <summary>
/// Platform notices (achievement toasts, new records). There is no platform here: they are logged.
/// </summary>
public class Metro : MonoBehaviour
{
	public enum NotificationType {
		ACHIEVEMENT,
	}

	public void Notify(string title, string text, NotificationType type)
	{
		Debug.Log("Notice (" + type + "): " + title + " - " + text);
	}

	public void StatNotify(int value, string statID)
	{
		Debug.Log("Stat " + statID + ": " + value);
	}
}
