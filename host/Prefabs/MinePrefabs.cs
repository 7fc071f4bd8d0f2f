using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Prefab;

/// <summary>
/// The "mine" module's prefabs: the my page, a person's space, the profile pages, my lists (activities,
/// organisations and courses, reviews), the album, fans and follows, the rank list, the week achievements, the
/// message centre and the password change, the top-bar children these pages add and the rows their lists hold.
/// </summary>
public static class MinePrefabs
{
    public static void Register()
    {
        Page("My_MainPage", typeof(My_Main_Page), YXPageType.Normal, MyMain);
        Page("Mine/MySpace", typeof(MySpace), build: Space);
        Page("Mine1.0/MineInfo", typeof(MineInfo), build: Info);
        Page("Mine/PersonInfo", typeof(PersonInfo), build: Profile);
        Page("My_activity", typeof(My_activity), build: go => Activities(go, My_activity.ActivityPageType.My_Join_Collect_ActivityPage));
        // another person's joined activities, as their space opens them
        Page("OtherPlayer_JoinActivityListPage", typeof(My_activity), build: go => Activities(go, My_activity.ActivityPageType.OtherPLayer_Join_ActivityPage));
        // the own lists (from the my page) and a space's lists: the page tells them apart by the "from" it is opened with
        Page("My_Org_Tiyan_KechenPage", typeof(My_Org_Tiyan_Kechen_Page), build: OrgsAndCourses);
        Page("My_Org_Tiyan_KechenPage_FromSpace", typeof(My_Org_Tiyan_Kechen_Page), build: OrgsAndCourses);
        Page("Mine/MyComment", typeof(MyComment), build: Comments);
        Page("Mine2.0/MineAlbum", typeof(MineAlbum), build: Album);
        Page("Mine2.0/MineFans", typeof(MineFans), build: go =>
        {
            var p = go.GetComponent<MineFans>();
            // the list scrolls with the page body
            Child(go, "Drag", typeof(BoxCollider), typeof(UIDragScrollView));
            p.fansItemList = List<FansItemList>(go, 182, direct: true);
            p.FanItemPrefab = PersonRow();
        });
        Page("Mine/RankList", typeof(RankList), build: go =>
        {
            var p = go.GetComponent<RankList>();
            p.runkUIList = List<RankUIList>(go, 183, direct: true);
            p.RankItem = PersonRow();
        });
        Page("Mine1.0/MyAch", typeof(MyAch), build: go =>
        {
            var p = go.GetComponent<MyAch>();
            p.Grid = Child(go, "Grid", typeof(UIGrid));
            // an achievement: nine badges (child 0), the week's rank, practice time and week number
            p.AchItem = Asset(null, "AchItem", item =>
            {
                var badges = Child(item, "Badges");
                for (int i = 0; i < 9; i++) Child(badges, "Badge" + i, typeof(UISprite)).SetActive(false);
                Label(item, "Level");
                Label(item, "PracticeTime");
                Label(item, "Weeks");
            }, typeof(UIWidget), typeof(BoxCollider));
        });
        Page("MessageCenter/messageCenter", typeof(MessageCenter), build: go =>
        {
            var p = go.GetComponent<MessageCenter>();
            p.messageGrid = Child(go, "Grid", typeof(UIGrid));
            // a message row, tapped as a whole: its title, content, time and unread mark
            p.messageItemPrefab = Asset(null, "MessageItem", item =>
            {
                Label(item, "title");
                Label(item, "content");
                Label(item, "time");
                Child(item, "unread", typeof(UISprite));
            }, typeof(UIWidget), typeof(BoxCollider));
        });
        Page("Mine/ChangePassword", typeof(ChangePassword), build: go =>
        {
            var p = go.GetComponent<ChangePassword>();
            p.PhoneNum = Label(go, "PhoneNum");
            p.GetCodeBtn = PayPrefabs.CodeButton(go);
            p.CodeInput = Input(go, "CodeInput");
            p.PasswordInput1 = Input(go, "PasswordInput1");
            p.PasswordInput2 = Input(go, "PasswordInput2");
            p.Confirm = Button(go, "Confirm");
        });
        TopBars();
    }

    /// <summary>The top-bar children of these pages.</summary>
    static void TopBars()
    {
        // the message button: its dot shows unread messages, a tap opens the message centre
        TopBar("TopBtnMsg", go => go.AddComponent<TopBtnMessage>().spriteState = Child(go, "Dot", typeof(UISprite)),
            typeof(UIWidget), typeof(BoxCollider), typeof(ShowMsgCenter));
        // the profile's edit button: a tap shows the profile form over the frame
        TopBar("Edit_topbar", go =>
        {
            var edit = go.AddComponent<TopEdit>();
            edit.MineApply = ApplyForm();
            go.GetComponent<UIButton>().onClick.Add(new EventDelegate(edit, "OpenApply"));
        }, typeof(UIWidget), typeof(BoxCollider), typeof(UIButton));
        TopBar("MineFansTopBar", go => go.AddComponent<My_TopBarTabList>().TabList = new[] { "Fans", "Follows" }
            .Select(n => Child(go, n, typeof(UILabel), typeof(UIToggle), typeof(BoxCollider))).ToList());
        // the album's edit button: its child 0 is tapped, its label reads 编辑 / 取消编辑
        TopBar("TopEditAlbum", go =>
        {
            var btn = Label(go, "Btn", "编辑").gameObject;
            btn.AddComponent<BoxCollider>();
            go.AddComponent<TopEditAlbum>().Btn = btn;
        });
        // the activity types (each named after its type id) and the joined / collected tabs
        TopBar("TopActType", go => go.AddComponent<TopActType>().typeButtons = Tabs(go, "0", "1", "3"));
        TopBar("MyTopTabControl", go => go.AddComponent<MyTopTabControl>().topButtons = Tabs(go, "Join", "Collect"));
    }

    /// <summary>Tabs: labels with a collider, each with its selected marker as child 0.</summary>
    static List<GameObject> Tabs(GameObject bar, params string[] names)
    {
        return names.Select(n =>
        {
            var tab = Child(bar, n, typeof(BoxCollider), typeof(UILabel));
            Child(tab, "Selected", typeof(UISprite));
            return tab;
        }).ToList();
    }

    /// <summary>
    /// My_MainPage: the face, the name, four counts (fans, follows, level, rank; each label's child 0 is its tap area),
    /// the space and log-out buttons and the menu items in My_Main_Page_MainItemEnum's order.
    /// </summary>
    static void MyMain(GameObject go)
    {
        var p = go.GetComponent<My_Main_Page>();
        p.face = Child(go, "Face", typeof(UITexture), typeof(BoxCollider)).GetComponent<UITexture>();
        p.labelName = Label(go, "Name");
        p.numLabels = new[] { "Fans", "Follows", "Level", "Rank" }.Select(n =>
        {
            var label = Label(go, n);
            Child(label.gameObject, "Bg", typeof(BoxCollider));
            return label;
        }).ToList();
        p.kongjianYulan = Button(go, "Space");
        p.exitButton = Button(go, "Exit");
        p.mainClickItem = Enum.GetNames(typeof(My_Main_Page_MainItemEnum)).Select(n => Button(go, n)).ToList();
    }

    /// <summary>
    /// Mine/MySpace: the person, three counts (each beside its tap area "bg"), follow / unfollow, the map and track,
    /// the "more" and item buttons (MySpace tells them apart by name), four photos, the growth picture and four cards.
    /// </summary>
    static void Space(GameObject go)
    {
        var p = go.GetComponent<MySpace>();
        p.photo = Child(go, "Photo", typeof(UITexture)).GetComponent<UITexture>();
        p.name = Label(go, "Name");
        p.speciality = Label(go, "Speciality");
        p.yiAge = Label(go, "YiAge");
        p.lv = Label(go, "Lv");
        UILabel Count(string name)
        {
            var box = Child(go, name + "Box");
            Child(box, "bg", typeof(BoxCollider));
            return Label(box, name, "0");
        }
        p.fance = Count("Fans");
        p.attention = Count("Follows");
        p.rank = Count("Rank");
        p.AttBtn = Button(go, "AttBtn");
        p.CalAttBtn = Button(go, "CalAttBtn");
        p.AttBtn.SetActive(false);
        p.CalAttBtn.SetActive(false);
        p.Map = Child(go, "Map");
        p.Line = Child(go, "Line");
        p.moreBtn = new[] { "morePhoto", "moreGroupUp", "moreOrg", "moreCourse", "moreActivity", "moreTehuiKechen", "moreFree",
            "userGroupUp", "userOrg", "userCourse", "userActivity", "userTehuiKechen", "userFree" }.Select(n => Button(go, n)).ToList();
        p.textureList = Enumerable.Range(0, 4).Select(i => Child(go, "Pic" + i, typeof(UITexture), typeof(BoxCollider)).GetComponent<UITexture>()).ToList();
        p.GroupUp = Child(go, "GroupUp", typeof(UITexture)).GetComponent<UITexture>();
        MySpaceItemInfo Card(string name)
        {
            var card = Child(go, name).AddComponent<MySpaceItemInfo>();
            card.MainTitle = Label(card.gameObject, "Title");
            card.SubTitle = Label(card.gameObject, "Sub");
            card.Distance = Label(card.gameObject, "Distance");
            card.Time = Label(card.gameObject, "Time");
            card.numSee = Label(card.gameObject, "See");
            card.Photo = Child(card.gameObject, "Photo", typeof(UITexture)).GetComponent<UITexture>();
            card.Mark = Enumerable.Range(0, 3).Select(i => Child(card.gameObject, "Mark" + i)).ToList();
            return card;
        }
        p.OrgInfo = Card("Org");
        p.CourseInfo = Card("Course");
        p.ActivityInfo = Card("Activity");
        p.FreeInfo = Card("Free");
    }

    /// <summary>Mine1.0/MineInfo: the profile's texts, the head picture and the log-out button.</summary>
    static void Info(GameObject go)
    {
        var p = go.GetComponent<MineInfo>();
        p.QuitBtn = Button(go, "Quit");
        p.Headphoto = Child(go, "Head", typeof(UITexture)).GetComponent<UITexture>();
        p.Name = Label(go, "Name");
        p.Tel = Label(go, "Tel");
        p.Sex = Label(go, "Sex");
        p.Age = Label(go, "Age");
        p.Addr = Label(go, "Addr");
        p.Major = Label(go, "Major");
        p.Yiage = Label(go, "Yiage");
    }

    /// <summary>Mine/PersonInfo: the form's texts (name, phone and art age typed into), the three buttons that open the sex, speciality and birthday pickers, and the pickers (hidden).</summary>
    static void Profile(GameObject go)
    {
        var p = go.GetComponent<PersonInfo>();
        p.Name = Input(go, "Name").label;
        p.Sex = Label(go, "Sex");
        p.Brithdy = Label(go, "Brithdy");
        p.Phone = Input(go, "Phone").label;
        p.Advantage = Label(go, "Advantage");
        p.Year = Input(go, "Year").label;
        p.selectSex = Button(go, "SelectSex");
        p.selectAdvantage = Button(go, "SelectAdvantage");
        p.selectBrithdy = Button(go, "SelectBrithdy");

        // the sex picker: its children are the choices, read by their label
        p.showSex = Child(go, "ShowSex");
        Label(p.showSex, "Male", "男").gameObject.AddComponent<BoxCollider>();
        Label(p.showSex, "Female", "女").gameObject.AddComponent<BoxCollider>();
        p.showSex.SetActive(false);

        p.showAdvantage = AdvantagePicker(go, p.Advantage);
        p.showBrithdy = BirthdayPicker(go, p.Brithdy);
    }

    /// <summary>
    /// The profile form that Edit_topbar shows (MineInfoApply): the grid's rows name, phone, sex, birthday and address
    /// (typed ones are inputs' labels), after which it adds a speciality row (its title first, its value "right", a
    /// delete button) and an art-age row (an input whose label is "right"); the add and confirm buttons, the scroll bar,
    /// and the sex, speciality and birthday pickers (hidden).
    /// </summary>
    static GameObject ApplyForm()
    {
        return Asset(null, "MineApply", go =>
        {
            var f = go.AddComponent<MineInfoApply>();
            f.Uigrid = Child(go, "Grid", typeof(UIGrid));
            f.Name = Input(f.Uigrid, "Name").label;
            f.Tel = Input(f.Uigrid, "Tel").label;
            f.SexBtn = Button(f.Uigrid, "Sex");
            f.Sex = Label(f.SexBtn, "Label");
            f.BirthBtn = Button(f.Uigrid, "Birth");
            f.Age = Label(f.BirthBtn, "Label");
            f.Addr = Input(f.Uigrid, "Addr").label;
            f.info = new UILabel[0];
            f.Majors = new List<GameObject>();
            f.Yiages = new List<GameObject>();
            f.MajorItem = Asset(null, "MajorItem", row =>
            {
                Label(row, "Title", "艺术特长");
                Button(row, "Delete");
                Label(row, "right");
            }, typeof(UIWidget), typeof(BoxCollider));
            f.YiageItem = Asset(null, "YiageItem", row => row.GetComponent<UIInput>().label = Label(row, "right"),
                typeof(UIWidget), typeof(BoxCollider), typeof(UIInput));
            f.AddMajorBtn = Button(go, "AddMajor");
            f.ApplyConfirm = Button(go, "Confirm");
            f.ScrollViewBar = Child(go, "ScrollBar", typeof(UIScrollBar));
            // the sex picker: its two choices are read by their label
            var sex = Child(go, "SexOption").AddComponent<MineInfo_choosesex>();
            sex.ItemA = Child(sex.gameObject, "Male", typeof(UILabel), typeof(BoxCollider));
            sex.ItemA.GetComponent<UILabel>().text = "男";
            sex.ItemB = Child(sex.gameObject, "Female", typeof(UILabel), typeof(BoxCollider));
            sex.ItemB.GetComponent<UILabel>().text = "女";
            sex.sex = f.Sex;
            sex.gameObject.SetActive(false);
            f._SexOption = sex.gameObject;
            f.MajorOption = f.selectAdvantage = AdvantagePicker(go, null);
            f.BirthOption = BirthdayPicker(go, f.Age);
        });
    }

    /// <summary>The speciality picker (hidden): a row per profession, a tap writes it into label.</summary>
    public static GameObject AdvantagePicker(GameObject parent, UILabel label)
    {
        var go = Child(parent, "ShowAdvantage");
        var advantage = go.AddComponent<SelectAdvantage>();
        advantage.AdvantageLabel = label;
        advantage.Grid = Child(go, "Grid", typeof(UIGrid));
        advantage.ItemPrefab = Asset(null, "Item", item => Label(item, "Label"), typeof(BoxCollider), typeof(UISprite));
        go.SetActive(false);
        return go;
    }

    /// <summary>The birthday picker (hidden): the sign-up form's wheels and confirm button, writing the date into date.</summary>
    public static GameObject BirthdayPicker(GameObject parent, UILabel date)
    {
        var go = Child(parent, "ShowBrithdy");
        ActivityPrefabs.Wheels(go);
        go.GetComponent<SelectBrithday>().Date = date;
        go.SetActive(false);
        return go;
    }

    /// <summary>My_activity: the list with its empty view, the hint below it and the activity row.</summary>
    static void Activities(GameObject go, My_activity.ActivityPageType type)
    {
        var p = go.GetComponent<My_activity>();
        p.pageType = type;
        var list = List<ActiviyUIList>(go, 277, direct: true);
        list.searchResultEmptyUi = Empty();
        p.listContainer = list.gameObject;
        p.labelEmpty = Child(go, "Bottom");
        p.listItemContainer = ActivityPrefabs.ActivityRow();
    }

    /// <summary>My_Org_Tiyan_Kechen_Page: the list with its empty view, the hint below it and one row per page type, in its enum's order.</summary>
    static void OrgsAndCourses(GameObject go)
    {
        var p = go.GetComponent<My_Org_Tiyan_Kechen_Page>();
        var list = List<SearchResultUIList>(go, 183, direct: true);
        list.searchResultEmptyUi = Empty();
        p.listContainer = list.gameObject;
        p.emptylabel = Child(go, "Bottom");
        p.preFabs = new List<GameObject>
        {
            HomePrefabs.SearchRow(SearchTypeEnum.org, "LabelOrgName", "LabelOrgAddress"),
            HomePrefabs.SearchRow(SearchTypeEnum.kechen, "LabelKechenName", "LabelOrgName", "LabelKechenPrice"),
            HomePrefabs.SearchRow(SearchTypeEnum.tehuikechen, "LabelKechenName", "LabelPrice", "LabelYouhuiDescription"),
            HomePrefabs.SearchRow(SearchTypeEnum.mianfeitiyan, "LabelShitingName", "LabelOrgName", "LabelKechenTime"),
        };
    }

    /// <summary>Mine/MyComment: the two tabs and their lists (organisation reviews, activity comments), each with its YXPageInfo and row.</summary>
    static void Comments(GameObject go)
    {
        var p = go.GetComponent<MyComment>();
        p.orgTab = Button(go, "OrgTab");
        p.activityTab = Button(go, "ActivityTab");
        p.commentUIList_org = List<MyCommentUIList>(Child(go, "Org"), 300);
        p.commentUIList_activity = List<MyCommentUIList>(Child(go, "Activity"), 200);
        p.commentUIList_org.gameObject.AddComponent<YXPageInfo>();
        p.commentUIList_activity.gameObject.AddComponent<YXPageInfo>();
        p.orgItemPrefab = CommentRow();
        p.activityItemPrefab = CommentRow();
    }

    /// <summary>A review row: its text, the item's picture, name, time, state, delete button and four ratings of five stars.</summary>
    static GameObject CommentRow()
    {
        return Row(1, item =>
        {
            var row = item.AddComponent<MyCommentItemClick>();
            row.CommentLabel = Child(item, "Content", typeof(UILabel), typeof(UIDragScrollView)).GetComponent<UILabel>();
            row.HeadPhoto = Child(item, "Photo", typeof(UITexture)).GetComponent<UITexture>();
            row.Name = Label(item, "Name");
            row.Time = Label(item, "Time");
            row.State = Label(item, "State");
            row.DeleteBtn = Button(item, "Delete");
            row.environment = OrgPrefabs.Rating(item, "Env", false);
            row.service = OrgPrefabs.Rating(item, "Service", false);
            row.quality = OrgPrefabs.Rating(item, "Quality", false);
            row.valueOfMonety = OrgPrefabs.Rating(item, "Cost", false);
        });
    }

    /// <summary>
    /// Mine2.0/MineAlbum: the album list in its scroll view, the row of two pictures (each with its delete button) and
    /// the upload cell with the photo picker and the upload's progress cover.
    /// </summary>
    static void Album(GameObject go)
    {
        var album = go.GetComponent<MineAlbum>();
        album.albumItemList = List<AlbumItemList>(go, 239, "AlbumList");
        album.bodyScrollView = album.albumItemList.GetComponentInParent<UIScrollView>();
        album.AlbumItemPrefab = Row(2, item =>
        {
            var cell = item.AddComponent<AlbumItem>();
            cell.PhotoTexture = Child(item, "Photo", typeof(UITexture)).GetComponent<UITexture>();
            cell.DeleteBtn = Button(item, "Delete");
            cell.DeleteBtn.SetActive(false);
        }, 300);
        album.Upload = Asset(null, "Upload", cell =>
        {
            var upload = cell.AddComponent<UploadPhoto>();
            upload.SelectPhotoPrefab = Asset(null, "SelectPhoto", picker =>
            {
                var select = picker.AddComponent<SelectPhoto>();
                select.openAlbum = Button(picker, "Album");
                select.cancelBtn = Button(picker, "Cancel");
            });
            upload.LoadingWithProgressprefab = Asset(null, "LoadingWithProgress", cover =>
                cover.AddComponent<LoadingWithProgress>().silder = Child(cover, "Slider", typeof(UISlider)).GetComponent<UISlider>(), typeof(UIWidget));
        }, typeof(BoxCollider), typeof(UIWidget));
    }

    /// <summary>A person row of the rank and fans lists (RankListItemClick): photo, texts and the rank badges (1, 2, 3, and the others' with its number).</summary>
    static GameObject PersonRow()
    {
        return Row(1, item =>
        {
            var row = item.AddComponent<RankListItemClick>();
            row.Photo = Child(item, "Photo", typeof(UITexture), typeof(BoxCollider)).GetComponent<UITexture>();
            row.Name = Label(item, "Name");
            row.YiAge = Label(item, "YiAge");
            row.Lv = Label(item, "Lv");
            row.Rank = Label(item, "Rank");
            row.Advantage = Label(item, "Advantage");
            row.TopRankFlag = Enumerable.Range(1, 4).Select(i =>
            {
                var flag = Child(item, "Flag" + i, typeof(UISprite));
                flag.SetActive(false);
                return flag;
            }).ToList();
            Label(row.TopRankFlag[3], "Number");
        });
    }
}
