using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Server;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Shared test set-up: one server stand-in for the run (API on 443, as c.txt's wi names no port), an app
/// restarted per test (engine reset, the app's statics back to their start values, fresh data folder),
/// the start-up scene of host/ with the app's prefabs, and frames stepped until something holds.
/// </summary>
public static class Harness
{
    static ServerHost server;
    public static readonly List<string> ServerLog = new List<string>();

    public static ServerHost Server
    {
        get
        {
            if (server == null)
            {
                server = ServerHost.Start(443, 0);
                server.Log = line => { lock (ServerLog) ServerLog.Add(line); };
            }
            return server;
        }
    }

    static Dictionary<FieldInfo, object> startValues;

    /// <summary>
    /// A fresh app process: the engine reset and every static field of the app set back to the value it had
    /// before the first test ran (collections and arrays copied, so later changes to them don't carry over);
    /// a fresh data folder unless the phone's own is given.
    /// </summary>
    public static void Restart(string dataFolder = null)
    {
        EngineLoop.Reset();
        if (startValues == null)
        {
            startValues = new Dictionary<FieldInfo, object>();
            foreach (var type in typeof(YXFrame).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!f.IsLiteral && !f.IsInitOnly)
                    {
                        startValues[f] = Copy(f.GetValue(null));
                    }
                }
            }
        }
        foreach (var pair in startValues)
        {
            pair.Key.SetValue(null, Copy(pair.Value));
        }
        Application.persistentDataPath = dataFolder ?? Path.Combine(Path.GetTempPath(), "app-tests", Guid.NewGuid().ToString("N"));
        // DownLoadPic's picture folder is initialised from the data folder: a new process gets the new one
        typeof(DownLoadPic).GetField("localPath", BindingFlags.Static | BindingFlags.NonPublic)
            .SetValue(null, Application.persistentDataPath + "/ImageCache/");
        // a new process starts without cookies (the jar is a static readonly instance, not reset above)
        var jar = typeof(HTTP.CookieJar).GetField("cookies", BindingFlags.Instance | BindingFlags.NonPublic);
        ((System.Collections.IDictionary)jar.GetValue(HTTP.CookieJar.Instance)).Clear();
        lock (ServerLog) ServerLog.Clear();
    }

    static object Copy(object value)
    {
        if (value is Array array)
        {
            return array.Clone();
        }
        if (value is System.Collections.IDictionary dictionary)
        {
            var copy = (System.Collections.IDictionary)Activator.CreateInstance(value.GetType());
            foreach (System.Collections.DictionaryEntry e in dictionary) copy.Add(e.Key, e.Value);
            return copy;
        }
        if (value is System.Collections.IList list)
        {
            var copy = (System.Collections.IList)Activator.CreateInstance(value.GetType());
            foreach (var item in list) copy.Add(item);
            return copy;
        }
        return value;
    }

    /// <summary>
    /// Restarts the app, builds the host's start-up scene with the app's prefabs, registers the test's own probes
    /// (before the first frame opens the main page) and steps until the start has set the hosts.
    /// </summary>
    public static StartScene Start(string mainPage, Action probes = null, string dataFolder = null)
    {
        Restart(dataFolder);
        var scene = StartScene.Build(Server.ConfigUrl, mainPage);
        probes?.Invoke();
        Until(() => DownloadText.IpIsOK);
        return scene;
    }

    /// <summary>Steps until Application.LoadLevel has ended the scene of the given frame and scene 1 anew has opened its main page, and half a second more.</summary>
    public static YXFrame SceneAnew(YXFrame old)
    {
        Until(() => old == null && YXFrame.Instanse() != null && YXFrame.Instanse().GetCurrmentPagePath() != null, "scene 1 anew");
        Frames(0.5f);
        return YXFrame.Instanse();
    }

    /// <summary>Steps frames of 1/30 s until the condition holds; fails after 15 s of wall clock.</summary>
    public static void Until(Func<bool> condition, string what = null)
    {
        var clock = Stopwatch.StartNew();
        while (!condition())
        {
            if (clock.Elapsed > TimeSpan.FromSeconds(15))
            {
                throw new TimeoutException("not reached: " + (what ?? "condition"));
            }
            EngineLoop.Step(1f / 30f);
            System.Threading.Thread.Sleep(1);
        }
    }

    /// <summary>Steps the given seconds of frames.</summary>
    public static void Frames(float seconds)
    {
        for (float t = 0; t < seconds; t += 1f / 30f)
        {
            EngineLoop.Step(1f / 30f);
        }
    }

    /// <summary>A probe page of a test's own (under Test/...): YXPageInfo and the page script.</summary>
    public static GameObject Page(string path, Type script, YXPageType type = YXPageType.SubPage, Action<GameObject> build = null)
    {
        return Prefab.Page(path, script, type, build);
    }

    public static UILabel Label(GameObject parent, string name, string text = null)
    {
        return Prefab.Label(parent, name, text);
    }

    /// <summary>The active components of type T in a list's rows.</summary>
    public static List<T> Shown<T>(UIList list) where T : Component
    {
        return list.GetComponentsInChildren<T>().Where(c => c.gameObject.activeInHierarchy).ToList();
    }

    /// <summary>Steps until no request is queued or in flight, then a few frames for the callbacks' effects.</summary>
    public static void Settle()
    {
        Until(() => Http.queueSize() == 0, "requests answered");
        Frames(0.3f);
    }

    public static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        return Prefab.Child(parent, name, components);
    }

    /// <summary>
    /// Logs in for tests whose job needs a user (the account job's own test goes through the login page):
    /// the app's login request, so the session cookie the server sets is kept, and the logged-in state that
    /// the login page's success callback sets.
    /// </summary>
    public static void LogIn(string phone = "13800000001", string password = "123456")
    {
        bool done = false;
        Http.Post<PersionAccountHttpPostModel>("", "personAccount/login.do",
            new Dictionary<string, object> { { "accountNo", phone }, { "password", password } },
            r =>
            {
                UserAccountInformation.isLogin = true;
                UserAccountInformation.id = r.person.id;
                UserAccountInformation.name = r.person.name;
                done = true;
            });
        Until(() => done, "logged in");
    }

    /// <summary>The texts that the frame's message boxes show now.</summary>
    public static List<string> Messages()
    {
        return UnityEngine.Object.FindObjectsOfType<TipDialog>().Where(t => t.gameObject.activeInHierarchy).Select(t => t.lab.text).ToList();
    }

    public static List<string> Served()
    {
        lock (ServerLog) return ServerLog.ToList();
    }

    /// <summary>The server's handler for an action, to be put back after a test swaps it.</summary>
    public static Func<Req, object> Action(string action)
    {
        var actions = (Dictionary<string, Func<Req, object>>)typeof(Api).GetField("actions", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Server.Api);
        return actions[action];
    }
}
