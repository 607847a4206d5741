/*
 * Records a log message with its level and stack trace. It is sent as a "Generic_Error" screen
 * event. The level name is looked up by enum index, so a value outside Debug, Warning or Error
 * throws when the event is constructed. Newlines survive sanitising, are stored as "<newl>" in
 * archive lines and are escaped as "\n" in the JSON.
 */
namespace Fenvolix.IDAnalytics
{
	public class ErrorEvent : BaseEvent
	{
		public enum Level
		{
			Debug,
			Warning,
			Error
		}

		private static readonly string[] m_levelNames = { "Debug", "Warning", "Error" };

		private string m_type;
		private string m_message;
		private string m_stackTrace;

		public ErrorEvent(Level level, string message, string stackTrace)
		{
			m_type = m_levelNames[(int)level];
			m_message = SanitizeString(message);
			m_stackTrace = SanitizeString(stackTrace);
		}

		internal ErrorEvent(string[] archive) : base(archive)
		{
			if (archive.Length > 3)
			{
				m_type = archive[1];
				// Restores the newlines that ToArchive encoded, so one event stays on one archive
				// line.
				m_message = archive[2].Replace("<newl>", "\n");
				m_stackTrace = archive[3].Replace("<newl>", "\n");
			}
		}

		protected override string ToJSON(string contents = "")
		{
			// The replacement covers the whole fragment and turns each real newline into the
			// two-character JSON escape.
			var c = string.Format(",\"type\":\"sv\",\"screenId\":\"Generic_Error\",\"errors\":[{{\"msg\":\"{0}\",\"type\":\"{1}\",\"trace\":\"{2}\"}}]", m_message, m_type, m_stackTrace).Replace("\n", "\\n");
			return base.ToJSON(c);
		}

		internal override string ToArchive()
		{
			return string.Format("ErrorEvent:{0}\t{1}\t{2}\t{3}\n", m_timeStamp, m_type, m_message.Replace("\n", "<newl>"), m_stackTrace.Replace("\n", "<newl>"));
		}

		protected override string SanitizeString(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			}
			else
			{
				// Unlike the base version it keeps newlines, which the archive and JSON steps
				// encode, and it logs no warning.
				return value.Replace(' ', '_').Replace('"', '`').Replace(':', '-').Replace("\t", "    ");
			}
		}
	}
}
