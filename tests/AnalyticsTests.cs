using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using pumpkin.analytics;
using pumpkin.core;
using Xunit;

public class AnalyticsTests : Scene
{
	AnalyticsCollector collector = new AnalyticsCollector();

	public override void Dispose()
	{
		base.Dispose();
		collector.Dispose();
	}

	/// <summary>
	/// The settings go in before the first frame, so the component starts with them.
	/// </summary>
	AnalyticsComponent start(int maxQueue = 128, bool queueTruncateFirst = true)
	{
		var analytics = add<AnalyticsComponent>();
		analytics.pushUrl = collector.url + "track";
		analytics.maxQueue = maxQueue;
		analytics.queueTruncateFirst = queueTruncateFirst;
		Player.Frame(0);
		return analytics;
	}

	static JsonElement[] events(AnalyticsCollector.Post post)
	{
		return JsonDocument.Parse(post.fields["t"]).RootElement.EnumerateArray().ToArray();
	}

	static string ids(AnalyticsCollector.Post post)
	{
		return string.Join(",", events(post).Select(e => e.GetProperty("id").GetString()));
	}

	[Fact]
	public void trackedEventsReachTheServerAfterPushInterval()
	{
		var analytics = start();
		Analytics.implementation.track("level_start", CoreApplication.Hash("level", 3));
		// One second is less than pushInterval, so nothing has gone out yet.
		Player.Frame(1);
		Assert.Empty(collector.received);
		Player.Frame(analytics.pushInterval);

		var post = Assert.Single(collector.received);
		Assert.Equal("/track", post.path);
		Assert.Equal(UUID.uuid, post.fields["uid"]);
		// The first push has sid 0. ttc is absent because nothing was dropped.
		Assert.Equal("0", post.fields["sid"]);
		Assert.Null(post.fields["ttc"]);
		JsonElement evt = Assert.Single(events(post));
		Assert.Equal("level_start", evt.GetProperty("id").GetString());
		Assert.Equal(3, evt.GetProperty("d").GetProperty("level").GetInt32());
		Assert.Equal(0, evt.GetProperty("qid").GetInt32());
		// t is checked on a seconds scale, not milliseconds.
		Assert.InRange(evt.GetProperty("t").GetInt64(), 1700000000, 4000000000);
	}

	[Fact]
	public void customApiCallPostsDataAndLogsAFailure()
	{
		var analytics = start();
		// customApiCall posts at once: the collector has it without any frame running.
		analytics.customApiCall(collector.url + "api/score", CoreApplication.Hash("score", 12));
		var post = Assert.Single(collector.received);
		Assert.Equal("/api/score", post.path);
		Assert.Equal("{\"score\":12}", post.fields["data"]);
		Assert.Equal(UUID.uuid, post.fields["uid"]);
		Assert.Equal("0", post.fields["sid"]);

		// freePort gives a port with no listener, so this call fails. The failure is queued as a
		// LOG_ERROR_TRACK event and goes out with a later push.
		analytics.customApiCall("http://127.0.0.1:" + AnalyticsCollector.freePort() + "/api");
		Player.Frame(analytics.pushInterval);
		Player.Frame(analytics.pushInterval);
		JsonElement error = Assert.Single(events(collector.received[1]));
		Assert.Equal(AnalyticsComponent.LOG_ERROR_TRACK, error.GetProperty("id").GetString());
		Assert.StartsWith("CoCustomApiPost http://127.0.0.1:", error.GetProperty("d").GetProperty("s").GetString());
	}

	[Fact]
	public void errorLogsAreTrackedAndWarningsAreNot()
	{
		var analytics = start();
		// Only the error is tracked. Its message goes in s, and the stack trace in t names this
		// test method.
		Debug.LogWarning("careful");
		Debug.LogError("boom");
		Player.Frame(analytics.pushInterval + 1);

		JsonElement evt = Assert.Single(events(Assert.Single(collector.received)));
		Assert.Equal("log_error", evt.GetProperty("id").GetString());
		Assert.Equal("boom", evt.GetProperty("d").GetProperty("s").GetString());
		Assert.Contains("errorLogsAreTrackedAndWarningsAreNot", evt.GetProperty("d").GetProperty("t").GetString());
	}

	[Fact]
	public void stringTableIdsGoOutAsIndexAndAChangedUuidIsTracked()
	{
		var analytics = start();
		// "b" is at index 1 in the string table, so it goes out as 1. "c" is not in the table and
		// stays as text. The changed uuid adds a udid_change event ahead of both, holding last and
		// new.
		analytics.stringTable.AddRange(new[] { "a", "b" });
		string oldUuid = UUID.uuid;
		UUID.uuid = "changed-device";
		analytics.track("b", null);
		analytics.track("c", null);
		Player.Frame(analytics.pushInterval + 1);

		var post = Assert.Single(collector.received);
		Assert.Equal("udid_change,1,c", ids(post));
		JsonElement change = events(post)[0].GetProperty("d");
		Assert.Equal(oldUuid, change.GetProperty("last").GetString());
		Assert.Equal("changed-device", change.GetProperty("new").GetString());
		Assert.Equal(new[] { 0, 1, 2 }, events(post).Select(e => e.GetProperty("qid").GetInt32()));
	}

	[Theory]
	[InlineData(true, "e2,e3")]
	[InlineData(false, "e1,e2")]
	public void theQueueIsCutToMaxQueueAndTtcCountsTheDropped(bool queueTruncateFirst, string kept)
	{
		// With maxQueue 2, the third track drops one event: the oldest (e1) when truncating first,
		// otherwise the newest (e3). ttc reports the 1 dropped.
		var analytics = start(2, queueTruncateFirst);
		foreach (string id in new[] { "e1", "e2", "e3" })
			analytics.track(id, null);
		Player.Frame(analytics.pushInterval + 1);

		var post = Assert.Single(collector.received);
		Assert.Equal(kept, ids(post));
		Assert.Equal("1", post.fields["ttc"]);
	}

	[Fact]
	public void pushesHoldAtMostBatchCountAndComeFasterUnderPressure()
	{
		var analytics = add<AnalyticsComponent>();
		analytics.pushUrl = collector.url;
		analytics.batchCount = 2;
		analytics.pressureBatchCount = 2;
		Player.Frame(0);
		// Five events with batchCount 2 go out as 2, 2 and 1. Three left after the first push is
		// enough pressure for the second to come within pushIntervalPressure. The last single
		// event waits the full pushInterval. sid counts the pushes 0, 1, 2.
		for (int i = 0; i < 5; i++)
			analytics.track("e" + i, null);

		Player.Frame(analytics.pushInterval + 1);
		Player.Frame(0);
		Player.Frame(analytics.pushIntervalPressure + 0.5f);
		Assert.Equal(2, collector.received.Count);
		Player.Frame(0);
		Player.Frame(analytics.pushIntervalPressure + 0.5f);
		Assert.Equal(2, collector.received.Count);
		Player.Frame(analytics.pushInterval);
		Assert.Equal(new[] { "e0,e1", "e2,e3", "e4" }, collector.received.Select(ids));
		Assert.Equal(new[] { "0", "1", "2" }, collector.received.Select(p => p.fields["sid"]));
	}

	[Fact]
	public void aFailedPushIsRetriedAndTtcIsKeptUntilAPushSucceeds()
	{
		// maxQueue 1 drops one "lost" (ttc 1). Each 11-second frame passes the 10-second retry
		// wait. With debug on, each failed try logs one warning.
		var analytics = start(1);
		analytics.pushUrl = "http://127.0.0.1:" + AnalyticsCollector.freePort() + "/track";
		analytics.pushRetryWaitTime = 10;
		analytics.debug = true;
		int warnings = 0;
		Application.RegisterLogCallback((condition, stackTrace, type) => { if (type == LogType.Warning) warnings++; });
		analytics.track("lost", null);
		analytics.track("lost", null);

		for (int i = 0; i < 10; i++)
			Player.Frame(11);
		Assert.Equal(analytics.pushRetryCnt, warnings);
		Assert.NotNull(analytics.lastPushError);

		// Once the retries are spent, the old batch is not sent. The first successful push still
		// reports ttc 1, then it clears lastPushError and totalTruncateCnt.
		analytics.pushUrl = collector.url + "track";
		analytics.track("next", null);
		Player.Frame(analytics.pushInterval + 1);
		Player.Frame(0);
		var post = Assert.Single(collector.received);
		Assert.Equal("next", ids(post));
		Assert.Equal("1", post.fields["ttc"]);
		Assert.Null(analytics.lastPushError);
		Assert.Equal(0, analytics.totalTruncateCnt);
	}

	[Fact]
	public void disabledPushHoldsTheQueueAndClearQueueEmptiesIt()
	{
		var analytics = start();
		analytics.track("held", null);
		// While push is disabled, the queue is held and sent once push is enabled again.
		// clearQueue drops "dropped", so two more intervals add no post.
		analytics.setEnablePush(false);
		Player.Frame(analytics.pushInterval + 1);
		Assert.Empty(collector.received);

		analytics.setEnablePush(true);
		Player.Frame(analytics.pushInterval + 1);
		Assert.Equal("held", ids(Assert.Single(collector.received)));

		analytics.track("dropped", null);
		analytics.clearQueue();
		Player.Frame(analytics.pushInterval + 1);
		Player.Frame(analytics.pushInterval + 1);
		Assert.Single(collector.received);
	}
}
