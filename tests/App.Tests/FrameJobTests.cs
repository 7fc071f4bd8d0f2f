/*
 * Tests of the frame around the pages, each driven by stepping the engine through the shared
 * Harness until a condition holds. StartTwoPages builds a scene with main page Test/A and sub page
 * Test/B, and waits until A has opened once. Each test then opens B, the photo viewer, the side
 * bar or the message centre, and checks positions, active states, camera rects and message boxes.
 * Slides run over many frames, so every check that follows a jump or a back key first waits for
 * the slide to end.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The frame around the pages: back key over overlays and pages, side bar, message centre.</summary>
public class FrameJobTests
{
    /// <summary>Main page Test/A (Normal) open, Test/B a sub page with its back button to slide over it.</summary>
    static StartScene StartTwoPages()
    {
        var scene = Harness.Start("Test/A", () =>
        {
            Harness.Page("Test/A", typeof(ProbePage), YXPageType.Normal);
            Harness.Page("Test/B", typeof(ProbePage), build: go => go.GetComponent<ProbePage>().backButton = true);
        });
        // The null-conditional keeps the check false while no ProbePage sits under the current
        // root; openCount 1 means A's OnOpen has run once.
        Harness.Until(() => scene.frame.GetCurrentYXPageRoot().GetComponentInChildren<ProbePage>()?.openCount == 1, "main page open");
        Harness.Frames(0.5f);
        return scene;
    }

    /// <summary>The Android back key, down for one frame.</summary>
    static void BackKey()
    {
        // The key is set down before the frames are stepped, so the frame's update sees it during
        // them.
        Input.SetKeyDown(KeyCode.Escape);
        Harness.Frames(0.1f);
    }

    [Fact]
    public void BackKeyClosesThePhotoViewerThenGoesBackThenAsksTwiceBeforeQuitting()
    {
        var frame = StartTwoPages().frame;
        var rootA = frame.GetCurrentYXPageRoot();
        PageJump.ToPage("Test/B");
        var rootB = frame.GetCurrentYXPageRoot();
        // B in place with A deactivated marks the end of the slide, so the viewer opens over a
        // still page.
        Harness.Until(() => rootB.transform.localPosition == Vector3.zero && !rootA.activeSelf, "page B slid in");

        var shown = new List<int>();
        // Starting at index 1 of two pictures gives the label "2/2"; the callback records each
        // index the viewer shows.
        frame.ShowPhotoGround(new List<string> { "person/head1.png", "activityType/a1.png" }, 1, i => shown.Add(i));
        Harness.Frames(0.5f);
        var viewer = Object.FindObjectOfType<PhotoGround>();
        Assert.Equal("2/2", viewer.pageLabel.text);
        // A drag of 200 to the right shows the previous picture, so the label becomes "1/2" and
        // shown holds 1 then 0.
        UICamera.Drag(viewer.gameObject, new Vector2(200, 0));
        Assert.Equal("1/2", viewer.pageLabel.text);
        Assert.Equal(new[] { 1, 0 }, shown);

        BackKey();
        // Unity's == makes a destroyed object equal null, which Assert.Null would not see.
        Assert.True(viewer == null, "the photo viewer closes");
        Assert.Same(rootB, frame.GetCurrentYXPageRoot());
        Assert.True(rootB.activeSelf);

        BackKey();
        Harness.Until(() => rootB == null, "back to page A");
        Assert.Same(rootA, frame.GetCurrentYXPageRoot());
        Assert.Equal(Vector3.zero, rootA.transform.localPosition);

        // The half second lets the slide back to A end before the next back key reaches the main
        // page.
        Harness.Frames(0.5f);
        BackKey();
        Assert.Contains("再次点击将退出应用", Harness.Messages());
        // On the main page the first back key only shows the message; the second one quits.
        Assert.False(Application.isQuit);
        BackKey();
        Assert.True(Application.isQuit);
    }

    [Fact]
    public void SideBarSlidesTheFrameAsideAndOpeningAPageClosesIt()
    {
        var scene = StartTwoPages();
        var frame = scene.frame;
        frame.ShowSideBar();
        Harness.Until(() => frame.transform.localPosition.x == frame.pageMoveToRightX, "frame slid aside");
        Harness.Frames(0.1f);
        Assert.True(scene.sideBar.gameObject.activeInHierarchy, "the side bar's camera shows");
        Assert.NotNull(frame.maskInstence);
        // While the bar is open the frame's camera is narrowed to this rect; the close restores
        // the full rect.
        Assert.Equal(new Rect(0.1f, 0.1f, 1, 0.8f), frame.camera.rect);

        PageJump.ToPage("Test/B");
        // Opening a page closes the open side bar: the frame slides back and the mask is removed.
        Harness.Until(() => frame.transform.localPosition == Vector3.zero && frame.maskInstence == null, "side bar closed");
        Assert.Equal(new Rect(0, 0, 1, 1), frame.camera.rect);
        Assert.Equal("Test/B", frame.GetCurrmentPagePath());
        Harness.Frames(0.1f);
        Assert.False(scene.sideBar.gameObject.activeInHierarchy);

        // a tap on the mask beside the open side bar closes it too
        frame.ShowSideBar();
        Harness.Until(() => frame.transform.localPosition.x == frame.pageMoveToRightX && frame.maskInstence != null, "side bar open again");
        Harness.Frames(0.1f);
        UICamera.Tap(frame.maskInstence);
        Harness.Until(() => frame.transform.localPosition == Vector3.zero && frame.maskInstence == null, "closed by the mask");
    }

    [Fact]
    public void MessageCentreSlidesInAndAwayAgain()
    {
        var frame = StartTwoPages().frame;
        frame.ShowMsgCenter();
        // The open centre moves the frame 500 to the left and puts the centre's panel at 610.
        Harness.Until(() => frame.transform.localPosition.x == -500, "message centre in");
        Assert.True(frame.messageCenterOpened);
        Assert.True(frame.msgCenter.activeInHierarchy);
        Assert.Equal(610, frame.msgCenter.transform.localPosition.x);

        frame.HideMsgCenter();
        Harness.Until(() => !frame.messageCenterOpened, "message centre away");
        Assert.Equal(Vector3.zero, frame.transform.localPosition);
        Assert.False(frame.msgCenter.activeSelf);
    }
}
