/*
 * Shows the detail page for one course in one of two variants, chosen by pageType. OnOpen stores
 * the id, makes the page nearly invisible and schedules DoPost. Its reply, CBOrgDetail, builds the
 * bars through init, fills the labels, asks for the apply state and requests the student list,
 * which STOrgDetail lays out as rows. The bottom bar's data dictionary is shared state: init seeds
 * it, CBOrgDetail adds title, amount and organization id, and ApplyStateSuccCallback rewrites its
 * order parameter type when it picks the buttons. UpdateInterface re-requests data for the
 * endpoint names it receives, and BeforeClose returns the names this page has collected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OrgCourseDetail2 : YXPage
{
    /// <summary>
    /// Kechen selects the layout with a yearly price bracket and the Hui badge; TehuiKechen selects
    /// the layout with amount, old price and discount text. The choice also sets the title, the
    /// bottom bar type and the analytics page type.
    /// </summary>
    public enum CourseType
    {
        Kechen,
        TehuiKechen
    }

    /// <summary>
    /// Never assigned in this class, so its value comes from outside; the enum default is Kechen.
    /// </summary>
    public OrgCourseDetail2.CourseType pageType;

    public GameObject Hui;

    public GameObject Text;

    public GameObject StudentItem;

    public GameObject Tab;

    public UITexture photo;

    public UILabel Name;

    public UILabel AdjustAge;

    public UILabel Price;

    public UILabel ClassNumbers;

    public UILabel Click;

    public UILabel TeachInfo;

    public UILabel ClassGoodness;

    public UILabel ClassFavorable;

    public GameObject topBtnCollection;

    public OrgDetailsBottom odb;

    /// <summary>
    /// Id from the page data. It is sent as courseId by DoPost and RequestApplyState, as activityId
    /// in the order parameter, and to the collection button.
    /// </summary>
    private long id;

    /// <summary>
    /// Filled from the reply's course record; the student-list requests use this value, not id.
    /// </summary>
    private long courseId;

    private UIWidget widget;

    private TopShare topShare;

    public UILabel labelOrgName;

    public UILabel labelOldPrice;

    public UILabel labelYouhuiDescription;

    /// <summary>
    /// Null until the detail reply arrives, so tapping the organization name before then does
    /// nothing.
    /// </summary>
    private long? orgId;

    /// <summary>
    /// Endpoint names that BeforeClose returns; UpdateInterface appends payment-related names to
    /// it.
    /// </summary>
    private List<string> interfaces;

    public override void OnOpen(Dictionary<string, object> data)
    {
        this.interfaces = new List<string>();
        base.EnabledScrollView(false);
        this.widget = base.GetComponent<UIWidget>();
        UIEventListener.Get(this.labelOrgName.gameObject).onClick = new UIEventListener.VoidDelegate(this.ClickToOrg);
        // The page stays almost invisible until CBOrgDetail sets alpha back to 1 after filling the
        // data.
        this.widget.alpha = 0.01f;
        this.id = (long)data["id"];
        base.AddTopBarChild("TopBtnBack");
        // Invoke finds DoPost by name after 0.3 seconds, so renaming that method silently breaks
        // the load.
        base.Invoke("DoPost", 0.3f);
    }

    /// <summary>
    /// Builds the top and bottom bars. It must run before the rest of CBOrgDetail, because that
    /// code uses odb and topShare, which are created here.
    /// </summary>
    public void init()
    {
        base.transform.parent.parent.GetComponent<UIScrollView>().enabled = false;
        this.topBtnCollection = base.AddTopBarChild("TopBtnCollection");
        this.odb = base.AddBottomBarChild("OrgDetailsBottom").GetComponent<OrgDetailsBottom>();
        // Both branches below add type and orderInfoPageParam, which CBOrgDetail and
        // ApplyStateSuccCallback later read back by key.
        this.odb.data = new Dictionary<string, object>();
        this.odb.data.Add("id", this.id);
        this.odb.SetCoursePage();
        if (this.pageType == OrgCourseDetail2.CourseType.TehuiKechen)
        {
            // The bar type is 3 here and 2 for the regular page; the order parameter type starts
            // at 2 in both branches.
            this.odb.data.Add("type", 3);
            base.AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("特惠课程详情");
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("activityId", this.id);
            dictionary.Add("type", 2);
            this.odb.data.Add("orderInfoPageParam", dictionary);
            this.Tab.transform.GetChild(1).GetComponent<UIPanel>().SetAnchor(this.odb.gameObject, 10, 80, -10, -537);
        }
        else
        {
            this.odb.data.Add("type", 2);
            Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
            dictionary2.Add("activityId", this.id);
            dictionary2.Add("type", 2);
            this.odb.data.Add("orderInfoPageParam", dictionary2);
            base.AddTopBarChild("TopTitle").GetComponent<TopTitle>().SetTitle("课程详情");
            this.Tab.transform.GetChild(1).GetComponent<UIPanel>().SetAnchor(this.odb.gameObject, 10, 80, -10, -465);
        }
        this.topShare = base.AddTopBarChild("TopShare").GetComponentInChildren<TopShare>();
        UIEventListener.Get(this.Text).onClick = new UIEventListener.VoidDelegate(this.ShowText);
        // The collection button is only shown to logged-in users, and its state is fetched with
        // the page id and the constant 4.
        if (UserAccountInformation.isLogin)
        {
            this.topBtnCollection.SetActive(true);
            this.topBtnCollection.transform.GetChild(0).GetComponent<TopBtnCollection>().GetCollectionState(this.id, 4);
        }
        else
        {
            this.topBtnCollection.SetActive(false);
        }
    }

    private void DoPost()
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("courseId", this.id);
        // CBOrgDetail hides this loading indicator before it does anything else.
        YXFrame.Instanse().ShowLoading(null, null, null, false);
        Http.Post<CourseBriefDetailModel>(string.Empty, "courseBrief/listInfo.do", dictionary, new Http.HttpRequestSuccCallback<CourseBriefDetailModel>(this.CBOrgDetail), new Http.HttpRequestFailCallback(this.FailCallback), new Http.HttpRequestErrorCallback(this.ErrCallback), false, null, 0.3f, this);
    }

    public void CBOrgDetail(CourseBriefDetailModel list)
    {
        // Analytics fire before the willBeClose check, so a page closed during loading still logs
        // the view and starts the view-time tracking that OnDestroy ends.
        if (this.pageType == OrgCourseDetail2.CourseType.Kechen)
        {
            ObletroTool.UmenEvent_liulanPage(this.id, "课程：" + list.cb.name, Umen_LiulanPage_PageType.KECHEN);
            ObletroTool.UmenEvent_liulanPageTime(this.id, "课程：" + list.cb.name, Umen_LiulanPage_PageType.KECHEN, true);
        }
        else if (this.pageType == OrgCourseDetail2.CourseType.TehuiKechen)
        {
            ObletroTool.UmenEvent_liulanPage(this.id, "特惠课程：" + list.cb.name, Umen_LiulanPage_PageType.TEHUIKECHEN);
            ObletroTool.UmenEvent_liulanPageTime(this.id, "特惠课程：" + list.cb.name, Umen_LiulanPage_PageType.TEHUIKECHEN, true);
        }
        YXFrame.Instanse().HideLoading();
        if (this.willBeClose)
        {
            return;
        }
        // init has to come before RequestApplyState, because the latter sets buttons on odb, which
        // init creates.
        this.init();
        this.RequestApplyState();
        this.topShare.shareType = ShareTypeEnum.Pic;
        this.topShare.title = "以前总被说隔壁家的孩子怎么怎么好，如今是该看看隔壁家的孩子都在学什么了……";
        this.topShare.contentText = list.cb.name + "快来参加吧";
        this.widget.alpha = 1f;
        this.courseId = list.cb.id;
        this.orgId = list.cb.organizationId;
        ObletroTool.SetLabelText(this.Name, list.cb.name, false, 16);
        // Builds the age range; for example, minAge 3 and maxAge 6 give "3-6岁".
        this.AdjustAge.text = string.Concat(new object[]
        {
            list.cb.minAge,
            "-",
            list.cb.maxAge,
            "岁"
        });
        ObletroTool.SetLabelText(this.labelOrgName, list.cb.organizationName, false, 48);
        if (this.pageType == OrgCourseDetail2.CourseType.Kechen)
        {
            // priceInt picks one of four yearly price brackets, 0 to 3; null or any other value
            // leaves Price unchanged.
            int? priceInt = list.cb.priceInt;
            if (priceInt != null)
            {
                switch (priceInt.Value)
                {
                    case 0:
                        this.Price.text = "5000元以下/年";
                        break;
                    case 1:
                        this.Price.text = "5001-10000元/年";
                        break;
                    case 2:
                        this.Price.text = "10001-20000元/年";
                        break;
                    case 3:
                        this.Price.text = "20000元以上/年";
                        break;
                }
            }
        }
        else
        {
            // This is the same dictionary object stored in odb.data, so adding title and amount
            // here changes what the bottom bar passes on.
            Dictionary<string, object> dictionary = (Dictionary<string, object>)this.odb.data["orderInfoPageParam"];
            dictionary.Add("title", list.cb.name);
            dictionary.Add("amount", list.cb.amount);
            this.Price.text = "价格：" + list.cb.amount + "元";
            this.labelOldPrice.text = "原价：" + list.cb.oldAmount + "元";
            UILabel youhuiLabel = this.labelYouhuiDescription;
            int? discountType = list.cb.discountType;
            int discountType2 = discountType.Value;
            float? discount = list.cb.discount;
            // The discount text comes from ObletroTool, built from discountType and discount,
            // followed by a fixed suffix.
            youhuiLabel.text = ObletroTool.GetPriceYouhuiDescription(discountType2, discount.Value) + "（在线报名特惠）";
        }
        this.ClassNumbers.text = list.cb.duration;
        this.Click.text = list.cb.click + "人浏览";
        int? form = list.cb.form;
        if (form != null)
        {
            switch (form.Value)
            {
                case 0:
                    this.TeachInfo.text = "1对1";
                    break;
                case 1:
                    this.TeachInfo.text = "小班";
                    break;
                case 2:
                    this.TeachInfo.text = "大班";
                    break;
            }
        }
        this.ClassGoodness.text = list.cb.superiority;
        this.ClassFavorable.text = list.cb.preferential;
        base.StartCoroutine(DownLoadPic.GetImg(list.cb.img, this.photo, null, null, null, 0.6f));
        if (this.pageType == OrgCourseDetail2.CourseType.Kechen)
        {
            byte? labelPre = list.cb.labelPre;
            // The Hui badge turns on only for regular courses whose labelPre is exactly 0; null or
            // any other value keeps the badge's prefab state.
            if (labelPre.GetValueOrDefault() == 0 && labelPre != null)
            {
                this.Hui.SetActive(true);
            }
        }
        // Only the text before the first comma becomes the bottom bar's phone number; for example,
        // "123,456" gives "123".
        string text = list.cb.contact.Split(new char[]
        {
            ','
        })[0];
        this.odb.telephonenumber = text;
        this.odb.data.Add("organizationId", list.cb.organizationId);
        Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
        dictionary2.Add("courseId", this.courseId);
        // This request needs courseId, which is set earlier in this method from the reply.
        Http.Post<StudentModel>(string.Empty, "courseStudent/liststudent.do", dictionary2, new Http.HttpRequestSuccCallback<StudentModel>(this.STOrgDetail), new Http.HttpRequestFailCallback(this.FailCallback), new Http.HttpRequestErrorCallback(this.ErrCallback), false, null, 0.1f, this);
    }

    /// <summary>
    /// Rebuilds the student rows. The tab is initialized even when there are no rows, but old rows
    /// are only cleared when the reply has new ones.
    /// </summary>
    public void STOrgDetail(StudentModel result)
    {
        if (this.willBeClose)
        {
            return;
        }
        this.Tab.GetComponent<TabPrefbs>().InitStart();
        if (result.rows == null)
        {
            return;
        }
        if (result.rows.Count == 0)
        {
            return;
        }
        ObletroTool.ClearChildren(this.Tab.transform.GetChild(1).GetChild(0).gameObject);
        int num = 0;
        for (int i = 0; i < result.rows.Count; i++)
        {
            // num always equals i. The click closure below does not use it; it reads the id back
            // from the row hierarchy instead.
            num = i;
            GameObject gameObject = NGUITools.AddChild(this.Tab.transform.GetChild(1).GetChild(0).gameObject, this.StudentItem);
            // Rows stack downward 182 units apart; for example, the third row (i = 2) sits at y =
            // -364.
            gameObject.transform.localPosition = new Vector3(0f, (float)(-(float)num) * 182f, 0f);
            gameObject.transform.GetChild(0).GetComponent<UILabel>().text = result.rows[num].name;
            // The person id is stored as the name of child 6, so the click handler can recover it
            // from the tapped row.
            gameObject.transform.GetChild(6).name = result.rows[num].person_id.ToString();
            if (result.rows[num].rank != null)
            {
                gameObject.transform.GetChild(1).GetComponent<UILabel>().text = "趣学本周排名 " + result.rows[num].rank;
            }
            else
            {
                // A null rank is shown as 0.
                gameObject.transform.GetChild(1).GetComponent<UILabel>().text = "趣学本周排名 " + 0;
            }
            if (result.rows[num].duration != null)
            {
                // duration is in milliseconds, and the three divisions give whole hours; for
                // example, 7,200,000 gives 2, which GetLv turns into a level. A null duration
                // leaves the label as it was in the prefab.
                gameObject.transform.GetChild(2).GetComponent<UILabel>().text = "Lv" + ObletroTool.GetLv((int)(result.rows[num].duration.Value / 1000L / 60L / 60L));
            }
            base.StartCoroutine(DownLoadPic.GetImg(result.rows[num].img, gameObject.transform.GetChild(3).GetChild(0).GetComponent<UITexture>(), null, null, null, 0.6f));
            UIEventListener.Get(gameObject.transform.GetChild(3).GetChild(0).gameObject).onClick = delegate(GameObject go)
            {
                // The tapped object is child 0 of child 3, so two parent steps reach the row,
                // whose child 6 name holds the id.
                if (UserAccountInformation.isLogin)
                {
                    Dictionary<string, object> data = new Dictionary<string, object>
                    {
                        {
                            "id",
                            (long)int.Parse(go.transform.parent.parent.GetChild(6).name)
                        }
                    };
                    PageJump.ToPage("Mine/MySpace", data, false, true, false);
                    return;
                }
                YXFrame.Instanse().ShowMsgBox("请先登录");
                SelbeVexAudio.Instanse().Play(SelbeVexAudio.MusicType.Button);
                // The login page opens 0.2 seconds after the message, through LevelInvoking, which
                // Invoke finds by name.
                base.Invoke("LevelInvoking", 0.2f);
            };
        }
    }

    /// <summary>
    /// Logged-in users get their button state from the server. Everyone else sees the phone button
    /// paired with the signup button for the current variant.
    /// </summary>
    private void RequestApplyState()
    {
        if (UserAccountInformation.isLogin)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("courseId", this.id);
            Http.Post<TehuiKechenApplyStateModel>(string.Empty, "courseBrief/role.do", dictionary, new Http.HttpRequestSuccCallback<TehuiKechenApplyStateModel>(this.ApplyStateSuccCallback), new Http.HttpRequestFailCallback(this.FailCallback), new Http.HttpRequestErrorCallback(this.ErrCallback), false, null, 0.3f, null);
            return;
        }
        if (this.pageType == OrgCourseDetail2.CourseType.Kechen)
        {
            this.odb.SetButtonType(OrgDetailsBottom.ButtonType.DianhuaZixun, OrgDetailsBottom.ButtonType.KechenBaoming);
            return;
        }
        this.odb.SetButtonType(OrgDetailsBottom.ButtonType.DianhuaZixun, OrgDetailsBottom.ButtonType.TehuiKechenBaoming);
    }

    /// <summary>
    /// Picks the second bottom button from the server state. Checks run in order, and the first
    /// match returns: result not 1, ended time, reg 1 (regular only), reg 0, regState 0, regState 1
    /// (discounted only), regState 2 (discounted only).
    /// </summary>
    private void ApplyStateSuccCallback(TehuiKechenApplyStateModel result)
    {
        if (result.result != 1)
        {
            return;
        }
        if (result.end != null)
        {
            long? end = result.end;
            // If the end time has already passed, it outranks every registration state and shows
            // the finished button.
            if (end.HasValue && ObletroTool.TimeIsFinished(end.Value))
            {
                this.odb.SetButtonType(OrgDetailsBottom.ButtonType.DianhuaZixun, OrgDetailsBottom.ButtonType.BaomingTimeFinished);
                return;
            }
        }
        if (this.pageType == OrgCourseDetail2.CourseType.Kechen)
        {
            int? reg = result.reg;
            if (reg.GetValueOrDefault() == 1 && reg != null)
            {
                this.odb.SetButtonType(OrgDetailsBottom.ButtonType.DianhuaZixun, OrgDetailsBottom.ButtonType.KechenYibaomin);
                return;
            }
        }
        int? reg2 = result.reg;
        if (reg2.GetValueOrDefault() == 0 && reg2 != null)
        {
            if (this.pageType == OrgCourseDetail2.CourseType.Kechen)
            {
                this.odb.SetButtonType(OrgDetailsBottom.ButtonType.DianhuaZixun, OrgDetailsBottom.ButtonType.KechenBaoming);
            }
            else
            {
                ((Dictionary<string, object>)this.odb.data["orderInfoPageParam"]).Remove("type");
                ((Dictionary<string, object>)this.odb.data["orderInfoPageParam"]).Add("type", 2);
                this.odb.SetButtonType(OrgDetailsBottom.ButtonType.DianhuaZixun, OrgDetailsBottom.ButtonType.TehuiKechenBaoming);
            }
            return;
        }
        int? regState = result.regState;
        if (regState.GetValueOrDefault() == 0 && regState != null)
        {
            if (this.pageType == OrgCourseDetail2.CourseType.Kechen)
            {
                this.odb.SetButtonType(OrgDetailsBottom.ButtonType.DianhuaZixun, OrgDetailsBottom.ButtonType.KechenBaoming);
                return;
            }
            this.odb.SetButtonType(OrgDetailsBottom.ButtonType.DianhuaZixun, OrgDetailsBottom.ButtonType.TehuiKechenBaoming);
            ((Dictionary<string, object>)this.odb.data["orderInfoPageParam"]).Remove("type");
            ((Dictionary<string, object>)this.odb.data["orderInfoPageParam"]).Add("type", 2);
            return;
        }
        else
        {
            int? regState2 = result.regState;
            if (regState2.GetValueOrDefault() == 1 && regState2 != null && this.pageType == OrgCourseDetail2.CourseType.TehuiKechen)
            {
                // An unpaid discounted signup switches the order parameter type to 1.
                this.odb.SetButtonType(OrgDetailsBottom.ButtonType.DianhuaZixun, OrgDetailsBottom.ButtonType.TehuiKechenNoPay);
                ((Dictionary<string, object>)this.odb.data["orderInfoPageParam"]).Remove("type");
                ((Dictionary<string, object>)this.odb.data["orderInfoPageParam"]).Add("type", 1);
                return;
            }
            int? regState3 = result.regState;
            if (regState3.GetValueOrDefault() == 2 && regState3 != null && this.pageType == OrgCourseDetail2.CourseType.TehuiKechen)
            {
                this.odb.SetButtonType(OrgDetailsBottom.ButtonType.DianhuaZixun, OrgDetailsBottom.ButtonType.TehuiKechenBaomingZhifuFinished);
            }
            // Any other combination leaves the buttons as they were.
            return;
        }
    }

    /// <summary>
    /// Opens the organization page with orgId, which is boxed as a nullable long holding a value.
    /// </summary>
    private void ClickToOrg(GameObject obj)
    {
        if (this.orgId != null)
        {
            YXFrame.Instanse().ToPage("Org/OrgDetail2.0/OrgDetail2.0", new Dictionary<string, object>
            {
                {
                    "id",
                    this.orgId
                }
            }, false, false);
        }
    }

    private void LevelInvoking()
    {
        ObletroTool.ShowLoginpage(null);
    }

    /// <summary>
    /// Shows the overlay child of Text, and tapping that overlay hides it again through ColseText.
    /// </summary>
    public void ShowText(GameObject go)
    {
        this.Text.transform.GetChild(0).gameObject.SetActive(true);
        UIEventListener.Get(this.Text.transform.GetChild(0).gameObject).onClick = new UIEventListener.VoidDelegate(this.ColseText);
    }

    public void ColseText(GameObject go)
    {
        go.SetActive(false);
    }

    /// <summary>
    /// If reading the collection button throws, for example when init never ran, the exception is
    /// logged and the method goes on to add my/colCB.do.
    /// </summary>
    public override List<string> BeforeClose()
    {
        try
        {
            if (!this.topBtnCollection.transform.GetChild(0).GetComponent<TopBtnCollection>().CollectStatedChanged() && this.interfaces == null)
            {
                return null;
            }
        }
        catch (Exception ex)
        {
            Debug.LogWarning(ex.Message);
        }
        this.interfaces.Add("my/colCB.do");
        return this.interfaces;
    }

    /// <summary>
    /// Handles each name: payLog/my.do queues payment names to pass on at close,
    /// courseBrief/role.do re-requests the apply state, and courseStudent/liststudent.do reloads
    /// the students using courseId. The same name seen again queues its entries again.
    /// </summary>
    public override void UpdateInterface(List<string> list)
    {
        if (list == null)
        {
            return;
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == "payLog/my.do")
            {
                this.interfaces.Add("payLog/my.do");
                this.interfaces.Add("Orders/info.do");
            }
            string text = list[i];
            if (text != null)
            {
                if (!(text == "courseBrief/role.do"))
                {
                    if (text == "courseStudent/liststudent.do")
                    {
                        Dictionary<string, object> dictionary = new Dictionary<string, object>();
                        dictionary.Add("courseId", this.courseId);
                        Http.Post<StudentModel>(string.Empty, "courseStudent/liststudent.do", dictionary, new Http.HttpRequestSuccCallback<StudentModel>(this.STOrgDetail), new Http.HttpRequestFailCallback(this.FailCallback), new Http.HttpRequestErrorCallback(this.ErrCallback), false, null, 0.3f, null);
                    }
                }
                else
                {
                    this.RequestApplyState();
                }
            }
        }
    }

    protected override void OnEnable()
    {
        // Covers a return to the page after logging in: the hidden collection button is shown and
        // its state fetched before base.OnEnable runs.
        if (this.topBtnCollection != null && UserAccountInformation.isLogin && !this.topBtnCollection.gameObject.activeInHierarchy)
        {
            this.topBtnCollection.SetActive(UserAccountInformation.isLogin);
            if (UserAccountInformation.isLogin && this.topBtnCollection.gameObject.activeInHierarchy)
            {
                this.topBtnCollection.transform.GetChild(0).GetComponent<TopBtnCollection>().GetCollectionState(this.id, 4);
            }
        }
        base.OnEnable();
    }

    /// <summary>
    /// Ends the view-time tracking started in CBOrgDetail, passing false where that call passed
    /// true and using the current Name label text as the title.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (this.pageType == OrgCourseDetail2.CourseType.Kechen)
        {
            ObletroTool.UmenEvent_liulanPageTime(this.id, this.Name.text, Umen_LiulanPage_PageType.KECHEN, false);
            return;
        }
        if (this.pageType == OrgCourseDetail2.CourseType.TehuiKechen)
        {
            ObletroTool.UmenEvent_liulanPageTime(this.id, this.Name.text, Umen_LiulanPage_PageType.TEHUIKECHEN, false);
        }
    }
}
