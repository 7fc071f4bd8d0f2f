/*
 * Registers the activity module's prefabs. Register runs the bar, activity, sign-up and contest
 * builders, then the picture viewer. Each builder calls Prefab's TopBar, BottomBar, Page or Asset
 * with a callback that creates named children and wires them into the page or bar script's fields.
 * Jump makes detail buttons that message their page, and ActCell makes a hidden cell template.
 * WorkTabs makes the three works tabs used by a top bar and by an entrant's detail, and WorkRow
 * makes the picture and text rows used by two pages. ActivityRow and Wheels are public.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Prefab;

/// <summary>
/// The activity pages' prefabs: the activity types, a type's list, the detail with its news timeline and sponsor,
/// the sign-up with its pickers and venue list, the works upload, the contest (votes, comments, works, entrants),
/// the picture viewer, and the top and bottom bar children these pages add.
/// </summary>
public static class ActivityPrefabs
{
    public static void Register()
    {
        Bars();
        ActivityPages();
        SignUpPages();
        ContestPages();
        ShowBigPicture();
    }

    static void Bars()
    {
        TopBar("SearchActivityTopBar", go =>
        {
            var bar = go.AddComponent<SearchActivityTopBar>();
            bar.input = Input(go, "Input");
            bar.searchBtn = Button(go, "Search");
        });
        // the detail takes the star from the bar's first child
        TopBar("CollectionTopBar", go => Child(go, "Star", typeof(BoxCollider), typeof(UISprite), typeof(CollectionTopBar)));
        // the user search box of the entrant, vote and works pages
        TopBar("TopInputSearchUser", go =>
        {
            var menu = go.AddComponent<TopInputSearchMenu>();
            // The Input child gets a widget, a collider and the UIInput. The chained assignment
            // below makes one KeyWord label serve as both the input's label and the menu's
            // KeyWord.
            var input = Child(go, "Input", typeof(UIWidget), typeof(BoxCollider), typeof(UIInput)).GetComponent<UIInput>();
            menu.KeyWord = input.label = Label(input.gameObject, "KeyWord");
            menu.TitleMsg = Label(go, "Title");
            // Msg is kept as a bare GameObject, with no label or sprite of its own.
            menu.Msg = Child(go, "Msg");
        });
        // the works type tabs (pictures, videos, texts)
        TopBar("XuanshouZuopinTopControl", go => go.AddComponent<TopTabControlScript>().tabs = WorkTabs(go));
        // This one line builds the Apply button, stores it as applyBtn on the new
        // ActivityDetailsBottom, and puts a "text" label under it.
        BottomBar("ActivityDetailsBottom", go => Label(go.AddComponent<ActivityDetailsBottom>().applyBtn = Button(go, "Apply"), "text"));
        BottomBar("ActivitySignUpBottom", go =>
        {
            var bar = go.AddComponent<ActivitySignUpBottom>();
            bar.signBtn = Button(go, "Sign");
            Label(bar.signBtn, "name");
            // PayAndSignup groups the amount label and the pay button, apart from the plain sign
            // button above it.
            bar.PayAndSignup = Child(go, "PayAndSignup");
            bar.amount = Label(bar.PayAndSignup, "Amount");
            bar.btn = Button(bar.PayAndSignup, "Pay");
            Label(bar.btn, "name");
        });
        BottomBar("ActivityUploadWorkBottom", go =>
        {
            var bar = go.AddComponent<ActivityUploadWorkBottom>();
            bar.onlyUplaodBtn = Button(go, "Upload");
            // The plain Upload button and the PayAndUpload group each hold an upload button, so
            // the bar keeps both, as onlyUplaodBtn and as uploadbtn.
            bar.payAndUpload = Child(go, "PayAndUpload");
            bar.amount = Label(bar.payAndUpload, "Amount");
            bar.uploadbtn = Button(bar.payAndUpload, "Upload");
            bar.paybtn = Button(bar.payAndUpload, "Pay");
        });
        // the entrant's detail: child 0 holds the share button, child 1 is the vote button
        BottomBar("Activity_XuanshouXiangqin_BottomBar", go =>
        {
            // Neither button is stored in a field and no script is added; Share is a plain child
            // with its Btn button inside.
            Button(Child(go, "Share"), "Btn");
            Label(Button(go, "Vote"), "Label");
        });
        BottomBar("VoteBottom", go =>
        {
            var bar = go.AddComponent<VoteBottom>();
            // Item holds the vote count and rank labels.
            bar.Item = Child(go, "Item");
            bar.Label_num = Label(bar.Item, "Num");
            bar.Label_rank = Label(bar.Item, "Rank");
        });
        BottomBar("BottomSendMessageCtrl", go =>
        {
            var bar = go.AddComponent<BottomSendMessageCtrl>();
            // Two send buttons are built, sendButton and sendButtonBlue, and both are kept on
            // BottomSendMessageCtrl.
            bar.inputLabel = Input(go, "Input");
            bar.sendButton = Button(go, "Send");
            bar.sendButtonBlue = Button(go, "SendBlue");
        });
    }

    /// <summary>The types, a type's list in the city, the detail, its news timeline and its sponsor.</summary>
    static void ActivityPages()
    {
        // eight type slots; the types the server has are put in fixed ones and renamed by id
        Page("Activity/ActivityMainPage", typeof(ActivityMainPage), YXPageType.Normal, page =>
        {
            // The eight children are Type0 to Type7, each a texture with a collider, and
            // listTexture keeps them in that index order.
            page.GetComponent<ActivityMainPage>().listTexture = Enumerable.Range(0, 8)
                .Select(i => Child(page, "Type" + i, typeof(UITexture), typeof(BoxCollider)).GetComponent<UITexture>()).ToList();
        });
        Page("ActivityListPage", typeof(ActivityListPage), YXPageType.SubPage, page =>
        {
            var p = page.GetComponent<ActivityListPage>();
            // The list gets its empty-result UI from Empty(), and the page keeps only the list's
            // GameObject.
            var list = List<ActivityItemUIList>(page, 287);
            list.searchResultEmptyUi = Empty();
            p.listContainer = list.gameObject;
            p.labelEmpty = Label(page, "Bottom").gameObject;
            // The row template comes from ActivityRow, the same public builder other lists use.
            p.listItemContainer = ActivityRow();
        });
        Page("ActivityDetail/ActivityDetail2", typeof(ActivityDetail2), YXPageType.SubPage, page =>
        {
            // A UIWidget is added to the page object itself before its fields are filled.
            page.AddComponent<UIWidget>();
            var d = page.GetComponent<ActivityDetail2>();
            d.img = Child(page, "Img", typeof(UITexture)).GetComponent<UITexture>();
            d.imgs = Child(page, "Imgs", typeof(UITexture)).GetComponent<UITexture>();
            d.actName = Label(page, "ActName");
            // orgName is a Jump button, so tapping the sponsor's name reaches PubilcPageJump; the
            // label under that button holds the name.
            d.orgName = Label(Jump(page, "orgName"), "Label");
            d.address = Label(page, "Address");
            d.price = Label(page, "Price");
            d.applyState = Label(page, "Phase");
            d.actYear = Label(page, "Age");
            d.clickNum = Label(page, "Click");
            d.shareNum = Label(page, "Share");
            d.collectionNum = Label(page, "Collect");
            // The Dian marker under the news button holds the newcount label and starts hidden.
            d.dian = Child(Jump(page, "news"), "Dian");
            Label(d.dian, "newcount");
            d.dian.SetActive(false);
            // comment, joinUser and works are Jump buttons with no field of their own; the page
            // sees them only through PubilcPageJump and the button's name.
            foreach (var name in new[] { "comment", "joinUser", "works" })
            {
                Jump(page, name);
            }
            // the first stage's label; the others are copies of it below
            d.timePrefab = Label(Child(page, "Times"), "Time").gameObject;
            // The stage label's own "time" child starts hidden.
            Label(d.timePrefab, "time").gameObject.SetActive(false);
            d.activityInfo = Child(page, "Info", typeof(UISprite)).GetComponent<UISprite>();
            // Both ActCell templates start inactive: Similar here and Acts on the sponsor page.
            d.similarActPrefab = ActCell(page, "Similar");
            d.similarRecommend = Child(page, "SimilarBg", typeof(UISprite)).GetComponent<UISprite>();
            d.Vote = Button(page, "Vote");
            d.tel = Button(page, "Tel");
            d.picAndTex = Button(page, "PicAndTex");
        });
        Page("Activity/ActivityTimer/ActivityTimerShaft", typeof(ActivityTimerShaft), YXPageType.SubPage, page =>
        {
            var t = page.GetComponent<ActivityTimerShaft>();
            t.timerShaftUIList = List<TimerShaftUIList>(page, 185, direct: true);
            t.Details = Button(page, "Details");
            // One item per row. The item holds ItemValue (title, details, picture) and
            // ItemTimerShaft (day and month), and the row gets TimerShaftItemClick and ItemInfo.
            t.ItemPrefab = Row(1, item =>
            {
                var value = Child(item, "ItemValue");
                Label(value, "Title");
                Label(value, "Details");
                Child(value, "Img", typeof(UITexture));
                var shaft = Child(item, "ItemTimerShaft");
                Label(shaft, "day");
                Label(shaft, "month");
            }, 170, typeof(TimerShaftItemClick), typeof(ItemInfo));
            var info = t.ItemPrefab.GetComponent<ItemInfo>();
            // Select is made after Row returns, so it sits on the row itself and starts hidden,
            // while UnSelect stays shown.
            info.Select = Child(t.ItemPrefab, "Select");
            info.Select.SetActive(false);
            info.UnSelect = Child(t.ItemPrefab, "UnSelect");
        });
        Page("Org/OrgDetail2.0/SponsorDetail", typeof(SponsorDetail), YXPageType.SubPage, page =>
        {
            var s = page.GetComponent<SponsorDetail>();
            s.address = Label(page, "Address");
            // The tel field is the Number label inside the Tel button, not the button itself.
            s.tel = Label(Button(page, "Tel"), "Number");
            s.sponsorIntro = Label(page, "Intro");
            s.itemBg = Child(page, "Bg", typeof(UISprite)).GetComponent<UISprite>();
            s.actItemPrefab = ActCell(page, "Acts");
        });
    }

    /// <summary>A button of the detail that PubilcPageJump tells apart by name: a tap sends it the button.</summary>
    static GameObject Jump(GameObject page, string name)
    {
        // UIButtonMessage is NGUI's script that calls functionName on target, and every Jump
        // button points at the page it was built on.
        var button = Button(page, name, typeof(UIButtonMessage));
        var message = button.GetComponent<UIButtonMessage>();
        message.target = page;
        message.functionName = "PubilcPageJump";
        return button;
    }

    /// <summary>An activity row (the activity lists of the app and of my page): its texts, star and picture.</summary>
    public static GameObject ActivityRow()
    {
        // One cell per row. The cell's labels, star and picture are named children and are not
        // kept in fields here.
        return Row(1, item =>
        {
            item.AddComponent<PreFabClickParamScript>();
            foreach (var name in new[] { "ActivityName", "LabelState", "LabelVarName", "LabelVarContent", "LabelShipin", "LabelRest", "LabeTime" })
            {
                Label(item, name);
            }
            Child(item, "SpriteStar", typeof(UISprite));
            Child(item, "Img", typeof(UITexture));
        });
    }

    /// <summary>An activity cell (SimilarActItemInfo) in its own container, hidden until filled.</summary>
    static GameObject ActCell(GameObject page, string container)
    {
        // The cell is the child Act, with a collider and a widget, inside a new container child
        // whose name the caller gives.
        var go = Child(Child(page, container), "Act", typeof(BoxCollider), typeof(UIWidget));
        var cell = go.AddComponent<SimilarActItemInfo>();
        cell.Img = Child(go, "Img", typeof(UITexture)).GetComponent<UITexture>();
        cell.ActName = Label(go, "Name");
        cell.ActTime = Label(go, "Time");
        cell.ActState = Label(go, "State");
        cell.ActNews = Label(go, "News");
        cell.ActVideo = Label(go, "Video");
        go.SetActive(false);
        return go;
    }

    /// <summary>The sign-up form with its pickers (sex, speciality, birthday wheels), the venue list and the works upload.</summary>
    static void SignUpPages()
    {
        Page("Activity/ActivitySignUp/ActivitySignUp", typeof(ActivitySignUp), YXPageType.SubPage, page =>
        {
            var s = page.GetComponent<ActivitySignUp>();
            // a form row: row -> field (input or picker) -> value label; rows the activity does not ask are hidden
            UILabel Field(string name, bool input, bool shown)
            {
                var row = Child(page, name, typeof(UILabel));
                // Rows the caller passes false for start inactive.
                row.SetActive(shown);
                return input ? Input(row, "Input").label : Label(Button(row, "Select"), "Value");
            }
            s.stuName = Field("Name", true, true);
            s.sex = Field("Sex", false, true);
            s.selectSex = s.sex.transform.parent.gameObject;
            s.brithdy = Field("Birthday", false, true);
            s.selectBrithdy = s.brithdy.transform.parent.gameObject;
            s.contact = Field("Contact", true, true);
            s.height = Field("Height", true, false);
            s.city = Field("City", true, false);
            s.speciality = Field("Speciality", false, false);
            s.selectSpeciality = s.speciality.transform.parent.gameObject;
            s.idNum = Field("IdNum", true, false);
            s.QQ = Field("QQ", true, false);
            s.mail = Field("Mail", true, false);
            s.introduction = Field("Introduction", true, false);
            s.teaName = Field("TeaName", true, false);
            s.teaContact = Field("TeaContact", true, false);
            s.teaWork = Field("TeaWork", true, false);
            s.fax = Field("Fax", true, false);
            // From the Fax label, parent is the first Input and parent.parent is the Fax row. So
            // FaxInputInit lands on the row, with the first input as fax1, and two more inputs,
            // Fax2 and Fax3, are created beside it.
            var fax = s.fax.transform.parent.parent.gameObject.AddComponent<FaxInputInit>();
            fax.fax1 = s.fax.transform.parent.GetComponent<UIInput>();
            fax.fax2 = Input(fax.gameObject, "Fax2");
            fax.fax3 = Input(fax.gameObject, "Fax3");
            s.postcode = Field("Postcode", true, false);
            s.place = Field("Place", false, false);
            s.selectPlace = s.place.transform.parent.gameObject;
            s.leftWorkNumLabel = Label(page, "LeftWorkNum");
            s.uploadWork = Button(page, "UploadWork");
            s.itemViewContainer = Child(page, "Previews");
            // The preview template is built with a null parent, apart from the page tree, and is
            // kept in previewWorkItemPrefab.
            s.previewWorkItemPrefab = Asset(null, "PreviewWork", go =>
            {
                var preview = go.AddComponent<previewWorkItem>();
                preview.previewTexture = Child(go, "Preview", typeof(UITexture)).GetComponent<UITexture>();
                preview.titleLabel = Label(go, "Title");
            }, typeof(UIWidget), typeof(BoxCollider));
            // The mask and the sex chooser both start hidden.
            s.mask = Child(page, "Mask", typeof(UIWidget));
            s.mask.SetActive(false);
            s.showSex = Child(page, "ShowSex");
            // Each sex choice is a label with a collider added to its GameObject, so NGUI can
            // deliver taps to it.
            Label(s.showSex, "Male", "男").gameObject.AddComponent<BoxCollider>();
            Label(s.showSex, "Female", "女").gameObject.AddComponent<BoxCollider>();
            s.showSex.SetActive(false);
            // A custom field's template keeps its name label and the label of the Input under
            // Content.
            s.customRegFieldPrefab = Asset(null, "CustomRegField", go =>
            {
                var custom = go.AddComponent<CustomRegField>();
                custom.fieldNameLabel = Label(go, "Name");
                custom.fieldContent = Input(Child(go, "Content"), "Input").label;
            }, typeof(UILabel));
            s.showSpecialityPrefab = Asset(null, "SelectAdvantage", go =>
            {
                var advantage = go.AddComponent<SelectAdvantage>();
                advantage.Grid = Child(go, "Grid", typeof(UIGrid));
                // The speciality chooser holds a UIGrid child and its own item template,
                // Profession, which is a label with a collider.
                advantage.ItemPrefab = Asset(null, "Profession", item => Label(item, "Label"), typeof(BoxCollider));
            });
            // The birthday picker uses Wheels as its builder.
            s.showBrithdyPrefab = Asset(null, "SelectBrithday", Wheels);
        });
        Page("Activity/InterviewPlace/InterviewPlaceList", typeof(InterviewPlaceList), YXPageType.SubPage, page =>
        {
            var p = page.GetComponent<InterviewPlaceList>();
            p.placeUIList = List<PlaceUIList>(page, 183, direct: true);
            // Each place row holds name, address and distance labels and a renzheng sprite, with
            // ItemInfo and a collider on the row.
            p.PlaceItem = Row(1, item =>
            {
                foreach (var name in new[] { "Name", "Address", "Distance" })
                {
                    Label(item, name);
                }
                Child(item, "renzheng", typeof(UISprite));
            }, 170, typeof(ItemInfo), typeof(BoxCollider));
            // PlaceItemClick and its background sprite go on the row after Row returns.
            var click = p.PlaceItem.AddComponent<PlaceItemClick>();
            click.ItemBG = p.PlaceItem.AddComponent<UISprite>();
            click.Mask = Child(p.PlaceItem, "Mask", typeof(UITexture)).GetComponent<UITexture>();
            // The path Item0/Address finds the Address label inside the row's first cell, where
            // the Row callback put it.
            click.Name = click.Address = click.Distance = p.PlaceItem.transform.Find("Item0/Address").GetComponent<UILabel>();
            click.Map = click.Line = click.ItemBG;
        });
        Page("Activity/ActivitySignUp/UploadWork", typeof(UploadWork), YXPageType.SubPage, page =>
        {
            var u = page.GetComponent<UploadWork>();
            u.workNumInfoLabel = Label(page, "WorkNum");
            u.workItemContainer = Child(page, "Works");
            // Each upload slot has add and delete buttons, a title input, a preview and a progress
            // label. It also has a Text child holding content and title inputs and a Hide label.
            u.uploadWorkItemPrefab = Asset(null, "UploadWorkItem", go =>
            {
                var item = go.AddComponent<UploadWorkItem>();
                item.uploadBtn = Button(go, "Add");
                item.deleteBtn = Button(go, "Delete");
                item.title = Input(go, "Title");
                item.previewTexture = Child(go, "Preview", typeof(UITexture)).GetComponent<UITexture>();
                item.sliderLabel = Label(go, "Progress");
                item.uploadText = Child(go, "Text");
                item.content = Input(item.uploadText, "Content");
                item.texttitle = Input(item.uploadText, "TextTitle");
                item.hideLabel = Label(item.uploadText, "Hide");
            }, typeof(UIWidget), typeof(BoxCollider));
            // The image source chooser keeps its three buttons under Btns, plus a mask with a
            // widget and a collider.
            u.selectImgSourcePrefab = Asset(null, "SelectImgSource", go =>
            {
                var source = go.AddComponent<SelectImgSource>();
                source.Btns = Child(go, "Btns");
                source.openAlbum = Button(source.Btns, "Album");
                source.openFileManage = Button(source.Btns, "Files");
                source.cancelBtn = Button(source.Btns, "Cancel");
                source.Mask = Child(go, "Mask", typeof(UIWidget), typeof(BoxCollider)).GetComponent<UIWidget>();
            });
        });
    }

    /// <summary>The birthday picker: three wheels (year, month, day) and a confirm button.</summary>
    public static void Wheels(GameObject go)
    {
        // The SelectBrithday script sits on the picker root; each wheel below is a separate child
        // view with its own SlideSelect.
        var picker = go.AddComponent<SelectBrithday>();
        SlideSelect Wheel(string name, int min, int max, float x)
        {
            // Each wheel is a panel with a vertical scroll view, a Grid child and an Item
            // template. The template has a collider and UIDragScrollView, so dragging an item
            // drags the view.
            var view = Child(go, name, typeof(UIPanel), typeof(UIScrollView));
            view.GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
            var grid = Child(view, "Grid");
            var wheel = view.AddComponent<SlideSelect>();
            wheel.Grid = grid;
            wheel.Item = Child(grid, "Item", typeof(BoxCollider), typeof(UIDragScrollView));
            Label(wheel.Item, "Label");
            // Target is a child of the picker root, not of the view, and is placed at the wheel's
            // x.
            wheel.Target = Child(go, name + "Target");
            wheel.Target.transform.localPosition = new Vector3(x, 0, 0);
            wheel.MinNum = min;
            wheel.MaxNum = max;
            // For Year this gives 2025 - 1950 + 2 = 77, for Month 12 - 1 + 2 = 13, and for Day 31
            // - 1 + 2 = 32.
            wheel.ItemCount = max - min + 2;
            wheel.ItemHight = 60;
            // placed after its children are made (a child keeps its world position when parented)
            view.transform.localPosition = new Vector3(x, 0, 0);
            return wheel;
        }
        // The three wheels sit at x -200, 0 and 200, so year, month and day read left to right.
        picker.Year = Wheel("Year", 1950, 2025, -200);
        picker.Month = Wheel("Month", 1, 12, 0);
        picker.Day = Wheel("Day", 1, 31, 200);
        picker.ConfirmBtn = Button(go, "Confirm");
    }

    /// <summary>The contest: votes, comments, all works, the entrants and an entrant's detail.</summary>
    static void ContestPages()
    {
        Page("VotePage", typeof(VotePage), YXPageType.SubPage, page =>
        {
            var p = page.GetComponent<VotePage>();
            // The vote list gets its empty UI but is not kept in a field; only the Bottom label
            // is.
            List<VoteUIList>(page, 183).searchResultEmptyUi = Empty();
            p.emptylabel = Label(page, "Bottom");
            p.VotePrefab = Row(1, item =>
            {
                var v = item.AddComponent<VotePageItem>();
                v.Photo = Child(item, "Photo", typeof(UITexture), typeof(BoxCollider)).GetComponent<UITexture>();
                v.lab_name = Label(item, "Name");
                v.lab_voteNum = Label(item, "Votes");
                v.lab_ranking = Label(item, "Rank");
                v.btn_vote = Button(item, "Vote");
                // lab_Opus keeps the Works label's GameObject and gets a collider so the label can
                // take taps.
                v.lab_Opus = Label(item, "Works").gameObject;
                v.lab_Opus.AddComponent<BoxCollider>();
            });
        });
        Page("Activity/PinLunPage", typeof(Activity_Pinlun), YXPageType.SubPage, page =>
        {
            var p = page.GetComponent<Activity_Pinlun>();
            p.listContainer = List<PinlunList_UIList>(page, 183).gameObject;
            p.emptylabel = Label(page, "Bottom").gameObject;
            p.itemPrefabContainer = Row(1, item =>
            {
                // The photo is kept in a local so the content label's click script can hold it.
                var photo = Child(item, "Photo", typeof(UITexture), typeof(BoxCollider));
                Label(item, "LabelName");
                Label(item, "LabelFloorAndTime");
                var content = Label(item, "LabelContent").gameObject;
                content.AddComponent<BoxCollider>();
                content.AddComponent<PinLunLabelContentClick>().Photo = photo;
            });
        });
        Page("Activity_ZuopinPage", typeof(Activity_ZuopinPage), YXPageType.SubPage, page =>
        {
            var z = page.GetComponent<Activity_ZuopinPage>();
            z.listContainer = List<Activity_XuanshouZuopin_UIList>(page, 359).gameObject;
            z.emptyLabel = Label(page, "Bottom").gameObject;
            // Picture works use three cells a row and text works one, as WorkRow picks.
            z.zuopinPicItemContainer = WorkRow(false);
            z.zuopinTextItemContainer = WorkRow(true);
        });
        // 4 entrants a row
        Page("Activity/ParticipantUser", typeof(ParticipantUser), YXPageType.SubPage, page =>
        {
            var p = page.GetComponent<ParticipantUser>();
            p.participantUserUIList = List<ParticipantUserUIList>(page, 206, direct: true);
            p.ItemPrefab = Row(4, item =>
            {
                var c = item.AddComponent<ParticipantUserItemClick>();
                c.UserName = Label(item, "Name");
                c.Detail = Label(item, "Phase");
                c.Photo = Child(item, "Photo", typeof(UITexture), typeof(BoxCollider)).GetComponent<UITexture>();
            });
        });
        Page("Activity_XuanshouXiangqingPage", typeof(Activity_XuanshouXiangqinPage), YXPageType.SubPage, page =>
        {
            var x = page.GetComponent<Activity_XuanshouXiangqinPage>();
            // Info0 to Info8 give nine labels, kept in index order.
            x.initLabels = Enumerable.Range(0, 9).Select(i => Label(page, "Info" + i)).ToList();
            x.faceImg = Child(page, "Face", typeof(UITexture), typeof(BoxCollider)).GetComponent<UITexture>();
            x.activityButton = Button(page, "Activity");
            x.spaceButton = Button(page, "Space");
            // These are the same three tabs as the works top bar, built here on the page itself.
            x.tabControls = WorkTabs(page);
            // The entrant's detail uses the same list type and both row templates as the works
            // page.
            x.listContainer = List<Activity_XuanshouZuopin_UIList>(page, 359).gameObject;
            x.zuopinPictureItemContainer = WorkRow(false);
            x.zuopinTextItemContainer = WorkRow(true);
        });
    }

    /// <summary>The picture, video and text tabs of the works lists, each with its selected marker (child 0).</summary>
    static List<GameObject> WorkTabs(GameObject parent)
    {
        // Tabs come back in the order Pictures, Videos, Texts, and each is a label with a
        // collider.
        return new[] { "Pictures", "Videos", "Texts" }.Select(name =>
        {
            var tab = Child(parent, name, typeof(UILabel), typeof(BoxCollider));
            Child(tab, "Selected");
            return tab;
        }).ToList();
    }

    /// <summary>A works row: three pictures, or one text work with its author's face.</summary>
    static GameObject WorkRow(bool text)
    {
        // Trace for text = true: one cell, the Img under a Face child, and each of the three
        // labels gets a collider. For false: three cells, with the Img directly on the cell and no
        // label colliders.
        return Row(text ? 1 : 3, item =>
        {
            Child(text ? Child(item, "Face") : item, "Img", typeof(UITexture), typeof(BoxCollider));
            foreach (var name in new[] { "LabelPlayerName", "LabelTitle", "LabelLiulanCishu" })
            {
                var label = Label(item, name);
                if (text)
                {
                    label.gameObject.AddComponent<BoxCollider>();
                }
            }
        });
    }

    /// <summary>
    /// The picture viewer (PagePrefabs/ShowBigPicturePrefab, not a page) that ObletroTool.ShowBigPicture adds over the
    /// frame: the picture, the download progress, and a collider on the whole, as a tap anywhere closes it.
    /// </summary>
    static void ShowBigPicture()
    {
        // The viewer is registered by path with Asset rather than Page, and the UIWidget and
        // BoxCollider passed here go on its root.
        Asset("PagePrefabs/ShowBigPicturePrefab", go =>
        {
            var viewer = go.AddComponent<ShowBigPicturePrefab>();
            viewer.picture = Child(go, "Picture", typeof(UITexture)).GetComponent<UITexture>();
            viewer.processLabel = Label(go, "Process");
        }, typeof(UIWidget), typeof(BoxCollider));
    }
}
