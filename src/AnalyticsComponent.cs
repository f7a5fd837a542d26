/*
 * Queues tracked events in memory and a coroutine posts them to pushUrl in batches. Each event is
 * a dictionary with an id, optional data "d", a Unix-seconds timestamp "t" and an increasing queue
 * id "qid". The queue is capped at maxQueue by dropping its oldest or newest entries. OnStart
 * registers the component as Analytics.implementation, starts the pusher and can turn error log
 * messages into events. Batch pushes and customApiCall share the submitId counter.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using pumpkin.analytics;
using pumpkin.core;
using pumpkin.core.serialization.json;

public class AnalyticsComponent : CoreComponentBehaviour, IAnalyticsImplementation
{
    // Singleton
    public static AnalyticsComponent instance;

    public float pushInterval = 30.0f;
    public float pushIntervalPressure = 5.0f;

    public int batchCount = 32;

    // When we queue more than pressureBatchCount, we switch to pressure mode.
    public int pressureBatchCount;
    public int maxQueue = 128;
    public bool queueTruncateFirst = true;
    public bool enablePush = true;

    public bool debug = false;
    public int queueSz = -1;

    public string pushUrl;

    public float pushRetryWaitTime = 30.0f;
    public int pushRetryCnt = 3;

    public int submitId;

    public bool enableUUIDChangeTrack = true;

    // uuid might change , we track last uuid
    protected string m_LastUUID;

    public List<string> stringTable = new List<string>();

    public string lastPushError;
    public int totalTruncateCnt;

    protected List<Dictionary<string, object>> m_TrackQueue = new List<Dictionary<string, object>>();

    // you may want check if this queue id existed on the server before submitting it again.
    public int lastQueueId;

    public bool enableErrorLog = true;

    public static string SECTION_NAME = "analytics";
    public static string UUID_CHANGE_TRACK = "udid_change";
    public static string LOG_ERROR_TRACK = "log_error";

    List<Dictionary<string, object>> m_BatchList = new List<Dictionary<string, object>>();

    static DateTime g_EpochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    void Awake()
    {
        if (String.IsNullOrEmpty(configSectionName)) {
            configSectionName = SECTION_NAME;
        }
    }

    protected override void OnStart()
    {
        instance = this;
        m_LastUUID = UUID.uuid;

        // A non-positive value falls back to half the batch size, e.g. batchCount 32 gives
        // pressureBatchCount 16.
        if (pressureBatchCount <= 0) {
            pressureBatchCount = batchCount / 2;
        }
       
        Analytics.implementation = this;

        StartCoroutine(_analyticsPusher());

        if (enableErrorLog) {
            // The callback goes through the static instance, so it reaches whichever component
            // last ran OnStart.
            Application.RegisterLogCallback((condition, stackTrace, type) => {
                instance.logError(condition, stackTrace, type);
            });
        }
    }

    public void track(string trackId, Dictionary<string, object> data)
    {
        if (debug) {
            Debug.Log("AnalyticsComponent:track " + trackId + 
                      ", queueSz: " + m_TrackQueue.Count);
        }
        // A UUID change is recorded only after a first non-empty UUID exists, and the udid_change
        // event is queued ahead of the event being tracked.
        if (enableUUIDChangeTrack && 
            !String.IsNullOrEmpty(m_LastUUID) &&
            UUID.uuid != m_LastUUID) {

            if (debug) Debug.Log("UUID change");
            var changeEvt = new Dictionary<string, object>();
            changeEvt["id"] = UUID_CHANGE_TRACK;
            changeEvt["d"] = CoreApplication.Hash("last", m_LastUUID,
                                                  "new", UUID.uuid);
            changeEvt["t"] = (int)(DateTime.UtcNow - g_EpochStart).TotalSeconds;
            changeEvt["qid"] = lastQueueId++;
            // The change event is added only while the queue holds fewer than maxQueue + 10
            // entries; the truncation loop below still trims the queue back to maxQueue.
            if (m_TrackQueue.Count < maxQueue + 10) { // sliding queue allow some more events
                m_TrackQueue.Add(changeEvt);
            }

            m_LastUUID = UUID.uuid;
        }

        var newEvt = new Dictionary<string, object>();

        // Known ids are sent as their string-table index, e.g. with stringTable ["open","close"],
        // tracking "close" sends id "1".
        if (stringTable.Contains(trackId)) {
            newEvt["id"] = stringTable.IndexOf(trackId).ToString();
        } else {
            newEvt["id"] = trackId;
        }

        if (data != null) {
            newEvt["d"] = data;
        }
        // Whole seconds since 1970-01-01 UTC, truncated by the int cast.
        newEvt["t"] = (int)(DateTime.UtcNow - g_EpochStart).TotalSeconds;
        newEvt["qid"] = lastQueueId++;

        m_TrackQueue.Add(newEvt);

        int truncateCnt = 0;
        // With maxQueue 128, a 129th entry causes one removal. When queueTruncateFirst is false,
        // the newest entry is dropped, which can be the event just added.
        while (m_TrackQueue.Count > maxQueue) {
            if (queueTruncateFirst) {
                m_TrackQueue.RemoveAt(0);
            } else {
                m_TrackQueue.RemoveAt(m_TrackQueue.Count - 1);
            }
            truncateCnt++;
        }

        // Accumulates until a push succeeds, and is sent as "ttc" so the server can see how many
        // events were lost.
        totalTruncateCnt += truncateCnt;
    }

    IEnumerator _analyticsPusher() 
    {
        while (true) {
            queueSz = m_TrackQueue.Count;
            if (debug) Debug.Log("AnalyticsComponent: Sleep " + pushInterval + ", cnt=" + m_TrackQueue.Count);
            // The wait length is chosen from the queue size before sleeping, so events added
            // during the wait don't shorten it.
            if (m_TrackQueue.Count > pressureBatchCount) {
                yield return new WaitForSeconds(pushIntervalPressure);
            } else {
                yield return new WaitForSeconds(pushInterval);
            }
            // While pushing is off, the loop keeps sleeping and events keep queuing, subject to
            // the maxQueue cap.
            if (!enablePush) {
                continue;
            }
            

            if (debug && m_TrackQueue.Count > 0) Debug.Log("AnalyticsComponent:Pushing queueSz: " + m_TrackQueue.Count);
            
            if (m_TrackQueue.Count == 0) continue;

            m_BatchList.Clear();
            // Takes events from the front in order, at most batchCount per push; the rest wait for
            // later cycles.
            while(m_TrackQueue.Count > 0) {
                m_BatchList.Add(m_TrackQueue[0]);
                m_TrackQueue.RemoveAt(0);
                if (m_BatchList.Count >= batchCount) break;
            }

            var form = new WWWForm();
            form.AddField("t", JSON.encode(m_BatchList));
            form.AddField("uid", UUID.uuid);
            form.AddField("sid", submitId++);
            
            if (totalTruncateCnt > 0) {
                form.AddField("ttc", totalTruncateCnt);
            }

            // Each failed attempt waits pushRetryWaitTime before the next. If pushRetryCnt is 0,
            // no request is made for the batch.
            for (int i = 0; i < pushRetryCnt; ++i) {
                lastPushError = null;
                var www = new WWW(pushUrl, form);
                yield return www;

                if (www.error != null) {
                    if (debug) Debug.LogWarning("AnalyticsComponent: " + www.error);
                    lastPushError = www.error;
                    yield return new WaitForSeconds(pushRetryWaitTime);
                } else {
                    // Only a successful post resets the truncation count.
                    totalTruncateCnt = 0;
                    lastPushError = null;
                    break;
                }
            }
        }
    }

    public void clearQueue()
    {
        m_TrackQueue.Clear();
    }

    public void setEnablePush(bool setting) 
    {
        enablePush = setting;
        // Also sets the behaviour's enabled flag to the same value.
        enabled = setting;
    }

    public void logError(string condition, string stackTrace, LogType type)
    {
        // Only LogType.Error messages are tracked; warnings, asserts and exceptions are ignored.
        if (type == LogType.Error) {
            track(LOG_ERROR_TRACK, CoreApplication.Hash("s", condition,
                                                        "t", stackTrace));
        }
    }

    public void customApiCall(string endPointUrl, object jsonData = null) 
    {
        StartCoroutine(CoCustomApiPost(endPointUrl, jsonData));
    }

    /// <summary>
    /// A single post with no retry. It takes the next submitId, so batch pushes can show gaps in
    /// "sid".
    /// </summary>
    IEnumerator CoCustomApiPost(string endPointUrl, object jsonData = null) 
    {
        var form = new WWWForm();
        if (jsonData != null) {
            form.AddField("data", JSON.encode(jsonData));
        }
        form.AddField("uid", UUID.uuid);
        form.AddField("sid", submitId++);

        var www = new WWW(endPointUrl, form);
        yield return www;

        // Failures are only logged; nothing is returned to the caller.
        if (www.error != null) {
            Debug.LogError("CoCustomApiPost " + endPointUrl + 
                           ", failed with error: " + www.error);
        }
    }
}
