using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// What the order and wallet tests do on the app's pages: the server's rows kept and put back, a page
/// waited for, taps, PIN keys and SMS codes.
/// </summary>
public static class PayPages
{
    sealed class Kept : IDisposable
    {
        public Dictionary<string, List<JObject>> rows;

        public void Dispose()
        {
            lock (Harness.Server.Store.Sync)
            {
                foreach (var t in rows)
                {
                    Harness.Server.Store.Table(t.Key).Clear();
                    Harness.Server.Store.Table(t.Key).AddRange(t.Value);
                }
            }
        }
    }

    /// <summary>The server's wallet, order and sign-up rows as they are now, put back on Dispose (the server lives for the run).</summary>
    public static IDisposable Keep()
    {
        lock (Harness.Server.Store.Sync)
        {
            return new Kept
            {
                rows = new[] { "purses", "bills", "bankCards", "orders", "orgRegistrations", "players" }
                    .ToDictionary(t => t, t => Harness.Server.Store.Table(t).Select(r => (JObject)r.DeepClone()).ToList()),
            };
        }
    }

    public static YXFrame Frame
    {
        get { return YXFrame.Instanse(); }
    }

    /// <summary>The page script on top of the frame once it is open and has slid in.</summary>
    public static T Open<T>(string what = null) where T : YXPage
    {
        T page = null;
        Harness.Until(() =>
        {
            page = Frame.GetCurrentYXPageRoot().GetComponentInChildren<T>();
            return page != null && page.pageName != null && !page.PageIsMoveing && Frame.GetCurrentYXPageRoot().transform.localPosition == Vector3.zero;
        }, what ?? typeof(T).Name + " open");
        Harness.Frames(0.1f);
        return page;
    }

    /// <summary>A tap; an object without a collider, or with a disabled one, takes none (NGUI sends it no touch).</summary>
    public static void Tap(GameObject go)
    {
        var collider = go.GetComponent<BoxCollider>();
        Check(collider != null && collider.enabled, "tap " + go.name + ": no collider, or it is off");
        Check(UICamera.Tap(go), "tap " + go.name);
        Harness.Frames(0.05f);
    }

    /// <summary>Types digits on the open page's PIN keyboard.</summary>
    public static void Keys(string digits)
    {
        PsdKeyBoard kb = null;
        Harness.Until(() => (kb = Frame.GetCurrentYXPageRoot().GetComponentInChildren<PsdKeyBoard>()) != null, "keyboard");
        Harness.Frames(0.1f);
        foreach (char c in digits)
        {
            Check(UICamera.Tap(kb.NumBoardList.First(k => k.Num == c.ToString()).gameObject), "key " + c);
        }
        Harness.Frames(0.05f);
    }

    /// <summary>The SMS code the server made for mobile/type (texting is not rebuilt: the code stays in the store).</summary>
    public static string Sms(string mobile, int type)
    {
        string code = null;
        Harness.Until(() =>
        {
            lock (Harness.Server.Store.Sync)
            {
                code = Harness.Server.Store.SmsCodes.TryGetValue(mobile + "/" + type, out var sms) ? sms.Code : null;
            }
            return code != null;
        }, "sms " + type);
        return code;
    }

    public static void Shows(string text)
    {
        Harness.Until(() => Harness.Messages().Contains(text), "message " + text + " (shown: " + string.Join(" | ", Harness.Messages()) + ")");
    }

    static void Check(bool condition, string what)
    {
        if (!condition)
        {
            throw new InvalidOperationException("failed: " + what);
        }
    }
}
