using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Harness;

/// <summary>
/// Prefabs of the activity jobs' tests (activities, sign-up and works, contest): the top and bottom bar children
/// those pages add and the page prefabs, each with the children and components their scripts look up.
/// </summary>
public static class ActivityPrefabs
{
    public static GameObject Bar(string folder, string name, Action<GameObject> build = null, params Type[] components)
    {
        return Harness.Asset("CommonPrefabs/" + folder + "/" + name, build, components);
    }

    public static GameObject Top(string name, Action<GameObject> build = null, params Type[] components)
    {
        return Bar("YXTopbar", name, build, components);
    }

    public static GameObject Bottom(string name, Action<GameObject> build = null, params Type[] components)
    {
        return Bar("YXBottombar", name, build, components);
    }

    public static GameObject Button(GameObject parent, string name, params Type[] more)
    {
        return Harness.Child(parent, name, new[] { typeof(BoxCollider), typeof(UISprite) }.Concat(more).ToArray());
    }

    /// <summary>A text field: an input (with collider) whose label is its first child.</summary>
    public static UIInput Input(GameObject parent, string name)
    {
        var go = Harness.Child(parent, name, typeof(UIWidget), typeof(BoxCollider), typeof(UIInput));
        var input = go.GetComponent<UIInput>();
        input.label = Label(go, "Label");
        return input;
    }

    /// <summary>The bars every page of these jobs adds: title, back (its script on child "Icon"), share, menu, city, bottom menu.</summary>
    public static void CommonBars()
    {
        Top("TopTitle", null, typeof(UILabel), typeof(TopTitle));
        Top("TopBtnBack", go => Harness.Child(go, "Icon", typeof(BoxCollider), typeof(TopBtnBack)));
        Top("TopShare", go => Harness.Child(go, "Icon", typeof(BoxCollider), typeof(TopShare)));
        Top("TopBtnMenu", null, typeof(BoxCollider), typeof(TopBtnMenu));
        Top("TopBtnCity", go =>
        {
            go.AddComponent<TopBtnCity>().lab = Label(go, "City");
            Harness.Child(go, "Icon", typeof(BoxCollider));
        });
        Bottom("BottomMenuBar", go =>
        {
            var bar = go.AddComponent<BottomMenuBar>();
            bar.labelList = new List<UILabel>();
            GameObject Item(string name)
            {
                var item = Harness.Child(go, name);
                bar.labelList.Add(Label(Harness.Child(item, "UnSelect"), "Label"));
                Harness.Child(item, "Btn", typeof(BoxCollider));
                bar.labelList.Add(Label(Harness.Child(item, "Select"), "Label"));
                item.transform.Find("Select").gameObject.SetActive(false);
                return item;
            }
            bar.goHome = Item("Home");
            bar.goHelper = Item("Helper");
            bar.goActivity = Item("Activity");
            bar.goMine = Item("Mine");
        });
    }

    /// <summary>The user search box of the entrant, vote and works pages; SetSearchClick is its search button.</summary>
    public static void SearchUserBar()
    {
        Top("TopInputSearchUser", go =>
        {
            var menu = go.AddComponent<TopInputSearchMenu>();
            var input = Harness.Child(go, "Input", typeof(UIWidget), typeof(BoxCollider), typeof(UIInput)).GetComponent<UIInput>();
            menu.KeyWord = input.label = Label(input.gameObject, "KeyWord");
            menu.TitleMsg = Label(go, "Title");
            menu.Msg = Harness.Child(go, "Msg");
        });
    }

    /// <summary>A clipped scroll view under parent holding the list object (type T with WrapC); direct: the list
    /// is parent's own child and scrolls with the page body.</summary>
    public static T List<T>(GameObject parent, int itemSize, bool direct = false) where T : UIList
    {
        if (direct)
        {
            var own = Harness.Child(parent, "List", typeof(T), typeof(WrapC));
            own.GetComponent<WrapC>().itemSize = itemSize;
            return own.GetComponent<T>();
        }
        var view = Harness.Child(parent, "ScrollView", typeof(UIPanel), typeof(UIScrollView));
        var panel = view.GetComponent<UIPanel>();
        panel.clipping = UIPanel.Clipping.SoftClip;
        panel.baseClipRegion = new Vector4(0, -500, 720, 1000);
        var list = Harness.Child(view, "List", typeof(T), typeof(WrapC));
        list.GetComponent<WrapC>().itemSize = itemSize;
        return list.GetComponent<T>();
    }

    /// <summary>A list row prefab: a container with `count` items built by `item`.</summary>
    public static GameObject Row(int count, Action<GameObject> item, params Type[] rowComponents)
    {
        using (EngineLoop.BuildingAssets())
        {
            var row = new GameObject("Row", rowComponents);
            for (int i = 0; i < count; i++)
            {
                var go = Harness.Child(row, "Item" + i, typeof(BoxCollider), typeof(UIWidget));
                go.transform.localPosition = new Vector3(i * 170, 0, 0);
                item(go);
            }
            return row;
        }
    }

    /// <summary>The empty-result view the lists add (a sprite holding a label).</summary>
    public static GameObject Empty()
    {
        using (EngineLoop.BuildingAssets())
        {
            var go = new GameObject("Empty", typeof(UISprite));
            Label(go, "Label");
            return go;
        }
    }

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

    /// <summary>
    /// ActivitySignUp ("Activity/ActivitySignUp/ActivitySignUp") and what it opens: its bottom bar, the pickers
    /// (sex, speciality, birthday wheels), the venue list page and the works pages.
    /// </summary>
    public static void SignUpPages()
    {
        Bottom("ActivitySignUpBottom", go =>
        {
            var bar = go.AddComponent<ActivitySignUpBottom>();
            bar.signBtn = Button(go, "Sign");
            Label(bar.signBtn, "name");
            bar.PayAndSignup = Harness.Child(go, "PayAndSignup");
            bar.amount = Label(bar.PayAndSignup, "Amount");
            bar.btn = Button(bar.PayAndSignup, "Pay");
            Label(bar.btn, "name");
        });
        Harness.Page("Activity/ActivitySignUp/ActivitySignUp", typeof(ActivitySignUp), YXPageType.SubPage, page =>
        {
            var s = page.GetComponent<ActivitySignUp>();
            // a form row: row -> field (input or picker) -> value label
            UILabel Row(string name, bool input, bool shown)
            {
                var row = Harness.Child(page, name, typeof(UILabel));
                row.SetActive(shown);
                if (input) return Input(row, "Input").label;
                return Label(Button(row, "Select"), "Value");
            }
            s.stuName = Row("Name", true, true);
            s.sex = Row("Sex", false, true);
            s.selectSex = s.sex.transform.parent.gameObject;
            s.brithdy = Row("Birthday", false, true);
            s.selectBrithdy = s.brithdy.transform.parent.gameObject;
            s.contact = Row("Contact", true, true);
            s.height = Row("Height", true, false);
            s.city = Row("City", true, false);
            s.speciality = Row("Speciality", false, false);
            s.selectSpeciality = s.speciality.transform.parent.gameObject;
            s.idNum = Row("IdNum", true, false);
            s.QQ = Row("QQ", true, false);
            s.mail = Row("Mail", true, false);
            s.introduction = Row("Introduction", true, false);
            s.teaName = Row("TeaName", true, false);
            s.teaContact = Row("TeaContact", true, false);
            s.teaWork = Row("TeaWork", true, false);
            s.fax = Row("Fax", true, false);
            var fax = s.fax.transform.parent.parent.gameObject.AddComponent<FaxInputInit>();
            fax.fax1 = s.fax.transform.parent.GetComponent<UIInput>();
            fax.fax2 = Input(fax.gameObject, "Fax2");
            fax.fax3 = Input(fax.gameObject, "Fax3");
            s.postcode = Row("Postcode", true, false);
            s.place = Row("Place", false, false);
            s.selectPlace = s.place.transform.parent.gameObject;
            s.leftWorkNumLabel = Label(page, "LeftWorkNum");
            s.uploadWork = Button(page, "UploadWork");
            s.itemViewContainer = Harness.Child(page, "Previews");
            s.previewWorkItemPrefab = new GameObject("PreviewWork", typeof(UIWidget), typeof(BoxCollider), typeof(previewWorkItem));
            var preview = s.previewWorkItemPrefab.GetComponent<previewWorkItem>();
            preview.previewTexture = Harness.Child(s.previewWorkItemPrefab, "Preview", typeof(UITexture)).GetComponent<UITexture>();
            preview.titleLabel = Label(s.previewWorkItemPrefab, "Title");
            s.mask = Harness.Child(page, "Mask", typeof(UIWidget));
            s.mask.SetActive(false);
            s.showSex = Harness.Child(page, "ShowSex");
            Label(s.showSex, "Male", "男").gameObject.AddComponent<BoxCollider>();
            Label(s.showSex, "Female", "女").gameObject.AddComponent<BoxCollider>();
            s.showSex.SetActive(false);
            s.customRegFieldPrefab = new GameObject("CustomRegField", typeof(UILabel), typeof(CustomRegField));
            var custom = s.customRegFieldPrefab.GetComponent<CustomRegField>();
            custom.fieldNameLabel = Label(s.customRegFieldPrefab, "Name");
            custom.fieldContent = Input(Harness.Child(s.customRegFieldPrefab, "Content"), "Input").label;
            s.showSpecialityPrefab = new GameObject("SelectAdvantage");
            var advantage = s.showSpecialityPrefab.AddComponent<SelectAdvantage>();
            advantage.Grid = Harness.Child(s.showSpecialityPrefab, "Grid", typeof(UIGrid));
            advantage.ItemPrefab = new GameObject("Profession", typeof(BoxCollider));
            Label(advantage.ItemPrefab, "Label");
            s.showBrithdyPrefab = Wheels();
        });
        Top("TopTitle", null, typeof(UILabel), typeof(TopTitle));
        Harness.Page("Activity/InterviewPlace/InterviewPlaceList", typeof(InterviewPlaceList), YXPageType.SubPage, page =>
        {
            var p = page.GetComponent<InterviewPlaceList>();
            p.placeUIList = List<PlaceUIList>(page, 183, true);
            p.PlaceItem = Row(1, item =>
            {
                foreach (var name in new[] { "Name", "Address", "Distance" }) Label(item, name);
                Harness.Child(item, "renzheng", typeof(UISprite));
            }, typeof(ItemInfo), typeof(BoxCollider));
            var click = p.PlaceItem.AddComponent<PlaceItemClick>();
            click.ItemBG = p.PlaceItem.AddComponent<UISprite>();
            click.Mask = Harness.Child(p.PlaceItem, "Mask", typeof(UITexture)).GetComponent<UITexture>();
            click.Name = click.Address = click.Distance = p.PlaceItem.transform.Find("Item0/Address").GetComponent<UILabel>();
            click.Map = click.Line = click.ItemBG;
        });
    }

    /// <summary>The birthday picker: three wheels (year, month, day) and a confirm button.</summary>
    static GameObject Wheels()
    {
        var go = new GameObject("SelectBrithday");
        var picker = go.AddComponent<SelectBrithday>();
        SlideSelect Wheel(string name, int min, int max, float x)
        {
            var view = Harness.Child(go, name, typeof(UIPanel), typeof(UIScrollView));
            view.GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
            var grid = Harness.Child(view, "Grid");
            var wheel = view.AddComponent<SlideSelect>();
            wheel.Grid = grid;
            wheel.Item = Harness.Child(grid, "Item", typeof(BoxCollider), typeof(UIDragScrollView));
            Label(wheel.Item, "Label");
            wheel.Target = Harness.Child(go, name + "Target");
            wheel.Target.transform.localPosition = new Vector3(x, 0, 0);
            wheel.MinNum = min;
            wheel.MaxNum = max;
            wheel.ItemCount = max - min + 2;
            wheel.ItemHight = 60;
            // placed after its children are made (a child keeps its world position when parented)
            view.transform.localPosition = new Vector3(x, 0, 0);
            return wheel;
        }
        picker.Year = Wheel("Year", 1990, 2020, -200);
        picker.Month = Wheel("Month", 1, 12, 0);
        picker.Day = Wheel("Day", 1, 31, 200);
        picker.ConfirmBtn = Button(go, "Confirm");
        return go;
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
