// Stand-in for Unity Analytics: each custom event is printed with its parameters.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string customEventName)
		{
			System.Console.WriteLine("[Analytics] " + customEventName);
		}

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			List<string> parameters = new List<string>();
			if (eventData != null)
			{
				foreach (KeyValuePair<string, object> pair in eventData)
				{
					parameters.Add(pair.Key + "=" + pair.Value);
				}
			}
			System.Console.WriteLine("[Analytics] " + customEventName + " {" + string.Join(", ", parameters) + "}");
		}
	}
}
