/*
 * Marks an app stop. Only the timestamp is archived. Passing true sets Analytics.forcePush, so the
 * next Log call starts a push.
 */
namespace Fenvolix.IDAnalytics
{
	public class StopEvent : BaseEvent
	{
		public StopEvent(bool pushAnalytics = false) {
			if (pushAnalytics){
				Analytics.forcePush = true;
			}
		}
		internal StopEvent(string[] archive) : base(archive) { }

		protected override string ToJSON(string contents = "")
		{
			return base.ToJSON(",\"type\":\"app-stop\"");
		}

		internal override string ToArchive()
		{
			return string.Format("StopEvent:{0}\n", m_timeStamp);
		}
	}
}
