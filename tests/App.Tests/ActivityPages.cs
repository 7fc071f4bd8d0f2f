using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Harness;

/// <summary>
/// Helpers of the activity jobs' tests (activities, sign-up and works, contest): the page shown, opening and reaching
/// a page, waiting for the slides, the server's answers and a message, turning a picker's wheel.
/// </summary>
public static class ActivityPages
{
    /// <summary>The page script of the page shown now.</summary>
    public static T Current<T>() where T : Component
    {
        return YXFrame.Instanse().GetCurrentYXPageRoot().GetComponentInChildren<T>();
    }

    /// <summary>Opens a page as the app does and steps until its script runs and the frame is still.</summary>
    public static T Open<T>(string path, Dictionary<string, object> data) where T : Component
    {
        PageJump.ToPage(path, data);
        T page = null;
        Harness.Until(() => (page = Current<T>()) != null, path + " open");
        Still();
        return page;
    }

    /// <summary>Runs the tap (or call) that opens page T, waits for it and for the server's answers to `actions`.</summary>
    public static T Reach<T>(Action jump, params string[] actions) where T : Component
    {
        int from = Harness.Served().Count;
        jump();
        T page = null;
        Harness.Until(() => (page = Current<T>()) != null, typeof(T).Name + " open");
        Still();
        foreach (string action in actions.Where(a => a != null)) Served(action, from);
        return page;
    }

    /// <summary>Steps until the page slides are over: the current page in place and touches on again.</summary>
    public static void Still()
    {
        Harness.Until(() => YXFrame.Instanse().GetCurrentYXPageRoot().transform.localPosition == Vector3.zero
            && YXFrame.Instanse().GetComponentInParent<UICamera>().enabled, "pages still");
        Harness.Frames(0.3f);
    }

    /// <summary>Waits for the server to answer `action` (counted from `from` log lines on) and the app to take the replies.</summary>
    public static void Served(string action, int from, int times = 1)
    {
        Harness.Until(() => Harness.Served().Skip(from).Count(l => l == "POST " + action + " -> ok") >= times, action + " answered");
        Settle();
    }

    /// <summary>Steps until a message box shows the text (boxes close by themselves after a while).</summary>
    public static void Shows(string text)
    {
        Harness.Until(() => Harness.Messages().Contains(text), "message " + text);
    }

    /// <summary>Turns a birthday wheel until `value` sits on its target (a drag on the wheel's first item).</summary>
    public static void Turn(SlideSelect wheel, int value)
    {
        var item = wheel.Grid.GetComponentsInChildren<UILabel>().Last(l => l.text == value.ToString()).transform.parent;
        float dy = wheel.Target.transform.localPosition.y
            - (wheel.transform.localPosition.y + wheel.Grid.transform.localPosition.y + item.localPosition.y);
        UICamera.Drag(wheel.Item, new Vector2(0, dy), 1);
        Harness.Frames(0.1f);
    }
}
