/*
 * Records a user action with a label, an integer value and a referrer. It is serialised as a JSON
 * fragment of type "ac", or as a tab-separated archive line that the archive constructor reads
 * back.
 */
namespace Fenvolix.IDAnalytics
{
	public class ActionEvent : BaseEvent
	{
		private string m_action;
		private string m_label;
		private string m_value;
		private string m_referrer;

		public ActionEvent(string action, string label, int value, string referrer)
		{
			m_action = SanitizeString(action);
			m_label = SanitizeString(label);
			// The value is stored as text but written without quotes in the JSON, so it stays a
			// JSON number.
			m_value = value.ToString();
			m_referrer = SanitizeString(referrer);
		}

		internal ActionEvent(string[] archive) : base(archive)
		{
			// The line needs all five fields: the timestamp plus four strings. With fewer, all
			// four strings stay null.
			if (archive.Length > 4)
			{
				m_action = archive[1];
				m_label = archive[2];
				m_value = archive[3];
				m_referrer = archive[4];
			}
		}

		protected override string ToJSON(string contents = "")
		{
			var c = string.Format(",\"type\":\"ac\",\"action\":\"{0}\",\"label\":\"{1}\",\"value\":{2},\"referrer\":\"{3}\"", m_action, m_label, m_value, m_referrer);
			return base.ToJSON(c);
		}

		internal override string ToArchive()
		{
			return string.Format("ActionEvent:{0}\t{1}\t{2}\t{3}\t{4}\n", m_timeStamp, m_action, m_label, m_value, m_referrer);
		}
	}
}
