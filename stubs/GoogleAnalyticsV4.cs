// Stand-in for the Google Analytics plugin: the tracker logs each event instead of sending it.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public static GoogleAnalyticsV4 instance;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		instance = this;
	}

	public void LogEvent(EventHitBuilder builder)
	{
		Debug.Log("Analytics event: " + builder.category + ", " + builder.action + ", " + builder.value);
	}
}

public class EventHitBuilder
{
	internal string category;
	internal string action;
	internal long value;

	public EventHitBuilder SetEventCategory(string eventCategory)
	{
		category = eventCategory;
		return this;
	}

	public EventHitBuilder SetEventAction(string eventAction)
	{
		action = eventAction;
		return this;
	}

	public EventHitBuilder SetEventValue(long eventValue)
	{
		value = eventValue;
		return this;
	}
}
