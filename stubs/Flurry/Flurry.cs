// Stand-in for the Flurry analytics SDK: it sends nothing anywhere, prints each call as one log line and keeps the session keys and the events in order.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Analytics
{
	public enum LogLevel
	{
		All
	}

	public enum AppType
	{
		Free,
		Full
	}

	public class Flurry : MonoBehaviour
	{
		public string iosApiKey, androidApiKey;
		public readonly List<string> events = new List<string>();

		public void SetLogLevel(LogLevel level) { Debug.Log("Flurry SetLogLevel " + level); }

		public void StartSession(string iosApiKey, string androidApiKey)
		{
			this.iosApiKey = iosApiKey;
			this.androidApiKey = androidApiKey;
			Debug.Log("Flurry StartSession " + iosApiKey + " " + androidApiKey);
		}

		public void LogEvent(string eventName, Dictionary<string, string> parameters)
		{
			Record("LogEvent " + eventName + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");
		}

		public void BeginLogEvent(string eventName) { Record("BeginLogEvent " + eventName); }
		public void EndLogEvent(string eventName) { Record("EndLogEvent " + eventName); }

		void Record(string line)
		{
			events.Add(line);
			Debug.Log("Flurry " + line);
		}
	}

	public static class FlurryAndroid
	{
		public static void SetLogEnabled(bool enabled) { Debug.Log("FlurryAndroid SetLogEnabled " + enabled); }
	}
}
