/*
 * Records the result of a web image recognition: the best marker id, its score and the number of
 * results. It is sent as an "rcg" event that always reports a 2D marker. The archive stores the
 * score and count as text, and the archive constructor parses them back.
 */
namespace Fenvolix.IDAnalytics
{
	public class WebRecognitionEvent : BaseEvent
	{
		private string m_markerId;
		private float m_matchScore;
		private int m_totalResults;

		public WebRecognitionEvent(string markerId, float matchScore, int totalResults)
		{
			m_markerId = SanitizeString(markerId);
			m_matchScore = matchScore;
			m_totalResults = totalResults;
		}

		internal WebRecognitionEvent(string[] archive) : base(archive)
		{
			if (archive.Length > 3)
			{
				m_markerId = archive[1];

				float score;
				// If parsing fails, the score stays 0.
				if (float.TryParse(archive[2], out score))
				{
					m_matchScore = score;
				}

				int results;
				if (int.TryParse(archive[3], out results))
				{
					m_totalResults = results;
				}
			}
		}

		protected override string ToJSON(string contents = "")
		{
			// Format index {1} appears twice, so the marker id fills both bestMatch and markerId.
			// The score is sent as a quoted string, and the result count as a number.
			var c = string.Format(",\"type\":\"rcg\",\"rcgMethod\":\"image\",\"results\":{0},\"bestMatch\":\"{1}\",\"bestScore\":\"{2}\",\"local\":false,\"markerId\":\"{1}\",\"markerType\":\"2D\"", m_totalResults, m_markerId, m_matchScore);
			return base.ToJSON(c);
		}

		internal override string ToArchive()
		{
			return string.Format("WebRecognitionEvent:{0}\t{1}\t{2}\t{3}\n", m_timeStamp, m_markerId, m_matchScore, m_totalResults);
		}
	}
}
