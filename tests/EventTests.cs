/*
 * Checks the event classes on their own. An event written as an archive line and read back through
 * its array constructor must give the same JSON. Short or unparseable lines fall back to empty or
 * default fields, and tracking timings appear only for a live time above zero.
 */
namespace Fenvolix.IDAnalytics.Tests
{
	using System;
	using System.Text.Json;
	using System.Text.RegularExpressions;
	using Xunit;

	/// <summary>
	/// The rules the features rest on: the archive line format and each event's JSON.
	/// </summary>
	public class EventTests
	{
		private static string Json(BaseEvent ev)
		{
			var json = ev.ToJSON();
			JsonDocument.Parse(json).Dispose();
			// Each instance gets its own id, so the id is cut out before two JSON strings are
			// compared.
			return Regex.Replace(json, "\"id\":\"[^\"]*\"", string.Empty);
		}

		private static void AssertRoundTrip(BaseEvent ev, Func<string[], BaseEvent> read)
		{
			// An archive line is Type:fields, with tab-separated fields and a trailing newline.
			// Splitting on the colon works because sanitizing turns colons inside values into
			// dashes.
			Assert.Equal(Json(ev), Json(read(ev.ToArchive().TrimEnd('\n').Split(':')[1].Split('\t'))));
		}

		[Fact]
		public void ArchiveLineReadBackGivesTheSameJson()
		{
			AssertRoundTrip(new BaseEvent(), a => new BaseEvent(a));
			AssertRoundTrip(new StartEvent(), a => new StartEvent(a));
			AssertRoundTrip(new StopEvent(), a => new StopEvent(a));
			AssertRoundTrip(new ActionEvent("Play", "Level", 3, "Menu"), a => new ActionEvent(a));
			AssertRoundTrip(new ErrorEvent(ErrorEvent.Level.Debug, "Bad\nthing", "at A()\nat B()"), a => new ErrorEvent(a));
			AssertRoundTrip(new ScreenEvent("Menu"), a => new ScreenEvent(a));
			AssertRoundTrip(new TimingEvent("Load", "Level"), a => new TimingEvent(a));
			AssertRoundTrip(new TrackingEvent("Poster", true, "Pack", 7), a => new TrackingEvent(a));
			AssertRoundTrip(new WebRecognitionEvent("Poster", 0.5f, 4), a => new WebRecognitionEvent(a));
		}

		[Fact]
		public void ShortArchiveLinesLeaveFieldsEmpty()
		{
			// Only the time is given, so every later field comes out as an empty string.
			Assert.Contains("\"screenId\":\"\"", new ScreenEvent(new[] { "5" }).ToJSON());
			Assert.Contains("\"topic\":\"\",\"time\":5,\"name\":\"\"", new TimingEvent(new[] { "5", "Load" }).ToJSON());
			Assert.Contains("\"action\":\"\",\"label\":\"\",\"value\":,\"referrer\":\"\"", new ActionEvent(new[] { "5", "a", "b", "1" }).ToJSON());
		}

		[Fact]
		public void TrackingTimingsOnlyWithALiveTimeAboveZero()
		{
			Assert.Contains("\"timings\":[{\"topic\":\"LifeTime\",\"time\":7,", Json(new TrackingEvent("Poster", true, "Pack", 7)));
			Assert.DoesNotContain("timings", Json(new TrackingEvent("Poster", true, "Pack", 0)));
		}

		[Fact]
		public void BadNumbersKeepTheirDefaults()
		{
			// The unparseable x and y keep their defaults: marker type 2D, zero results and a
			// score of "0".
			Assert.Contains("\"markerType\":\"2D\"", Json(new TrackingEvent(new[] { "5", "Poster", "x", "Pack", "y" })));
			Assert.Contains("\"results\":0,\"bestMatch\":\"Poster\",\"bestScore\":\"0\"", Json(new WebRecognitionEvent(new[] { "5", "Poster", "x", "y" })));
		}
	}
}
