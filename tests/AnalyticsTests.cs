/*
 * Drives Analytics end to end, as a game would, against a live Collector on a loopback port, and
 * advances the engine one RunFrame at a time. The constructor resets the private statics of
 * Analytics, any leftover scene objects, the settings and the data folder, so each test starts as
 * a new process would. Pushed then waits until the IDAnalytics object is gone and reads back the
 * one batch the collector received. Console output is captured so tests can assert on warnings and
 * verbose logs.
 */
namespace Fenvolix.IDAnalytics.Tests
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Text.Json;
	using System.Threading;
	using Fenvolix.IDAnalytics.Collector;
	using UnityEngine;
	using Xunit;

	/// <summary>
	/// Each feature, through Analytics as a game calls it. Analytics keeps its state in statics, so these run in
	/// order, each as a fresh run.
	/// </summary>
	public class AnalyticsTests
	{
		private const string m_url = "http://127.0.0.1:5081/1/events";
		private readonly StringWriter m_console = new StringWriter();

		public AnalyticsTests()
		{
			// The ?? finds the heartbeat first. DestroyImmediate drops each object from the live
			// list at once, so the loop ends and no later Find returns an object from an earlier
			// test.
			for (GameObject old; null != (old = GameObject.Find("IDHeartbeat") ?? GameObject.Find("IDAnalytics"));)
			{
				UnityEngine.Object.DestroyImmediate(old);
			}

			// Puts the statics back as a new process has them.
			foreach (var field in new[] { "m_isInitialized", "m_isDying", "m_startCount", "m_instance", "m_eventQueue" })
			{
				// These names must match private static fields of Analytics, or GetField returns
				// null and SetValue throws. Each field is set to null except the queue, which gets
				// a new empty one.
				var info = typeof(Analytics).GetField(field, BindingFlags.Static | BindingFlags.NonPublic);
				info.SetValue(null, "m_eventQueue" == field ? new Queue<BaseEvent>() : null);
			}

			Analytics.forcePush = Analytics.verboseLogging = false;
			Analytics.openAuthorizationID = Analytics.openAuthorizationToken = Analytics.customUserAgent = string.Empty;
			Analytics.hostURL = m_url;
			// A new temp folder per test keeps one test's archive file from being recovered and
			// pushed by the next test.
			Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
			Application.isMobilePlatform = false;
			// Debug writes to Console, so this redirect captures its output.
			Console.SetOut(m_console);
		}

		private string LogFile
		{
			get { return File.ReadAllText(Path.Combine(Application.persistentDataPath, "Fenvolix.IDAnalytics.log")); }
		}

		/// <summary>
		/// Runs frames of no game time until the condition holds, within a bound.
		/// </summary>
		private static void RunUntil(Func<bool> done)
		{
			// Frames add no game time, so a coroutine waiting on a positive WaitForSeconds stays
			// asleep here. Tests that need such a wait to end call RunFrame with seconds. 500
			// rounds of 10 ms give the HTTP task about five seconds.
			for (int i = 0; i < 500 && !done(); i++)
			{
				MonoBehaviour.RunFrame(0f);
				Thread.Sleep(10);
			}

			Assert.True(done());
		}

		private static JsonElement Pushed(Collector collector)
		{
			// The IDAnalytics object is taken as the sign that a push is still in flight.
			RunUntil(() => !GameObject.Find("IDAnalytics"));
			Assert.Single(collector.received);
			return JsonDocument.Parse(collector.received.Single().body).RootElement;
		}

		[Fact]
		public void LogAppendsOneSanitizedArchiveLinePerEvent()
		{
			Analytics.Log(new BaseEvent());
			Analytics.Log(new StartEvent());
			Analytics.Log(new StopEvent());
			Analytics.Log(new ActionEvent("a", "b", 1, "c"));
			Analytics.Log(new ErrorEvent(ErrorEvent.Level.Warning, "m", "t"));
			Analytics.Log(new ScreenEvent("a b\"c:d\te\nf"));
			Analytics.Log(new TimingEvent("t", "n"));
			Analytics.Log(new TrackingEvent("m", true, "p"));
			Analytics.Log(new WebRecognitionEvent("m", 1f, 2));

			// Each line starts with the event type name before the first colon.
			var kinds = LogFile.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Split(':')[0]);
			Assert.Equal(new[] { "BaseEvent", "StartEvent", "StopEvent", "ActionEvent", "ErrorEvent", "ScreenEvent", "TimingEvent", "TrackingEvent", "WebRecognitionEvent" }, kinds);
			// The assertion pins the sanitizing: a space becomes an underscore, a quote a
			// backtick, a colon a dash, a tab four spaces, and a newline four spaces, a dash and
			// four spaces. The leading tab is the field separator.
			Assert.Contains("\ta_b`c-d    e    -    f\n", LogFile);
			// Verbose logging is off here, yet the corrected value is still reported.
			Assert.Contains("Corrected: a_b`c-d", m_console.ToString());
		}

		[Fact]
		public void HundredthEventPushesOneBatchAndEmptiesTheLog()
		{
			Analytics.openAuthorizationID = "client";
			Analytics.openAuthorizationToken = "token";
			Analytics.customUserAgent = "Game";
			using (var collector = new Collector(m_url))
			{
				// After 99 events no push object exists yet. The 100th event starts the push, and
				// events[99] is that ActionEvent, so order is kept.
				for (int i = 0; i < 99; i++)
				{
					Analytics.Log(new ScreenEvent("Menu"));
				}

				Assert.False(GameObject.Find("IDAnalytics"));
				Analytics.Log(new ActionEvent("Play", "Level", 1, "Menu"));
				var batch = Pushed(collector);
				var headers = collector.received.Single().headers;
				Assert.Equal("application/json", headers["Content-Type"]);
				Assert.Equal("Bearer token", headers["Authorization"]);
				Assert.Equal("client", batch.GetProperty("oauthClientId").GetString());
				Assert.Equal("Game", batch.GetProperty("device").GetProperty("ua").GetProperty("family").GetString());
				var events = batch.GetProperty("events");
				Assert.Equal(100, events.GetArrayLength());
				Assert.Equal("Menu", events[99].GetProperty("referrer").GetString());
				// After a successful push the archive file stays in place but is empty.
				Assert.Equal(string.Empty, LogFile.Trim());
			}
		}

		[Fact]
		public void MobileBatchCarriesTheDeviceLocation()
		{
			// de-DE writes decimals with a comma. Coordinates must therefore be formatted
			// independent of culture, or the collector rejects the body, or 13.5 and 52.25 would
			// not come back.
			Application.isMobilePlatform = true;
			Input.location.isEnabledByUser = true;
			Input.location.lastData = new LocationInfo { longitude = 13.5f, latitude = 52.25f };
			var culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				using (var collector = new Collector(m_url))
				{
					Analytics.Log(new StopEvent(true));
					// One frame with one second of game time. The location service reports Running
					// only on a frame after Start.
					MonoBehaviour.RunFrame(1f);
					var loc = Pushed(collector).GetProperty("loc");
					Assert.Equal(13.5, loc.GetProperty("lon").GetDouble());
					Assert.Equal(52.25, loc.GetProperty("lat").GetDouble());
				}
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
		}

		[Fact]
		public void FailedPushRetriesAfterTenSecondsWithEventsLoggedSince()
		{
			Analytics.verboseLogging = true;
			Analytics.Log(new StopEvent(true));
			// No collector is listening yet, so the first push fails, and verbose logging puts the
			// failure on the console.
			RunUntil(() => m_console.ToString().Contains("Send Failed"));
			using (var collector = new Collector(m_url))
			{
				Analytics.Log(new ScreenEvent("Later"));
				// Ten seconds of game time lets the retry wait elapse. The batch then holds the
				// StopEvent and the ScreenEvent logged after the failure.
				MonoBehaviour.RunFrame(10f);
				Assert.Equal(2, Pushed(collector).GetProperty("events").GetArrayLength());
			}
		}

		[Fact]
		public void FirstLogRecoversWellFormedLinesAndPushes()
		{
			// The file holds two valid lines, one line without the Type:fields shape, and an error
			// whose trace contains <newl>. The test expects the bad line to be dropped, the rest
			// to come in order before the new event, and <newl> to turn back into a newline.
			File.WriteAllText(Path.Combine(Application.persistentDataPath, "Fenvolix.IDAnalytics.log"), "StartEvent:1\nScreenEvent:2\tMenu\nnot an event\nErrorEvent:3\tError\tm\ta<newl>b\n");
			using (var collector = new Collector(m_url))
			{
				Analytics.Log(new ScreenEvent("Now"));
				var events = Pushed(collector).GetProperty("events");
				Assert.Equal(4, events.GetArrayLength());
				Assert.Equal("Menu", events[1].GetProperty("screenId").GetString());
				Assert.Equal("a\nb", events[2].GetProperty("errors")[0].GetProperty("trace").GetString());
			}
		}

		[Fact]
		public void DestroyingTheHeartbeatStopsAndBlocksPushes()
		{
			Application.isMobilePlatform = true;
			Input.location.isEnabledByUser = true;
			using (var collector = new Collector(m_url))
			{
				Analytics.Log(new StopEvent(true));
				// Destroy takes effect at the end of the next RunFrame. After that a StopEvent
				// must not recreate IDAnalytics, and two seconds plus a sleep leave time for any
				// request to arrive.
				UnityEngine.Object.Destroy(GameObject.Find("IDHeartbeat"));
				MonoBehaviour.RunFrame(0f);
				Assert.False(GameObject.Find("IDAnalytics"));
				Analytics.Log(new StopEvent(true));
				Assert.False(GameObject.Find("IDAnalytics"));
				MonoBehaviour.RunFrame(2f);
				Thread.Sleep(200);
				Assert.Empty(collector.received);
			}
		}

		[Fact]
		public void VerboseLoggingWritesTheSessionJson()
		{
			Analytics.verboseLogging = true;
			using (var collector = new Collector(m_url))
			{
				Analytics.Log(new StartEvent());
				Analytics.Log(new ErrorEvent(ErrorEvent.Level.Error, "Failed", "at A()\nat B()"));
				Analytics.Log(new StopEvent(true));
				// This is logged after the StopEvent started the push, so it is left out of the
				// three-event batch but kept in the archive file.
				Analytics.Log(new ScreenEvent("During"));
				var events = Pushed(collector).GetProperty("events");
				Assert.Equal(3, events.GetArrayLength());
				// Spaces in the trace become underscores, while newlines reach the JSON intact.
				Assert.Equal("at_A()\nat_B()", events[1].GetProperty("errors")[0].GetProperty("trace").GetString());
				Assert.Contains(collector.received.Single().body, m_console.ToString());
				Assert.Contains("ScreenEvent:", LogFile);
			}
		}
	}
}
