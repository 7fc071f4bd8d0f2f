/*
 * Checks DownLoadPic's picture loading: fetching from the test server, writing the picture under
 * ImageCache, answering later requests from a cache once the server no longer has the picture, the
 * loading placeholder left on a missing picture, and the frame's timed clearing of the memory
 * cache. Each test starts the app on a probe page and hosts the coroutines on bare UITexture
 * objects. WithoutServerPictures removes pictures from the server store so that only a cache can
 * answer, and Missed reads the server log for a 404 on a path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Pictures from DownLoadPic.path, kept in persistentDataPath/ImageCache and in the memory Cache.
/// </summary>
public class PictureTests
{
    static string CacheFile(string path)
    {
        // Slashes in the path become dashes: "org/o1.png" is stored as ImageCache/org-o1.png, and
        // a full URL is flattened the same way.
        return Path.Combine(Application.persistentDataPath, "ImageCache", path.Replace("/", "-"));
    }

    /// <summary>The picture's file in ImageCache is written in full (a thread writes it after the picture shows).</summary>
    static bool Kept(string path)
    {
        var file = new FileInfo(CacheFile(path));
        // Compares the file's length with pic.png beside the test assembly, so a file that exists
        // but is still being written is not counted as kept.
        return file.Exists && file.Length == File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "pic.png")).Length;
    }

    static UITexture Texture(string name)
    {
        // A bare UITexture that hosts the coroutine and receives the loaded texture.
        return new GameObject(name, typeof(UITexture)).GetComponent<UITexture>();
    }

    /// <summary>Takes the pictures off the server for the action, so only a cache can answer; puts them back after.</summary>
    static void WithoutServerPictures(string[] paths, Action action)
    {
        var store = Harness.Server.Store;
        var kept = new Dictionary<string, byte[]>();
        lock (store.Sync)
        {
            foreach (var p in paths)
            {
                kept[p] = store.Pictures[p];
                store.Pictures.Remove(p);
            }
        }
        // The pictures are put back in finally, so a failing assert inside action still restores
        // the server's store.
        try
        {
            action();
        }
        finally
        {
            lock (store.Sync)
            {
                foreach (var pair in kept) store.Pictures[pair.Key] = pair.Value;
            }
        }
    }

    static bool Missed(string path)
    {
        // True when the server log holds a GET for the path answered with 404.
        return Harness.Served().Contains("GET /" + path + " -> 404");
    }

    [Fact]
    public void TwoPicturesArriveAreKeptOnDiskAndComeFromThereNextTime()
    {
        Harness.Start("Test/Main", () => Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal));
        var paths = new[] { "org/o1.png", "banner/b1.png" };
        var first = paths.Select(p => Texture("First " + p)).ToList();
        // Both loads run at the same time, one on each texture.
        for (int i = 0; i < 2; i++) first[i].StartCoroutine(DownLoadPic.GetImg(paths[i], first[i]));
        Harness.Until(() => first.All(t => t.mainTexture != null), "both pictures arrived");
        Assert.All(first, t => Assert.Equal((8, 8), (t.mainTexture.width, t.mainTexture.height)));
        // Waits for the disk writes before the server's copies are removed; otherwise the second
        // round could find no cached file.
        Harness.Until(() => paths.All(Kept), "both kept in ImageCache");

        WithoutServerPictures(paths, () =>
        {
            var again = paths.Select(p => Texture("Again " + p)).ToList();
            bool done = false;
            again[0].StartCoroutine(DownLoadPic.GetImg(paths[0], again[0]));
            // Only the second load takes a completion callback, and done confirms that it ran.
            again[1].StartCoroutine(DownLoadPic.GetImg(paths[1], again[1], () => done = true));
            Harness.Until(() => again.All(t => t.mainTexture != null) && done, "both served again");
            Assert.All(again, t => Assert.Equal(8, t.mainTexture.width));
            // No request for either path reached the server and came back 404.
            Assert.DoesNotContain(paths, Missed);
        });
    }

    [Fact]
    public void CallbackAskFetchesOnFirstUseAndKeepsFullUrlsToo()
    {
        Harness.Start("Test/Main", () => Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal));
        var host = Texture("Host");
        var got = new List<Texture>();
        // The folder does not exist yet, so this first load must create it.
        Assert.False(Directory.Exists(Path.Combine(Application.persistentDataPath, "ImageCache")));

        // the first picture ever asked for: the cache folder does not exist yet
        host.StartCoroutine(DownLoadPic.GetImg("org/o2.png", t => got.Add(t)));
        Harness.Until(() => got.Count == 1, "first picture arrived");
        Assert.Equal(8, got[0].height);

        // A full URL is DownLoadPic.path plus the relative path; its cache file is named after the
        // whole URL.
        string url = DownLoadPic.path + "org/o3.png";
        host.StartCoroutine(DownLoadPic.GetImg(url, t => got.Add(t)));
        Harness.Until(() => got.Count == 2 && Kept(url), "full URL picture arrived and kept");
        WithoutServerPictures(new[] { "org/o3.png" }, () =>
        {
            host.StartCoroutine(DownLoadPic.GetImg(url, t => got.Add(t)));
            Harness.Until(() => got.Count == 3, "full URL picture from the cache");
            Assert.Equal(8, got[2].width);
            // The URL form was answered from its cache file without asking the server.
            Assert.False(Missed("org/o3.png"));
        });
    }

    [Fact]
    public void PlaceholderStaysForAMissingPictureAndGoesForOneThatArrives()
    {
        Harness.Start("Test/Main", () => Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal));
        var missing = Texture("Missing");
        var found = Texture("Found");
        var arrived = new List<string>();
        // org/none.png is not on the server, so this load gets a 404.
        missing.StartCoroutine(DownLoadPic.DownLoadTexture(0, "org/none.png", missing));
        found.StartCoroutine(DownLoadPic.DownLoadTexture(1, "org/o4.png", found, ImageLoading.IconType.ICON_SMALL, (i, path, t) => arrived.Add(i + " " + path)));
        Harness.Until(() => Missed("org/none.png") && arrived.Count == 1, "both answered");
        // The extra 0.2 seconds give a late placeholder change time to happen before the checks.
        Harness.Frames(0.2f);

        Assert.Null(missing.mainTexture);
        var loading = missing.GetComponentInChildren<ImageLoading>();
        Assert.NotNull(loading);
        Assert.Equal("loadingObj", loading.name);
        // The placeholder is a child named loadingObj that shows Textures/loadingSmall, and the
        // texture itself stays empty.
        Assert.Same(Resources.Load("Textures/loadingSmall"), loading.GetComponent<UITexture>().mainTexture);

        // The callback receives the index, the path and the texture, and runs only for the picture
        // that arrived.
        Assert.Equal(new[] { "1 org/o4.png" }, arrived);
        Assert.Null(found.GetComponentInChildren<ImageLoading>());
        Assert.Equal(8, found.mainTexture.width);
    }

    [Fact]
    public void MemoryCacheAnswersUntilTheFrameClearsItEveryTenMinutes()
    {
        Harness.Start("Test/Main", () => Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal));
        var host = Texture("Host");
        var got = new List<Texture>();
        host.StartCoroutine(DownLoadPic.SearchResultPageDownLoadTexture(0, "org/o5.png", ImageLoading.IconType.ICON_SMALL, (i, t) => got.Add(t)));
        Harness.Until(() => got.Count == 1, "picture arrived");

        WithoutServerPictures(new[] { "org/o5.png" }, () =>
        {
            host.StartCoroutine(DownLoadPic.SearchResultPageDownLoadTexture(1, "org/o5.png", ImageLoading.IconType.ICON_SMALL, (i, t) => got.Add(t)));
            Harness.Frames(0.1f);
            Assert.Equal(2, got.Count);
            // Both callbacks received the same Texture instance, so the memory cache answered.
            Assert.Same(got[0], got[1]);

            // ten minutes on, the frame empties the memory cache: the picture is asked from the server again
            Settings.timeForCacheRefresh = 0.05f;
            // With the refresh interval set to 0.05 seconds, 0.1 seconds of frames is enough for
            // the frame to clear the cache.
            Harness.Frames(0.1f);
            Assert.False(Cache.Instanse().HasPicture("org/o5.png"));
            host.StartCoroutine(DownLoadPic.SearchResultPageDownLoadTexture(2, "org/o5.png", ImageLoading.IconType.ICON_SMALL, (i, t) => got.Add(t)));
            Harness.Until(() => Missed("org/o5.png"), "asked the server again");
            // The third request reaches the server and gets a 404, and its callback never runs.
            Assert.Equal(2, got.Count);
        });
    }
}
