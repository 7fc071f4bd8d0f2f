/*
 * Builds an A–Z city picker page. After a short delay it fills a fixed table of 26 letter groups,
 * then spawns one area block per letter and one list item per city, staggering the spawns through
 * a coroutine. Each block's vertical offset builds up in one shared variable and is also written
 * into the right-hand letter index. Update hides items outside the scroll panel's clip band every
 * frame. Tapping the top search box opens an input page that receives the city table and this
 * page. Closing returns a refresh key only when the current city changed.
 */
using UnityEngine;
using System.Collections.Generic;

public class SearchCityScript : YXPage {

    public GameObject labelCurrentCity;
	public GameObject hotCityContainer;
	public GameObject AreaPart;
	public GameObject CityListItem;
	public GameObject TopInputSearchCity;
	public GameObject rightCityLine;
	public Transform CityList;
	/// <summary>
	/// Keyed 0–25 in the same order as a_z, so key i holds the cities listed under letter a_z[i].
	/// init reads every key from 0 to 25, so all 26 must be present.
	/// </summary>
	public Dictionary<int,string[]> allCity;
	/// <summary>
	/// Maps a city name to its id. ReadCityLIst fills it, and the first id seen for a name wins.
	/// </summary>
	public Dictionary<string,long> cityRealtion;
    public BoxCollider[] bxc;
	public List<Serachcity> _Searchcity;
	public List<GameObject> AreaGameList;
    public string[] a_z;
	/// <summary>
	/// Subtracted from each letter's index position in init, so the index target sits 25 units
	/// short of the block's computed offset.
	/// </summary>
	public float AreaHight = 25;
	public UILabel currentCity;
	/// <summary>
	/// Extra vertical gap that init adds between consecutive letter blocks.
	/// </summary>
	public int distance;
	public float startPosition;
	public float startAreaPosition;
    public int toPage = 1;
    public bool isMenu = false;
    /// <summary>
    /// City name captured in Start. BeforeClose compares it with the current city to decide whether
    /// to return a refresh key.
    /// </summary>
    private string LastCity;

    /// <summary>
    /// Every spawned city item, kept so Update can toggle each one's visibility without searching
    /// the hierarchy.
    /// </summary>
    private List<GameObject> CityListItemCache = new List<GameObject>();

    void Start()
    {
        TopInputSearchCity = AddTopBarChild("TopInputSearchCity");
        // The click handler on the search box is attached two seconds later, so taps before then
        // do nothing.
        Invoke("InvokingPageJump", 2f);
        AddTopBarChild("TopBtnBack");

        GameObject rightCityLine = AddTopBarChild("RightCityLine");
        // This local is separate from the rightCityLine field; init looks the clone up again by
        // name to set the field.
        rightCityLine.transform.localPosition = new Vector3(335, -140, 0);

       //初始化城市信息
        currentCity.text = UserAccountInformation.currentCityName;
        LastCity = UserAccountInformation.currentCityName;

        // Building the list is delayed 0.7 s. initdata must run before init, because init indexes
        // allCity and a_z.
        Invoke("InvokingData", 0.7f);

    }
    /// <summary>
    /// Reads the optional ToPage (int) and isMenu (bool) entries; the casts throw
    /// InvalidCastException if the values are stored as other types. It returns true in every case
    /// after hiding the loading indicator.
    /// </summary>
    public override bool PreOpen(Dictionary<string, object> data = null)
    {
        if (data != null)
        {
            if (data.ContainsKey("ToPage"))
            {
                toPage = (int)data["ToPage"];
            }
            if (data.ContainsKey("isMenu"))
            {
                isMenu = (bool)data["isMenu"];         
            }
        }
        YXFrame.Instanse().HideLoading();
        return true;
    }
    //初始化数据
    void InvokingData()
    {
        initdata();
        init();
    }

    void InvokingPageJump()
    {
         UIEventListener.Get(TopInputSearchCity).onClick = PageJump_searchcity;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Refreshes the label on every re-enable, because the current city may have been changed
        // on another page while this one was inactive.
        currentCity.text = UserAccountInformation.currentCityName;
       
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
    //*====================输入跳转页面===================*/
    public void PageJump_searchcity(GameObject go)
    {
        // The input page receives the full letter table and this instance, under the keys allCity
        // and SearchCityScript.
        Dictionary<string,object> data = new Dictionary<string,object>();
        data.Add("allCity",allCity);
        data.Add("SearchCityScript",this);
        PageJump.ToPage("SearchCity/SearchCityInput",data, false, true, false);
    }
    /// <summary>
    /// 将要用到的数据初始化
    /// </summary>
    public void initdata(){ 
        //拼字母

        a_z = new string[]
        {"A", "B", "C", "D", "E", "F", "G",
		 "H", "I", "J", "K", "L", "M", "N",
		 "O", "P", "Q", "R", "S", "T", "U",
		 "V", "W", "X", "Y", "Z" };

        //城市信息
        allCity = new Dictionary<int, string[]>();
        // Letter blocks whose only entry is 无 get that item's button disabled in init.
        allCity[0] = new string[]
        {
            "澳门","安康","安庆","鞍山","安顺","安阳"
        };
        allCity[1] = new string[] 
        { 
            "北京","白银","保定","宝鸡","保山","包头","北海","蚌埠","本溪","毕节","滨州","百色","亳州"
        };
        allCity[2] = new string[] 
        { 
            "重庆","成都","长沙","长春","沧州","常德","昌都","长治","常州","承德","郴州","赤峰","楚雄","朝阳"
        };
        allCity[3] = new string[] 
        {
            "大连","大同","大庆","东莞","大理","大兴安岭","德宏","德阳","德州"
        };
        allCity[4] = new string[] 
        {
            "恩施","鄂州"
        };
        allCity[5] = new string[] 
        {
            "福州","佛山","阜新","阜阳","抚顺"
        };
        allCity[6] = new string[]
        {
            "广州","桂林","贵阳","广安","广元","贵港","赣州","果洛"
        };
        allCity[7] = new string[] 
        {
            "杭州","哈尔滨","合肥","海口","呼和浩特","惠州","邯郸","汉中","红河","鹤壁","衡水","衡阳","海西","海北","海东","淮安","淮北","怀化","淮南","黄冈","黄山","黄石","葫芦岛","呼伦贝尔"
        };
        allCity[8] = new string[] 
        {
            "无" 
        };
        allCity[9] = new string[] 
        {
            "济南","焦作","嘉兴","吉林","吉安","景德镇","荆门","荆州","晋中","锦州","九江"
        };
        allCity[10] = new string[] 
        {
            "昆明","开封"
        };
        allCity[11] = new string[] 
        {
            "兰州","拉萨","廊坊","连云港","辽阳","辽源","丽江","丽水","洛阳","泸州","临汾","六盘水"
        };
        allCity[12] = new string[] 
        {
            "马鞍山","绵阳","牡丹江"
        };
        allCity[13] = new string[]
        {
            "南京","南昌","南宁","南通","南充","宁波","南阳","宁德"
        };
        allCity[14] = new string[] 
        {
            "无" 
        };
        allCity[15] = new string[] 
        {
            "攀枝花","平凉","萍乡","莆田","濮阳"
        }; 
        allCity[16] = new string[] 
        {
            "青岛","秦皇岛","钦州","齐齐哈尔","庆阳","泉州","曲靖","衢州","黔东南","黔南"
        };
        allCity[17] = new string[] 
        {
            "日喀则","日照"
        };
        allCity[18] = new string[] 
        {
            "三门峡市","上海","深圳","苏州","沈阳","石家庄","三亚","三沙","汕头","韶关","绍兴","邵阳","十堰","随州","四平","松原","绥化"
        };
        allCity[19] = new string[] 
        {
            "天津","天水","太原","唐山","台湾","台州"
        };
        allCity[20] = new string[] 
        {
            "无" 
        };
        allCity[21] = new string[] 
        {
            "无"
        };
        allCity[22] = new string[] 
        {
            "武汉","潍坊","乌鲁木齐","无锡","威海","渭南","温州","芜湖","五指山"
        };
        allCity[23] = new string[] 
        {
            "厦门","西安","西宁","襄樊","湘潭","湘西","咸宁","咸阳","孝感","西双版纳","许昌","香港","新乡","徐州"
        };
        allCity[24] = new string[] 
        {
            "延安","扬州","烟台","宜昌","宜宾","宜春","岳阳","运城","玉树","玉溪","益阳"
        };
        allCity[25] = new string[] 
        {
            "枣阳市","张家港","张家界","张家口","湛江","浙江","郑州","镇江","漳州","浈江区","枝江市","中山","钟祥市","庄河市","珠海","株洲","资阳","淄博","遵义"
        };
    
    }

    /// <summary>
    /// 具体渲染
    /// </summary>
    public void init(){ 
        

        // Looks up the index bar by its instantiated name; the later GetComponent calls throw
        // NullReferenceException if no such object exists.
        rightCityLine = GameObject.Find("RightCityLine(Clone)");
        //右边列表定位
        startAreaPosition = Mathf.Abs(transform.GetChild(2).localPosition.y);
        startPosition = transform.parent.parent.transform.localPosition.y;

        // Slot 0 of the index gets the panel's own y; slots 1–26 belong to letters A–Z.
        rightCityLine.transform.GetComponent<RightCityOnpress>()._RightCityLine[0].position = startPosition;

        List<System.Action> asyncViewProductActions = new List<System.Action>();
        // Running y offset shared by all 26 closures. Each action reads it when it runs and then
        // lowers it, so the actions must execute in list order.
        float everyStart = 0;
        for (int i = 0; i < 26; i++)
        {
            // everyStart, unlike i, is captured as one shared variable rather than copied per
            // iteration.
            int index_x = i;    //闭包修改变量问题
            asyncViewProductActions.Add(() => {
            //创建area实例
            GameObject newArea = NGUITools.AddChild(CityList.gameObject, AreaPart);
            // Index slot for this letter. For A, everyStart is still 0, giving startAreaPosition +
            // startPosition - 25.
            rightCityLine.transform.GetComponent<RightCityOnpress>()._RightCityLine[index_x + 1].position = Mathf.Abs(everyStart) + startAreaPosition + startPosition - AreaHight;
            AreaGameList.Add(newArea);
		    newArea.transform.localPosition = new Vector3(0, everyStart, 0);


		    //添加标签
		    newArea.transform.FindChild("kindHead").FindChild("TopLabelName").GetComponent<UILabel>().text = a_z[index_x];


            //添加子集
		    UIGrid everyArea = newArea.transform.FindChild("kindHead").FindChild("Grid").GetComponent<UIGrid>();
            for (int every = 0; every < allCity[index_x].Length; ++every)
            {
                GameObject everyCityPart = NGUITools.AddChild(everyArea.gameObject, CityListItem);
                everyCityPart.GetComponent<UILabel>().text = allCity[index_x][every];
                // Items whose text is 无 stay visible, but their UIButton is disabled.
                if (allCity[index_x][every] == "无")
                {
                    everyCityPart.GetComponent<UIButton>().enabled = false;
                }

                AddYXBodyScrollViewDrag(everyCityPart.GetComponent<BoxCollider>());

                CityListItemCache.Add(everyCityPart);
		    }

            everyArea.repositionNow = true;

		    // The next block starts below this one, at 68 units per city plus distance plus 1.
		    // With 6 cities under A and distance 10, everyStart goes from 0 to -419.
		    everyStart = everyStart - 68 * allCity[index_x].Length - distance - 1;
            });
	    }
        // Hands the 26 actions to CoroutinesHelper.DelayInActionList with 0.005 as the delay
        // argument, instead of creating every item in one call.
        StartCoroutine(CoroutinesHelper.DelayInActionList(0.005f, asyncViewProductActions));
    }
    //*==================接口返回的数据去重================*//
    public void SHSuccCallback(SearcityHttpGetModel result)
    {
        // Keeps the rows, stores them through NativeStorage under CityDic, then rebuilds the
        // name-to-id map.
        _Searchcity = result.rows;
        NativeStorage.PutObject("CityDic",result.rows);
        ReadCityLIst();
    }
    //读取城市列表
    public void ReadCityLIst()
    {
        foreach (Serachcity everycity in _Searchcity)
        {
            // A repeated name logs both ids and keeps the first. cityRealtion must already be
            // constructed before this runs.
            if (cityRealtion.ContainsKey(everycity.name))
            {
                Debug.LogError(everycity.name + " " + everycity.id);
                Debug.LogError(cityRealtion[everycity.name]);
            }
            else
            {
                cityRealtion.Add(everycity.name, everycity.id);
            }
        }
    }

    //判断Item是否在范围内
    void Update()
    {
        // The panel two levels up supplies the clip region.
        UIPanel panel = transform.parent.parent.gameObject.GetComponent<UIPanel>();
        foreach (GameObject item in CityListItemCache)
        {
            Vector2 clipOffset = panel.clipOffset;
            Vector4 baseClipRegion = panel.baseClipRegion;
            Vector3 itemPosition = item.transform.localPosition;
            // An item's y is local to its grid, so the area block three levels up is added to get
            // the item's position in list space.
            Vector3 transformPosition = item.transform.parent.parent.parent.localPosition;
            

            // The visible band runs from the clip centre minus half its height up to the clip
            // centre plus half its height plus 500. With offsets of 0 and a height of 1000, the
            // band is -500..1000: a summed y of 1200 or -600 hides the item, and 0 shows it.
            float minY = clipOffset.y + baseClipRegion.y + (baseClipRegion.w / 2) + 500f;
            float maxY = clipOffset.y + baseClipRegion.y - (baseClipRegion.w / 2);

            if (itemPosition.y + transformPosition.y > minY
                 || itemPosition.y + transformPosition.y < maxY)
            {
                item.SetActive(false);
            }
            else
            { 
                item.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Returns the key organization/hotOrganization.do when the city differs from the one seen in
    /// Start; otherwise returns null.
    /// </summary>
    public override List<string> BeforeClose() {
        if (LastCity != UserAccountInformation.currentCityName) {
            return new List<string>() { "organization/hotOrganization.do" };
        }
        return null;
    }
}
