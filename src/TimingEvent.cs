/*
 * Records a named timing under a topic as a "Generic_Timing" screen event. The event's own
 * timestamp is reused as the timing's time value.
 */
namespace Fenvolix.IDAnalytics
{
	public class TimingEvent : BaseEvent
	{
		private string m_topic;
		private string m_name;

		public TimingEvent(string topic, string name)
		{
			m_topic = SanitizeString(topic);
			m_name = SanitizeString(name);
		}

		internal TimingEvent(string[] archive) : base(archive)
		{
			// Both strings need the timestamp plus two fields; with fewer they stay null.
			if (archive.Length > 2)
			{
				m_topic = archive[1];
				m_name = archive[2];
			}
		}

		protected override string ToJSON(string contents = "")
		{
			var c = string.Format(",\"type\":\"sv\",\"screenId\":\"Generic_Timing\",\"timings\":[{{\"topic\":\"{0}\",\"time\":{1},\"name\":\"{2}\"}}]", m_topic, m_timeStamp, m_name);
			return base.ToJSON(c);
		}

		internal override string ToArchive()
		{
			return string.Format("TimingEvent:{0}\t{1}\t{2}\n", m_timeStamp, m_topic, m_name);
		}
	}
}
