/*
 * Marks an app start. Only the timestamp is archived. Analytics counts these against stop events
 * to decide when to force a push.
 */
namespace Fenvolix.IDAnalytics
{
	public class StartEvent : BaseEvent
	{
		public StartEvent() { }

		internal StartEvent(string[] archive) : base(archive) { }

		protected override string ToJSON(string contents = "")
		{
			return base.ToJSON(",\"type\":\"app-start\"");
		}

		internal override string ToArchive()
		{
			return string.Format("StartEvent:{0}\n", m_timeStamp);
		}
	}
}
