// Stand-in for the TalkingData analytics plug-in (TalkingDataPlugin): sends nothing, only records the calls
// in TalkingDataPlugin.Calls (key: method name, value: its arguments).
using System.Collections.Generic;

public static class TalkingDataPlugin
{
	public static readonly List<KeyValuePair<string, object[]>> Calls = new List<KeyValuePair<string, object[]>>();
	/// <summary>True between SessionStarted and SessionStoped.</summary>
	public static bool sessionRunning;

	static void Record(string method, params object[] args)
	{
		Calls.Add(new KeyValuePair<string, object[]>(method, args));
	}

	public static void SessionStarted(string appKey, string channelId)
	{
		sessionRunning = true;
		Record("SessionStarted", appKey, channelId);
	}

	public static void SessionStoped()
	{
		sessionRunning = false;
		Record("SessionStoped");
	}

	public static void TrackEvent(string eventId)
	{
		Record("TrackEvent", eventId);
	}

	public static void TrackEventWithParameters(string eventId, string eventLabel, Dictionary<string, object> parameters)
	{
		Record("TrackEventWithParameters", eventId, eventLabel, parameters);
	}

	public static void TrackPageBegin(string pageName)
	{
		Record("TrackPageBegin", pageName);
	}

	public static void TrackPageEnd(string pageName)
	{
		Record("TrackPageEnd", pageName);
	}
}
