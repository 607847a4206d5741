/*
 * Base of every event: it holds a Unix timestamp string taken at construction or from archive
 * field 0. Subclasses pass extra JSON fields as a fragment that starts with a comma, and override
 * ToArchive with their own type-prefixed, tab-separated line.
 */
namespace Fenvolix.IDAnalytics
{
	public class BaseEvent
	{
		protected string m_timeStamp;

		public BaseEvent()
		{
			m_timeStamp = Analytics.GetUnixTimeStamp();
		}

		internal BaseEvent(string[] archive)
		{
			// An empty archive leaves the timestamp null.
			if (archive.Length > 0)
			{
				m_timeStamp = archive[0];
			}
		}

		internal string ToJSON()
		{
			return ToJSON(string.Empty);
		}

		protected virtual string ToJSON(string contents = "")
		{
			// Every call generates a new id. The time is written unquoted as a number.
			return string.Format("{{\"id\":\"{0}\",\"time\":{1}{2}}}", Analytics.GenerateUniqueID(), m_timeStamp, contents);
		}

		internal virtual string ToArchive()
		{
			return string.Format("BaseEvent:{0}\n", m_timeStamp);
		}

		protected virtual string SanitizeString(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			}
			else
			{
				// Example: "a b:c" becomes "a_b-c", and a warning is logged because the text
				// changed.
				var result = value.Replace(' ', '_').Replace('"', '`').Replace(':', '-').Replace("\t", "    ").Replace("\n", "    -    ");
				if (!string.Equals(result, value))
				{
					UnityEngine.Debug.LogWarningFormat("Analytics parameter has been modified to remove illegal characters.\nOriginal: {0}\nCorrected: {1}", value, result);
				}

				return result;
			}
		}
	}
}
