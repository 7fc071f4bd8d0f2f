/*
 * ProbePage is a page script that counts its openings and keeps the data it was opened with, so
 * tests can see what the frame delivered. FrameTests checks that a page opens, slides in over the
 * main page and is destroyed on going back, that a path with no prefab gives the frame's message,
 * and that NativeStorage does not keep objects as plain JSON.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ProbePage : YXPage
{
    public Dictionary<string, object> opened;
    public int openCount;
    /// <summary>Adds the app's back button to the top bar, as the app's sub pages do.</summary>
    public bool backButton;

    public override void OnOpen(Dictionary<string, object> data = null)
    {
        // Tests wait on this count to know that the frame has called OnOpen.
        openCount++;
        opened = data;
        if (backButton) AddTopBarChild("TopBtnBack");
    }
}

public class FrameTests
{
    [Fact]
    public void PagesOpenSlideInAndGoBack()
    {
        var scene = Harness.Start("Test/A", () =>
        {
            Harness.Page("Test/A", typeof(ProbePage), YXPageType.Normal);
            Harness.Page("Test/B", typeof(ProbePage));
        });
        var frame = scene.frame;
        Harness.Until(() => frame.GetCurrentYXPageRoot().GetComponentInChildren<ProbePage>()?.openCount == 1, "main page open");
        var rootA = frame.GetCurrentYXPageRoot();
        Harness.Frames(0.5f);

        PageJump.ToPage("Test/B", new Dictionary<string, object> { { "id", 7L } });
        var rootB = frame.GetCurrentYXPageRoot();
        var pageB = rootB.GetComponentInChildren<ProbePage>();
        Harness.Until(() => pageB.openCount == 1 && rootB.transform.localPosition == Vector3.zero && !rootA.activeSelf, "page B slid in");
        // The dictionary given to ToPage reaches OnOpen with its values as passed, here the long 7
        // under "id".
        Assert.Equal(7L, pageB.opened["id"]);
        Assert.Equal("Test/B", frame.GetCurrmentPagePath());

        frame.Back();
        // A destroyed root compares equal to null in Unity, so this waits for B's removal.
        Harness.Until(() => rootB == null, "page B destroyed");
        Assert.True(rootA.activeSelf);
        Assert.Equal(Vector3.zero, rootA.transform.localPosition);
        Assert.Same(rootA, frame.GetCurrentYXPageRoot());
    }

    [Fact]
    public void PathWithoutPrefabShowsTheFramesMessage()
    {
        Harness.Start("Test/A", () => Harness.Page("Test/A", typeof(ProbePage), YXPageType.Normal));
        Harness.Frames(0.5f);
        try
        {
            PageJump.ToPage("Test/Nothing", null);
        }
        catch (System.NullReferenceException)
        {
            // after its error path the frame reads the missing page's info; Unity logs that and goes on
        }
        Harness.Frames(0.1f);
        Assert.Contains("页面数据错误，将自动返回上一页面", Harness.Messages());
    }

    [Fact]
    public void NativeStorageKeepsObjectsEncrypted()
    {
        // Only a restart is needed: storage needs no scene, and the fresh data folder holds no
        // earlier values.
        Harness.Restart();
        var city = new Dictionary<string, long> { { "北京市", 1L }, { "成都市", 2L } };
        NativeStorage.PutObject("cityList", city);
        Assert.Equal(city, NativeStorage.GetObject<Dictionary<string, long>>("cityList"));
        // The raw string under the same key holds neither a city name nor the plain JSON of the
        // dictionary.
        string stored = PlayerPrefs.GetString("cityList");
        Assert.DoesNotContain("北京市", stored);
        Assert.NotEqual(Newtonsoft.Json.JsonConvert.SerializeObject(city), stored);
    }
}
