/*
 * Tests the start scene and the Http request queue against the local test server run by Harness.
 * The first test runs a first launch: the advert waits for a tap, then the config is fetched, the
 * hosts are set and the main page opens. A restart that keeps the persisted data then checks that
 * the advert is skipped. The second test serves a different config version and checks that
 * start-up stops at the update offer. The remaining tests post through Http.Post and wait on
 * Http.queueSize() reaching zero, checking answer order, error callbacks and StopAllLoad. Tests
 * that change the shared server config or the Http host restore them in finally blocks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstLaunchStaysOnTheAdvertUntilTappedThenFetchesConfigSetsHostsAndOpensMainPageAndLaterLaunchesSkipIt()
    {
        Harness.Restart();
        StartScene.Advert(Harness.Server.ConfigUrl, "Test/Main");
        Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal);
        Harness.Frames(1f);
        // after a second of frames there is still no YXFrame, so start-up is held by the advert
        // until it is tapped.
        Assert.Null(YXFrame.Instanse());
        Assert.True(UICamera.Tap(Object.FindObjectOfType<LodingAdt>().gameObject));
        // SceneAnew(null) hands back the frame built once the advert has gone.
        var frame = Harness.SceneAnew(null);
        // the host and picture-path asserts below depend on the config having been fetched first.
        Harness.Until(() => DownloadText.IpIsOK, "config fetched");
        Assert.Null(Object.FindObjectOfType<LodingAdt>());
        Assert.Equal("127.0.0.1/selbevex", Http.Instance().host);
        Assert.Equal("http://127.0.0.1:" + Harness.Server.HttpPort + "/", DownLoadPic.path);
        Assert.Equal("Test/Main", frame.GetCurrmentPagePath());
        Harness.Until(() => frame.GetCurrentYXPageRoot().GetComponentInChildren<ProbePage>()?.openCount == 1, "main page open");
        // the UpdateVersion panel stays hidden because the served version matches, which is the
        // case the second test changes.
        Assert.False(GameObject.Find("UI Root").transform.Find("UpdateVersion").gameObject.activeSelf);

        // restarting with Application.persistentDataPath makes this a later launch, so the frame
        // is already on Test/Main with no tap and no wait.
        Harness.Restart(Application.persistentDataPath);
        StartScene.Advert(Harness.Server.ConfigUrl, "Test/Main");
        Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal);
        Assert.Equal("Test/Main", Harness.SceneAnew(null).GetCurrmentPagePath());
        Assert.Null(Object.FindObjectOfType<LodingAdt>());
    }

    [Fact]
    public void OtherVersionOffersTheUpdateAndStops()
    {
        // the config is the server's shared store and is edited in place, so the finally block
        // must put the version back or later tests would be offered an update too.
        var config = Harness.Server.Store.Config;
        string version = (string)config["v"];
        config["v"] = "9.9.9";
        try
        {
            Harness.Restart();
            var scene = StartScene.Build(Harness.Server.ConfigUrl, "Test/Main");
            Harness.Until(() => scene.updateVersion.gameObject.activeSelf, "update offered");
            Assert.Equal("有新版本9.9.9版，请下载更新！", scene.updateVersion.textLabel.text);
            // a further second passes with IpIsOK still false, so nothing runs past the update
            // offer.
            Harness.Frames(1f);
            Assert.False(DownloadText.IpIsOK);
        }
        finally
        {
            config["v"] = version;
        }
    }

    [Fact]
    public void QueuedRequestsRunOnceEachInOrderWhateverTheirOutcome()
    {
        Harness.Start("Test/Main", () => Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal));
        Harness.Frames(1f);
        // the served log is shared with earlier launches, so only the lines after this count
        // belong to this test.
        int servedBefore = Harness.Served().Count;
        var outcomes = new List<string>();
        Http.Post<PersionAccountHttpPostModel>("", "personAccount/login.do",
            new Dictionary<string, object> { { "accountNo", "13800000001" }, { "password", "wrong-one" } },
            r => outcomes.Add("login ok"), null, msg => outcomes.Add("login: " + msg));
        Http.Post<ResultModel>("", "sendSMSVerification.do",
            new Dictionary<string, object> { { "mobile", "13900000002" }, { "type", "0" } },
            r => outcomes.Add("sms " + r.result), null, msg => outcomes.Add("sms: " + msg));
        // waiting for an empty queue as well as both callbacks, plus one more frame, gives any
        // repeated request time to show up in the log.
        Harness.Until(() => outcomes.Count == 2 && Http.queueSize() == 0, "both answered");
        Harness.Frames(1f);

        // the login's error callback receives the server's msg and the SMS success callback sees
        // result 1, in the order they were posted.
        Assert.Equal(new[] { "login: 用户名或密码错误", "sms 1" }, outcomes);
        var served = Harness.Served().Skip(servedBefore).ToList();
        // each request is served exactly once and in order, so the second runs even though the
        // first failed.
        Assert.Equal(new[] { "POST personAccount/login.do -> 2 用户名或密码错误", "POST sendSMSVerification.do -> ok" },
            served.Where(l => l.StartsWith("POST")).ToArray());
    }

    [Fact]
    public void ARequestThatGetsNoReplyRunsItsErrorCallbackAndTheNextIsStillAnswered()
    {
        Harness.Start("Test/Main", () => Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal));
        Harness.Frames(1f);
        var outcomes = new List<string>();
        string host = Http.Instance().host;
        try
        {
            // nothing listens on port 1: the connection is refused
            Http.Instance().host = "127.0.0.1:1/selbevex";
            Http.Post<ResultModel>("", "sendSMSVerification.do",
                new Dictionary<string, object> { { "mobile", "13900000005" }, { "type", "0" } },
                r => outcomes.Add("first ok"), null, msg => outcomes.Add("first failed"));
        }
        finally
        {
            // the host is put back straight after the post, yet the first request still fails, so
            // its address is fixed when Post is called.
            Http.Instance().host = host;
        }
        Http.Post<ResultModel>("", "sendSMSVerification.do",
            new Dictionary<string, object> { { "mobile", "13900000006" }, { "type", "0" } },
            r => outcomes.Add("second " + r.result), null, msg => outcomes.Add("second: " + msg));
        Harness.Until(() => outcomes.Count == 2 && Http.queueSize() == 0, "both answered");
        Assert.Equal(new[] { "first failed", "second 1" }, outcomes);
    }

    [Fact]
    public void AReplyThatIsNotTheReplyObjectRunsItsErrorCallbackOnTheAppsThread()
    {
        Harness.Start("Test/Main", () => Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal));
        Harness.Frames(1f);
        // the server answers a bare string instead of {response_code, results, msg, error}
        Harness.Server.Api.OnRaw("test/notReply.do", r => "服务器维护中");
        var threads = new List<int>();
        // the success callback records -1 and the error callback records the managed thread it
        // runs on.
        Http.Post<ResultModel>("test", "notReply.do", null, r => threads.Add(-1), null, msg => threads.Add(System.Environment.CurrentManagedThreadId));
        Harness.Until(() => threads.Count == 1 && Http.queueSize() == 0, "answered");
        // matching the test's own thread id shows the error callback ran on the app's thread and
        // not on a network thread.
        Assert.Equal(new[] { System.Environment.CurrentManagedThreadId }, threads);
    }

    [Fact]
    public void ARequestWithItsOwnTimeOutThatIsNotAnsweredFailsInThatTime()
    {
        Harness.Start("Test/Main", () => Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal));
        Harness.Frames(1f);
        var outcomes = new List<string>();
        // takes the connection and never answers
        var silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        // port 0 lets the system pick a free port, which is read back from LocalEndpoint below.
        silent.Start();
        string host = Http.Instance().host;
        try
        {
            Http.Instance().host = "127.0.0.1:" + ((System.Net.IPEndPoint)silent.LocalEndpoint).Port + "/selbevex";
            // the trailing 2f is this request's own time-out; without it, the silent listener
            // would hold the queue.
            Http.Post<ResultModel>("", "sendSMSVerification.do",
                new Dictionary<string, object> { { "mobile", "13900000007" }, { "type", "0" } },
                r => outcomes.Add("first ok"), null, msg => outcomes.Add("first failed"), false, 2f);
            Http.Instance().host = host;
            Http.Post<ResultModel>("", "sendSMSVerification.do",
                new Dictionary<string, object> { { "mobile", "13900000008" }, { "type", "0" } },
                r => outcomes.Add("second " + r.result), null, msg => outcomes.Add("second: " + msg));
            // the second request is answered only after the first has timed out, because the queue
            // runs requests in order.
            Harness.Until(() => outcomes.Count == 2 && Http.queueSize() == 0, "both answered");
            Assert.Equal(new[] { "first failed", "second 1" }, outcomes);
        }
        finally
        {
            Http.Instance().host = host;
            // stopping the listener in finally releases the port even when an assert fails.
            silent.Stop();
        }
    }

    [Fact]
    public void ARequestStartedInsideAnAnswerAfterStopAllLoadIsCountedUntilItIsAnswered()
    {
        Harness.Start("Test/Main", () => Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal));
        Harness.Frames(1f);
        bool first = false, second = false;
        // as a reply that goes back (YXFrame.Back stops all loads) and the page below asks again
        Http.Post<ResultModel>("", "sendSMSVerification.do",
            new Dictionary<string, object> { { "mobile", "13900000003" }, { "type", "0" } },
            r =>
            {
                first = true;
                // calling StopAllLoad inside an answer reproduces what YXFrame.Back does, right
                // before the page below posts again.
                Http.StopAllLoad();
                Http.Post<ResultModel>("", "sendSMSVerification.do",
                    new Dictionary<string, object> { { "mobile", "13900000004" }, { "type", "0" } }, r2 => second = true);
            });
        Harness.Until(() => first, "first answered");
        // after a further 0.05 of frames the new request is still unanswered, yet the queue counts
        // it as 1, so StopAllLoad did not drop it.
        Harness.Frames(0.05f);
        Assert.False(second);
        Assert.Equal(1, Http.queueSize());
        Harness.Until(() => second && Http.queueSize() == 0, "second answered");
    }
}
