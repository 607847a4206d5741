/*
 * Records a tracked marker with its package and 2D or 3D type, and optionally a lifetime. The
 * archive stores the type as 1 or 0 and the lifetime as an integer. If a stored number fails to
 * parse, the archive constructor leaves that field at its default.
 */
namespace Fenvolix.IDAnalytics
{
	public class TrackingEvent : BaseEvent
	{
		private string m_name;
		private bool m_is3D;
		private string m_package;
		private int m_liveTime;

		public TrackingEvent(string name, bool is3D, string package, int liveTime = 0)
		{
			m_name = SanitizeString(name);
			m_package = SanitizeString(package);
			m_is3D = is3D;
			m_liveTime = liveTime;
		}

		internal TrackingEvent(string[] archive) : base(archive)
		{
			if (archive.Length > 4)
			{
				m_name = archive[1];

				int type;
				if (int.TryParse(archive[2], out type))
				{
					// Any number other than 1 reads back as 2D.
					m_is3D = 1 == type;
				}

				m_package = archive[3];

				int lifeTime;
				if (int.TryParse(archive[4], out lifeTime))
				{
					m_liveTime = lifeTime;
				}
			}
		}

		protected override string ToJSON(string contents = "")
		{
			// A positive lifetime adds a "LifeTime" timing entry. Example: 30 gives "time":30 with
			// the marker id as the name, while 0 or a negative value sends only the marker.
			if (m_liveTime > 0)
			{
				var t = string.Format("{{\"topic\":\"LifeTime\",\"time\":{0},\"name\":\"{1}\"}}", m_liveTime, m_name);
				var c = string.Format(",\"type\":\"trk\",\"markers\":[{{\"markerId\":\"{0}\",\"markerType\":\"{1}\",\"packageId\":\"{2}\"}}],\"timings\":[{3}]", m_name, m_is3D ? "3D" : "2D", m_package, t);
				return base.ToJSON(c);
			}			
			else
			{
				var c = string.Format(",\"type\":\"trk\",\"markers\":[{{\"markerId\":\"{0}\",\"markerType\":\"{1}\",\"packageId\":\"{2}\"}}]", m_name, m_is3D ? "3D" : "2D", m_package);
				return base.ToJSON(c);
			}
		}

		internal override string ToArchive()
		{
			return string.Format("TrackingEvent:{0}\t{1}\t{2}\t{3}\t{4}\n", m_timeStamp, m_name, m_is3D ? 1 : 0, m_package, m_liveTime);
		}
	}
}
