/*
 * Calls Analytics.Shutdown when its GameObject is destroyed.
 */
namespace Fenvolix.IDAnalytics
{
	using UnityEngine;

	public class Heartbeat : MonoBehaviour
	{
		public void OnDestroy()
		{
			Analytics.Shutdown();
		}
	}
}
