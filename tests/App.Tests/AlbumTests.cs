/*
 * Tests the personal album against the in-memory server: uploading through the photo picker,
 * listing, viewing, saving, editing and deleting, and paging another person's album. Open makes
 * sure one test person exists, stores its id in a shared field and empties its photos, so every
 * test starts from an empty album. OpenAlbum opens the page for any person and waits for the list
 * request and the list layout. Upload stands in for the phone's gallery by sending the picker the
 * file name it would return. Photos put straight into the store are removed afterwards, or belong
 * to the test person, whose photos the next Open clears.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>The album (MineAlbum): upload through the picker, list, edit and delete, view and save a picture.</summary>
public class AlbumTests
{
    /// <summary>
    /// The account is looked up by this number and made only when missing, so later runs reuse the
    /// same person.
    /// </summary>
    const string Phone = "13900001501";
    /// <summary>
    /// The test person's id, set by Open and used by the tests to build and filter photo rows.
    /// </summary>
    static long me;

    /// <summary>Starts the app, logged in as a person with no photos.</summary>
    static StartScene Open()
    {
        var scene = Harness.Start("Test/Main", () => Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal));
        var store = Harness.Server.Store;
        lock (store.Sync)
        {
            // Done under Sync, because the server's handlers change the same tables.
            var account = store.Find("accounts", "accountNo", Phone);
            if (account == null)
            {
                // The person is inserted first so its generated id can be written into the
                // account's personId.
                var person = store.Insert("persons", new JObject { ["name"] = "相册学员", ["fansCount"] = 0, ["attentionCount"] = 0 });
                account = store.Insert("accounts", new JObject { ["accountNo"] = Phone, ["password"] = "123456", ["personId"] = person["id"] });
            }
            me = (long)account["personId"];
            // Clears photos left by an earlier test or run, so the album opens empty.
            store.Table("photos").RemoveAll(p => (long)p["personId"] == me);
        }
        Harness.LogIn(Phone, "123456");
        return scene;
    }

    static MineAlbum OpenAlbum(long personId, string personName = null)
    {
        var data = new Dictionary<string, object> { { "personId", personId } };
        // personName is sent only when given; it is left out for the user's own album.
        if (personName != null) data.Add("personName", personName);
        Harness.Frames(0.5f);
        int served = Harness.Served().Count;
        PageJump.ToPage("Mine2.0/MineAlbum", data);
        var album = YXFrame.Instanse().GetCurrentYXPageRoot().GetComponentInChildren<MineAlbum>();
        // Both conditions are needed: the list answer counted from before the jump, and the list
        // having finished its layout.
        Harness.Until(() => Harness.Served().Skip(served).Contains("POST personPhoto/listApp.do -> ok") && album.albumItemList.GetListActionFinished(), "album listed");
        Harness.Frames(0.3f);
        return album;
    }

    static List<AlbumItem> Shown(MineAlbum album)
    {
        return Harness.Shown<AlbumItem>(album.albumItemList);
    }

    /// <summary>Picks the file through the upload cell: the picker asks the phone's gallery, which answers with the file name.</summary>
    static void Upload(MineAlbum album, string file, int photosAfter)
    {
        // Only one upload cell is active at a time; Single fails if there are none or several.
        var cell = album.GetComponentsInChildren<UploadPhoto>().Single(u => u.gameObject.activeInHierarchy);
        Assert.True(UICamera.Tap(cell.gameObject));
        Harness.Frames(0.1f);
        var picker = GameObject.Find("SelectPhoto");
        Assert.True(picker.activeSelf);
        Assert.True(UICamera.Tap(picker.GetComponent<SelectPhoto>().openAlbum));
        // The picker asks the native side to open the gallery, passing the name of the object that
        // is to receive the answer.
        Assert.Equal(new object[] { "SelectPhoto" }, AndroidJavaObject.Calls.Last(c => c.Key == "openPhoto").Value);
        // Stands in for the gallery's reply, a file name, delivered to the picker's message
        // handler.
        picker.SendMessage("message", file);
        Harness.Until(() => Object.FindObjectOfType<LoadingWithProgress>()?.silder.value > 0, "progress shown");
        // Waits until the album's cache holds the expected count, which shows the upload went
        // through and the list was fetched again.
        Harness.Until(() => album.AllDataCache.Count == photosAfter && album.albumItemList.GetListActionFinished(), "uploaded and listed again");
        // The progress panel is gone once the upload finishes.
        Assert.Null(Object.FindObjectOfType<LoadingWithProgress>());
        Harness.Frames(0.2f);
    }

    static int Width(byte[] picture)
    {
        // A 1×1 texture is enough; LoadImage resizes it to the decoded PNG, so the width is the
        // picture's own.
        var t = new Texture2D(1, 1);
        t.LoadImage(picture);
        return t.width;
    }

    [Fact]
    public void UploadTwoListDeleteOneAndViewFromTheTappedPicture()
    {
        Open();
        // The widths 3 and 5 tell the two pictures apart in every check below.
        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "first.png"), new Texture2D(3, 2).EncodeToPNG());
        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "second.png"), new Texture2D(5, 4).EncodeToPNG());
        var album = OpenAlbum(me);
        Assert.Empty(Shown(album));

        Upload(album, "first.png", 1);
        Upload(album, "second.png", 2);

        // Newest first by id: the second upload has the higher id, so widths read 5 then 3.
        var stored = Harness.Server.Store.Table("photos").Where(p => (long)p["personId"] == me).OrderByDescending(p => (long)p["id"]).ToList();
        Assert.Equal(2, stored.Count);
        Assert.Equal(new[] { 5, 3 }, stored.Select(p => Width(Harness.Server.Store.Pictures[(string)p["img"]])));
        var shown = Shown(album);
        // The album lists photos in the same order, newest first.
        Assert.Equal(stored.Select(p => (long)p["id"]), shown.Select(a => a.personPhoto.id));
        Harness.Until(() => shown.All(a => a.PhotoTexture.mainTexture != null), "thumbnails downloaded");
        Assert.Equal(new[] { 5, 3 }, shown.Select(a => a.PhotoTexture.mainTexture.width));

        // tapping the second picture opens the viewer on it, with every picture of the album
        Assert.True(UICamera.Tap(shown[1].gameObject));
        Harness.Frames(0.2f);
        var viewer = Object.FindObjectOfType<PhotoGround>();
        // The viewer opens at the tapped index 1, the first upload, whose width is 3.
        Assert.Equal(1, viewer.index);
        Assert.Equal(stored.Select(p => (string)p["img"]), UIPhoto.PhotoList);
        Harness.Until(() => viewer.photo.mainTexture != null, "picture shown");
        Assert.Equal(3, viewer.photo.mainTexture.width);

        // held for a second, the picture offers saving; saving hands the phone's gallery a PNG of it
        viewer.gameObject.SendMessage("OnPress", true);
        Harness.Frames(1.2f);
        viewer.gameObject.SendMessage("OnPress", false);
        var save = viewer.GetComponentInChildren<SavePic>();
        Assert.True(UICamera.Tap(save.SaveBtn));
        var saved = AndroidJavaObject.Calls.Last(c => c.Key == "savebuttonClicked").Value;
        // The native save call's first argument is a file path; reading it back proves the saved
        // PNG is the shown picture.
        Assert.Equal(3, Width(File.ReadAllBytes((string)saved[0])));
        Harness.Frames(0.2f);
        Assert.Null(viewer.GetComponentInChildren<SavePic>());
        YXFrame.Instanse().HidePhotoGround();
        Harness.Frames(0.2f);

        // edit mode shows the delete buttons and dims the upload cell; deleting removes the picture here and on the server
        var edit = YXFrame.Instanse().GetCurrentYXPageRoot().GetComponentInChildren<TopEditAlbum>();
        Assert.True(UICamera.Tap(edit.Btn));
        Assert.Equal("取消编辑", edit.Btn.GetComponent<UILabel>().text);
        Assert.All(shown, a => Assert.True(a.DeleteBtn.activeSelf));
        Assert.True(UICamera.Tap(shown[0].DeleteBtn));
        Harness.Until(() => album.AllDataCache.Count == 1, "deleted");
        var left = Harness.Server.Store.Table("photos").Where(p => (long)p["personId"] == me).ToList();
        Assert.Equal(new[] { (long)stored[1]["id"] }, left.Select(p => (long)p["id"]));
        // Deleting also removes the picture bytes from the server's store.
        Assert.False(Harness.Server.Store.Pictures.ContainsKey((string)stored[0]["img"]));
        Assert.Equal(new[] { (long)stored[1]["id"] }, Shown(album).Select(a => a.personPhoto.id));
        Assert.Equal(new[] { (long)stored[1]["id"] }, album.AllDataCache.Select(p => p.id));
    }

    [Fact]
    public void DeletingAPhotoWithoutThumbnailLeavesEachLaterThumbnailOnItsOwnPhoto()
    {
        Open();
        var store = Harness.Server.Store;
        lock (store.Sync)
        {
            // Inserted in order c (width 3) then b (width 5), so b gets the higher id.
            foreach (var (name, width) in new[] { ("c", 3), ("b", 5) })
            {
                store.Pictures["personPhoto/" + me + "/" + name + ".png"] = new Texture2D(width, 2).EncodeToPNG();
                store.Insert("photos", new JObject { ["personId"] = me, ["img"] = "personPhoto/" + me + "/" + name + ".png", ["scaleimg"] = "personPhoto/" + me + "/" + name + ".png", ["time"] = 0L });
            }
            // Inserted last, this photo has the highest id and shows first, with no picture to
            // download.
            store.Insert("photos", new JObject { ["personId"] = me, ["img"] = "", ["scaleimg"] = "", ["time"] = 0L });
        }
        var album = OpenAlbum(me);
        var shown = Shown(album);
        // Skip(1) leaves out the first shown photo, which has no picture and never gets a texture.
        Harness.Until(() => shown.Skip(1).All(a => a.PhotoTexture.mainTexture != null), "thumbnails downloaded");

        Assert.True(UICamera.Tap(YXFrame.Instanse().GetCurrentYXPageRoot().GetComponentInChildren<TopEditAlbum>().Btn));
        Assert.True(UICamera.Tap(shown[0].DeleteBtn));
        Harness.Until(() => album.AllDataCache.Count == 2, "deleted");
        shown = Shown(album);
        Harness.Until(() => shown.All(a => a.PhotoTexture.mainTexture != null), "thumbnails shown");
        // After the empty photo is removed, the thumbnails must still read 5 then 3, each on its
        // own photo rather than moved one place.
        Assert.Equal(new[] { 5, 3 }, shown.Select(a => a.PhotoTexture.mainTexture.width));
    }

    [Fact]
    public void AnotherPersonsAlbumPagesOnToTheLastPhoto()
    {
        Open();
        var store = Harness.Server.Store;
        lock (store.Sync)
        {
            for (int i = 0; i < 35; i++)
            {
                // Person 900 is not the logged-in person; 35 photos are more than one page.
                store.Insert("photos", new JObject { ["personId"] = 900L, ["img"] = "personPhoto/900/" + i + ".png", ["scaleimg"] = "personPhoto/900/" + i + ".png", ["time"] = 0L });
            }
        }
        try
        {
            var album = OpenAlbum(900, "别人");
            Assert.Equal("别人的相册", YXFrame.Instanse().GetCurrentYXPageRoot().GetComponentInChildren<TopTitle>().GetComponent<UILabel>().text);
            // Another person's album has no edit button.
            Assert.Null(YXFrame.Instanse().GetCurrentYXPageRoot().GetComponentInChildren<TopEditAlbum>());
            // The first page holds 30 photos.
            Assert.Equal(30, album.AllDataCache.Count);
            MinePages.DragUp(album.albumItemList, 1000);
            Harness.Until(() => album.AllDataCache.Count == 35, "second page listed");
            // 35 distinct ids means the second page repeated none of the first.
            Assert.Equal(35, album.AllDataCache.Select(p => p.id).Distinct().Count());
        }
        finally
        {
            lock (store.Sync) store.Table("photos").RemoveAll(p => (long)p["personId"] == 900);
        }
    }

    [Fact]
    public void EditModeOnAScrolledAlbumShowsTheDeleteButtonsOfWholeRows()
    {
        Open();
        var store = Harness.Server.Store;
        lock (store.Sync)
        {
            for (int i = 0; i < 20; i++)
            {
                // Empty pictures are enough, since only the layout and the delete buttons are
                // checked.
                store.Insert("photos", new JObject { ["personId"] = me, ["img"] = "", ["scaleimg"] = "", ["time"] = 0L });
            }
        }
        var album = OpenAlbum(me);
        MinePages.DragUp(album.albumItemList, 1200);
        Harness.Frames(0.5f);

        // the upload cell takes the first place, so each photo sits one place after its index
        Assert.True(UICamera.Tap(YXFrame.Instanse().GetCurrentYXPageRoot().GetComponentInChildren<TopEditAlbum>().Btn));
        var shown = Shown(album);
        Assert.Contains(shown, a => a.DeleteBtn.activeSelf);
        // Cells are grouped into rows by their height on screen; within each row every delete
        // button must be in one state, all shown or all hidden.
        Assert.All(shown.GroupBy(a => a.transform.position.y), row => Assert.Single(row.Select(a => a.DeleteBtn.activeSelf).Distinct()));
    }
}
