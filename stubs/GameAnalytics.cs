// Stand-in for GameAnalytics, an analytics service (not its code): a design event is a log line.
namespace GameAnalyticsSDK {
	public static class GameAnalytics {
		public static void NewDesignEvent (string eventName, float eventValue) {
			UnityEngine.Debug.Log("Design event: " + eventName + " " + eventValue);
		}
	}
}
