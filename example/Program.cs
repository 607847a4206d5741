namespace Fenvolix.IDAnalytics.Example
{
	using System.IO;
	using System.Threading;
	using UnityEngine;

	/// <summary>
	/// The game's part: logs one play session, runs frames until the push is done, then unloads the scene.
	/// Arguments: the data folder and the collector URL.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			Application.persistentDataPath = Directory.CreateDirectory(args[0]).FullName;
			Analytics.hostURL = args[1];
			Analytics.verboseLogging = true;

			Analytics.Log(new StartEvent());
			Analytics.Log(new ScreenEvent("Main Menu"));
			Analytics.Log(new ActionEvent("Play", "Level 1", 1, "Main Menu"));
			Analytics.Log(new TimingEvent("Loading", "Level 1"));
			Analytics.Log(new TrackingEvent("Poster", false, "Posters", 12));
			Analytics.Log(new WebRecognitionEvent("Poster", 0.9f, 3));
			Analytics.Log(new ErrorEvent(ErrorEvent.Level.Error, "Texture missing", "at Level.Load()\nat Game.Start()\nat Main()"));
			Analytics.Log(new StopEvent(true));

			while (GameObject.Find("IDAnalytics"))
			{
				MonoBehaviour.RunFrame(0.1f);
				Thread.Sleep(100);
			}

			Object.Destroy(GameObject.Find("IDHeartbeat"));
			MonoBehaviour.RunFrame(0f);
		}
	}
}
