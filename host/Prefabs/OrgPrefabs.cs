using System;
using System.Linq;
using UnityEngine;
using static Prefab;

/// <summary>
/// The organisation module's prefabs: the organisation's detail, reviews and consultation booking, the course and
/// discount-course detail, the trial-lesson detail and the enrolment form, with the collect button and bottom bar
/// they add and the rows they hold. Each holds only what its script looks up.
/// </summary>
public static class OrgPrefabs
{
    public static void Register()
    {
        // the collect button: its script on child 0, which the pages look up
        TopBar("TopBtnCollection", go => Button(go, "Btn", typeof(TopBtnCollection)).GetComponent<UISprite>().spriteName = "图标-试听-未收藏");
        BottomBar("OrgDetailsBottom", go =>
        {
            var bar = go.AddComponent<OrgDetailsBottom>();
            foreach (var side in new[] { "left", "right" })
            {
                var button = Button(go, side, typeof(UIButton));
                Set(bar, f => f.EndsWith("Label") ? Label(button, "Label") : button, side + "Button", side + "ButtonLabel");
                button.GetComponent<UIButton>().onClick.Add(new EventDelegate(bar, side == "left" ? "Phone" : "Hint"));
            }
        }, typeof(UIWidget));

        Detail();
        Comments();
        Page("Org/OrgDetail2.0/ConSultation", typeof(ConSulatation), YXPageType.SubPage, go =>
            Set(go.GetComponent<ConSulatation>(), f => f == "Confirm" ? Button(go, f) : (object)Input(go, f).label, "Name", "Tel", "Confirm"));
        Course("Org/CourseDetail2.0/CourseDetail2.0", OrgCourseDetail2.CourseType.Kechen);
        Course("TehuiKechenXiangqin_Page", OrgCourseDetail2.CourseType.TehuiKechen);
        Audition();
        Page("Org/ApplyOrg/ApplyOrg", typeof(ApplyOrg), YXPageType.SubPage, go =>
        {
            var page = go.GetComponent<ApplyOrg>();
            Set(page, f => Input(go, f).label, "Name", "Sex", "Phone", "Year");
            // the birthday and speciality are labels that their pickers fill
            Set(page, f => Label(go, f), "Brithdy", "Advantage");
            Set(page, f => Button(go, f), "selectSex", "selectAdvantage", "selectBrithdy");
            page.showAdvantage = MinePrefabs.AdvantagePicker(go, page.Advantage);
            page.showBrithdy = MinePrefabs.BirthdayPicker(go, page.Brithdy);
            page.Time = Label(Child(go, "TimeRow"), "Time");
            page.showSex = Child(go, "ShowSex");
            // the choices: SetSex reads the tapped one's label
            Label(page.showSex, "Man", "男").gameObject.AddComponent<BoxCollider>();
            Label(page.showSex, "Woman", "女").gameObject.AddComponent<BoxCollider>();
            page.showSex.SetActive(false);
            page.apply = Button(go, "Apply", typeof(UIButton));
            page.apply.GetComponent<UIButton>().onClick.Add(new EventDelegate(page, "Apply"));
        });
    }

    /// <summary>Sets the named public fields of target to what make builds for each name.</summary>
    static void Set(object target, Func<string, object> make, params string[] fields)
    {
        foreach (var f in fields) target.GetType().GetField(f).SetValue(target, make(f));
    }

    /// <summary>A rating of five stars, each with its lit overlay "start_y".</summary>
    public static SelectStar Rating(GameObject parent, string name, bool canSelect)
    {
        var rating = Child(parent, name).AddComponent<SelectStar>();
        rating.canSelect = canSelect;
        rating.stars = Enumerable.Range(0, 5).Select(i =>
        {
            var star = Button(rating.gameObject, "Star" + i);
            Child(star, "start_y", typeof(UISprite)).SetActive(false);
            return star;
        }).ToList();
        return rating;
    }

    /// <summary>A tab panel: a clipped child with its grid (the detail pages' tabs hold their lists so).</summary>
    static void Panel(GameObject parent, string name)
    {
        Child(Child(parent, name, typeof(UIPanel)), "Grid", typeof(UIGrid));
    }

    /// <summary>
    /// Org/OrgDetail2.0/OrgDetail2.0: header, rating, badges, three tabs (child 1 the courses, child 2 the discount
    /// courses), albums, and the course, discount-course and badge prefabs.
    /// </summary>
    static void Detail()
    {
        Page("Org/OrgDetail2.0/OrgDetail2.0", typeof(OrgDetail2), YXPageType.SubPage, go =>
        {
            var page = go.AddComponent<UIWidget>().GetComponent<OrgDetail2>();
            Set(page, f => Button(go, f), "Comment", "environment", "teachers", "activity", "helpText");
            Set(page, f => Label(go, f), "orgName", "addr", "click", "orgbrief");
            page.photo = Child(go, "photo", typeof(UITexture)).GetComponent<UITexture>();
            // the page's listener (GoStudyIn sets the jump's path) hears the tap before PageJumpOnClick jumps
            page.StudyIn = Button(go, "StudyIn", typeof(UIEventListener), typeof(PageJumpOnClick));
            Child(page.helpText, "Text", typeof(UILabel)).SetActive(false);
            page.Tab = Child(go, "Tab", typeof(TabPrefbs));
            for (int i = 0; i < 3; i++) Panel(page.Tab, "Tab" + i);
            page.Stars = Child(go, "Stars");
            page.Stars.AddComponent<SetStarts>().startList = Rating(page.Stars, "List", false).stars;
            page.addressObj = Child(go, "Address");
            page.Grid = Child(go, "Badges", typeof(UIGrid));
            page.VIP = Child(go, "Vip", typeof(UISprite));
            page.VIP.SetActive(false);
            page.Hui = Asset(null, "Hui", null, typeof(UISprite));
            page.Star = Asset(null, "Star", null, typeof(UISprite));
            // children in the order the page reads them: picture, name, address, views, discount badge
            page.CourseItem = Asset(null, "CourseItem", item =>
            {
                Child(Child(item, "Pic"), "Texture", typeof(UITexture));
                Label(item, "Name");
                Label(Child(item, "Addr"), "Label");
                Label(item, "Click");
                Child(item, "Hui", typeof(UISprite)).SetActive(false);
                Button(item, "bg", typeof(PageJumpOnClick));
                Label(Child(item, "SpriteMap"), "Addr");
            }, typeof(UIWidget));
            page.tehuiKechenPrefab = Asset(null, "TehuiKechenItem", item =>
            {
                Child(item, "TextureKechen", typeof(UITexture));
                Child(item, "SpriteRenzhenFlag", typeof(UISprite));
                foreach (var l in new[] { "LabelKechenName", "LabelPrice", "LabelYouhuiDescription", "LabelNumSee", "LabelDistance" }) Label(item, l);
            }, typeof(UIWidget), typeof(BoxCollider));
            page.Album = Enumerable.Range(0, 3).Select(i => Child(go, "Album" + i, typeof(UITexture)).GetComponent<UITexture>()).ToArray();
        });
    }

    /// <summary>Mine1.0/OrgComment: the review box with four ratings, the three tabs, the list and its review row.</summary>
    static void Comments()
    {
        Page("Mine1.0/OrgComment", typeof(OrgConmment), YXPageType.SubPage, go =>
        {
            var page = go.GetComponent<OrgConmment>();
            page.Comment = Input(go, "Comment");
            Set(page, f => Button(go, f), "Confirm", "ConfirmDisabled", "GoodTab", "NormalTab", "BadTab");
            page.Tabs = new[] { page.GoodTab, page.NormalTab, page.BadTab };
            foreach (var tab in page.Tabs)
            {
                Child(tab, "Normal", typeof(UISprite));
                Child(tab, "Selected", typeof(UISprite));
            }
            page.TabLabel = page.Tabs.Select(t => Label(t, "Label")).ToArray();
            Set(page, f => Rating(go, f, true), "environment", "service", "quality", "valueOfMonety");
            var list = List<UIWidget>(go, 350);
            page.bodyScrollView = list.transform.parent.GetComponent<UIScrollView>();
            page.listContainer = list.gameObject;
            page.lowEmptyGameObject = Child(go, "Low");
            page.CommentItemPrefab = Asset(null, "CommentItem", item =>
            {
                var ci = item.GetComponent<CommentItem>();
                ci.CommentLabel = Child(item, "Content", typeof(UILabel), typeof(BoxCollider), typeof(UIDragScrollView)).GetComponent<UILabel>();
                ci.HeadPhoto = Child(item, "Head", typeof(UITexture), typeof(BoxCollider)).GetComponent<UITexture>();
                ci.Name = Label(item, "Name");
                Set(ci, f => Rating(item, f, false), "environment", "service", "quality", "valueOfMonety");
            }, typeof(UIWidget), typeof(CommentItem), typeof(ItemDragScrollView));
        });
    }

    /// <summary>
    /// A course's detail page (OrgCourseDetail2 of the type): labels, photo, the "Hui" badge (shown from the start on
    /// a discount course, by the page on a plain one), the text box, two tabs (child 1 the students) and the student row.
    /// </summary>
    static void Course(string path, OrgCourseDetail2.CourseType type)
    {
        Page(path, typeof(OrgCourseDetail2), YXPageType.SubPage, go =>
        {
            var page = go.AddComponent<UIWidget>().GetComponent<OrgCourseDetail2>();
            page.pageType = type;
            Set(page, f => Label(go, f), "Name", "AdjustAge", "Price", "ClassNumbers", "Click", "TeachInfo", "ClassGoodness",
                "ClassFavorable", "labelOrgName", "labelOldPrice", "labelYouhuiDescription");
            page.labelOrgName.gameObject.AddComponent<BoxCollider>();
            page.Hui = Child(go, "Hui", typeof(UISprite));
            page.Hui.SetActive(type == OrgCourseDetail2.CourseType.TehuiKechen);
            page.photo = Child(go, "Photo", typeof(UITexture)).GetComponent<UITexture>();
            page.Text = Button(go, "Text");
            Child(page.Text, "Full", typeof(UILabel)).SetActive(false);
            page.Tab = Child(go, "Tab", typeof(TabPrefbs));
            Panel(page.Tab, "Tab0");
            Panel(page.Tab, "Tab1");
            // a student row: name, rank, level, head picture, then the child whose name keeps the person id
            page.StudentItem = Asset(null, "StudentItem", item =>
            {
                foreach (var l in new[] { "Name", "Rank", "Lv" }) Label(item, l);
                Child(Child(item, "Head"), "Texture", typeof(UITexture), typeof(BoxCollider));
                foreach (var c in new[] { "Sex", "Age", "PersonId" }) Child(item, c);
            }, typeof(UIWidget));
        });
    }

    /// <summary>
    /// Org/OrgFree/OrgFree: the trial lesson's detail (AuditionDetail): labels, address, the background sprite that
    /// stretches to the text, the teachers' box with its teacher row, and the banner pictures.
    /// </summary>
    static void Audition()
    {
        Page("Org/OrgFree/OrgFree", typeof(AuditionDetail), YXPageType.SubPage, go =>
        {
            var page = go.GetComponent<AuditionDetail>();
            page.addressObj = Child(go, "Address");
            Set(page, f => Label(go, f), "orgName", "address", "sutForAge", "timePreCourse", "detail");
            page.courseSprite = Child(go, "CourseBg", typeof(UISprite)).GetComponent<UISprite>();
            page.teachers = Child(go, "Teachers", typeof(UISprite)).GetComponent<UISprite>();
            // a teacher row: picture, name, and its characteristics and aptitude in LabelControl's order
            page.teacherPrefab = Asset(null, "TeacherItem", item =>
            {
                Child(item, "Texture", typeof(UITexture));
                Label(item, "Label_TeacherName");
                item.GetComponent<LabelControl>().labels = new[] { Label(item, "Characteristics"), Label(item, "Aptitude") };
            }, typeof(UIWidget), typeof(LabelControl));
            page.bannarTexture = Enumerable.Range(0, 3).Select(i => Child(go, "Banner" + i, typeof(UITexture)).GetComponent<UITexture>()).ToArray();
        });
    }
}
