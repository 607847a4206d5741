/*
 * Records a screen view by name, which is sent as the screenId of an "sv" event. The archive line
 * holds the timestamp and the name.
 */
namespace Fenvolix.IDAnalytics
{
	public class ScreenEvent : BaseEvent
	{
		private string m_name;

		public ScreenEvent(string name)
		{
			m_name = SanitizeString(name);
		}

		internal ScreenEvent(string[] archive) : base(archive)
		{
			// A line with only the timestamp leaves the name null.
			if (archive.Length > 1)
			{
				m_name = archive[1];
			}
		}

		protected override string ToJSON(string contents = "")
		{
			var c = string.Format(",\"type\":\"sv\",\"screenId\":\"{0}\"", m_name);
			return base.ToJSON(c);
		}

		internal override string ToArchive()
		{
			return string.Format("ScreenEvent:{0}\t{1}\n", m_timeStamp, m_name);
		}
	}
}
