// Stand-in for Unity's Input.location: not a device, only what the library calls; the host sets what a
// device would give.
namespace UnityEngine
{
	public enum LocationServiceStatus
	{
		Stopped,
		Initializing,
		Running
	}

	public struct LocationInfo
	{
		public float longitude;
		public float latitude;
		public float horizontalAccuracy;
		public float altitude;
		public float verticalAccuracy;
	}

	public static class Input
	{
		public static readonly LocationService location = new LocationService();
	}

	/// <summary>
	/// Start goes Initializing, then Running from the next frame on.
	/// </summary>
	public sealed class LocationService
	{
		private int m_startFrame = -1;

		public bool isEnabledByUser;
		public LocationInfo lastData;

		public LocationServiceStatus status
		{
			get
			{
				if (m_startFrame < 0)
				{
					return LocationServiceStatus.Stopped;
				}

				return MonoBehaviour.frameCount > m_startFrame ? LocationServiceStatus.Running : LocationServiceStatus.Initializing;
			}
		}

		public void Start()
		{
			m_startFrame = MonoBehaviour.frameCount;
		}

		public void Stop()
		{
			m_startFrame = -1;
		}
	}
}
