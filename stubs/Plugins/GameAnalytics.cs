// Stand-in for the GameAnalytics v1 SDK: GA.API.Design.NewEvent records the event in the log
// ("GA event: NAME") instead of sending it.
using UnityEngine;

public class GA
{
	public static GA_API API = new GA_API();

	public class GA_API
	{
		public GA_Design Design = new GA_Design();
	}
}

public class GA_Design
{
	public void NewEvent(string eventName) { Debug.Log("GA event: " + eventName); }
}
