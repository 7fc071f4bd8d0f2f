using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using static Harness;

/// <summary>
/// Prefabs of the order and wallet pages (jobs 11, 12) with the children and components their scripts look up, the
/// bar prefabs they add, and the taps, PIN keys and SMS codes the tests use.
/// </summary>
public static class PayPages
{

    public static GameObject Button(GameObject parent, string name)
    {
        var go = Child(parent, name, typeof(UISprite), typeof(BoxCollider));
        Label(go, "name");
        return go;
    }

    /// <summary>Sets the named fields of script: a child label, input (with its label), texture or button each.</summary>
    static void Fields(Component script, GameObject parent, params string[] names)
    {
        foreach (string n in names)
        {
            var f = script.GetType().GetField(n);
            object value;
            if (f.FieldType == typeof(UILabel))
            {
                value = Label(parent, n);
            }
            else if (f.FieldType == typeof(UIInput))
            {
                var input = Child(parent, n, typeof(BoxCollider)).AddComponent<UIInput>();
                input.label = Label(input.gameObject, "Label");
                value = input;
            }
            else if (f.FieldType == typeof(UITexture))
            {
                value = Child(parent, n, typeof(UITexture), typeof(BoxCollider)).GetComponent<UITexture>();
            }
            else
            {
                value = Button(parent, n);
            }
            f.SetValue(script, value);
        }
    }

    /// <summary>A GetCodeBtn: its sprite carries the collider that the countdown switches.</summary>
    static GameObject CodeButton(GameObject parent)
    {
        var btn = Child(parent, "GetCode", typeof(UISprite), typeof(BoxCollider)).AddComponent<GetCodeBtn>();
        btn.Bg = btn.GetComponent<UISprite>();
        btn.Text = Label(btn.gameObject, "Text");
        return btn.gameObject;
    }

    static GameObject Choice(GameObject parent, string name, string value)
    {
        var info = Child(parent, name, typeof(UISprite), typeof(BoxCollider)).AddComponent<ItemInfo>();
        info.value = value;
        info.Select = Child(info.gameObject, "Select");
        info.Select.SetActive(false);
        return info.gameObject;
    }

    static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The bar prefabs these pages add (after Harness.Start: this back button has the "Icon" child that PayPasswordPage,
    /// OrderInfo and PayResult look up).
    /// </summary>
    public static void Bars()
    {
        using (EngineLoop.BuildingAssets())
        {
            var back = new GameObject("TopBtnBack");
            Child(back, "Icon", typeof(BoxCollider), typeof(TopBtnBack));
            Resources.Register("CommonPrefabs/YXTopbar/TopBtnBack", back);
            Resources.Register("CommonPrefabs/YXTopbar/TopTitle", new GameObject("TopTitle", typeof(UILabel), typeof(TopTitle)));

            var kb = new GameObject("PsdKeyBoard", typeof(TweenPosition)).AddComponent<PsdKeyBoard>();
            kb.GetComponent<TweenPosition>().enabled = false;
            kb.PwdInput = Child(kb.gameObject, "PwdInput", typeof(UIWidget));
            kb.PwdLable = Label(kb.PwdInput, "PwdLable");
            kb.Mask = Child(kb.gameObject, "Mask", typeof(BoxCollider));
            kb.NumBoardList = "1234567890-".Select(c =>
            {
                var key = Child(kb.gameObject, "Key" + c, typeof(UISprite), typeof(BoxCollider)).AddComponent<PsdKeyBoardInfo>();
                key.Bg = key.GetComponent<UISprite>();
                key.Num = c == '-' ? null : c.ToString();
                key.IsDel = c == '-';
                return key;
            }).ToList();
            Resources.Register("CommonPrefabs/YXBottombar/PsdKeyBoard", kb.gameObject);

            var bar = new GameObject("ActivityBottomBar", typeof(UIWidget)).AddComponent<ActivityBottomBar>();
            Fields(bar, bar.gameObject, "LeftBtn", "RightBtn", "CenterBtn");
            bar.CenterBtn.SetActive(false);
            Resources.Register("CommonPrefabs/YXBottombar/ActivityBottomBar", bar.gameObject);

            var tabs = new GameObject("MyConsumeTopBar").AddComponent<MyConsumeTabTopBar>();
            tabs.TopTabList = new[] { "Course", "Activity" }.Select(n => Button(tabs.gameObject, n)).ToList();
            tabs.TabList = new[] { "All", "WaitPay", "Paid", "Done" }.Select(n => Button(tabs.gameObject, n)).ToList();
            tabs.selectText = Label(tabs.gameObject, "SelectText");
            Resources.Register("CommonPrefabs/YXTopbar/MyConsumeTopBar", tabs.gameObject);

            var filter = new GameObject("MyZhangdanPageToppart");
            Button(filter, "SpriteQuerenButton");
            Label(filter, "LabelTouziEdu");
            Resources.Register("CommonPrefabs/YXTopbar/MyZhangdanPageToppart", filter);

            var drop = new GameObject("DropdownListControl", typeof(BoxCollider)).AddComponent<DropdownListControl>();
            drop.selectedText = Label(drop.gameObject, "SelectedText");
            drop.selectedText.gameObject.AddComponent<BoxCollider>();
            drop.dropdownArrow = Child(drop.gameObject, "Arrow", typeof(UISprite));
            drop.listItemContainer = Child(drop.gameObject, "Items");
            drop.itemPrefab = Child(null, "Item", typeof(UISprite), typeof(BoxCollider));
            drop.itemPrefab.GetComponent<UISprite>().height = 40;
            Label(drop.itemPrefab, "Label");
            Resources.Register("PagePrefabs/DropdownListControl", drop.gameObject);
        }
    }

    static void Page<T>(string path, Action<T, GameObject> build) where T : YXPage
    {
        Harness.Page(path, typeof(T), YXPageType.SubPage, go => build(go.GetComponent<T>(), go));
    }

    public static void WalletPages()
    {
        Page<My_QianbaoPage>("My_QianbaoPage", (p, go) =>
        {
            p.btns = new[] { "Records", "Recharge", "Withdraw", "Bills", "Cards", "ChangePin", "ForgetPin" }.Select(n => Button(go, n)).ToList();
            Fields(p, go, "labelYuE", "face", "labelCardNum", "spriteArrow");
        });
        Page<WrappingPhone>("Wallet/WrappingPhone", (p, go) =>
        {
            Fields(p, go, "Phone", "Code", "Wrapping_Btn");
            p.GetCode_Btn = CodeButton(go);
        });
        Page<VerificationPhone>("Wallet/VerificationPhone", (p, go) =>
        {
            Fields(p, go, "PhoneNum", "CodeInput", "Confirm");
            p.GetCodeBtn = CodeButton(go);
        });
        Page<PayPasswordPage>("Wallet/PayPasswordPage", (p, go) =>
        {
            Fields(p, go, "Message", "ConfirmBtn", "ForgetPwd", "Tip");
            Fields(p, Child(go, "PwdRow", typeof(UISprite), typeof(BoxCollider)), "PwdLable");
            Hidden(p.ForgetPwd);
            Hidden(p.Tip);
        });
        Page<BankCardList>("Wallet/BankCardList", (p, go) =>
        {
            p.ItemContainer = Child(go, "ItemContainer", typeof(WrapC));
            p.bankUIList = p.ItemContainer.AddComponent<BankUIList>();
            p.bankItem = Child(null, "BankRow");
            Label(Child(p.bankItem, "Item", typeof(UISprite)), "name");
        });
        Page<WrappingBankCard>("Wallet/WrappingBankCard", (p, go) =>
        {
            Fields(p, go, "CardNum", "CardNum_Temp", "Name", "City", "IDCard", "Phone", "Code", "Confirm");
            p.GetCodeBtn_ = CodeButton(go);
        });
        Page<MyBankCard>("Wallet/MyBankCard", (p, go) =>
        {
            Fields(p, go, "AddBankCard");
            p.BankItemPrefab = Child(null, "BankCardItem", typeof(UIWidget), typeof(BoxCollider));
            p.BankItemPrefab.GetComponent<UIWidget>().height = 120;
            var face = Child(p.BankItemPrefab, "Face");
            Label(face, "name");
            Label(face, "cardNum");
        });
        Page<UnwrappingBank>("Wallet/UnwrappingBank", (p, go) => Fields(p, go, "BankNameLabel", "BankCardLabel", "ConfirmBtn"));
        Page<Withdraw>("Wallet/Withdraw", (p, go) =>
        {
            p.Bg1 = Child(go, "Bg1");
            Fields(p, p.Bg1, "BankCard", "Price", "Confirm", "ForgetPwd");
            p.BankCard.gameObject.AddComponent<BoxCollider>();
            Fields(p, Child(p.Bg1, "PwdRow", typeof(UISprite), typeof(BoxCollider)), "PwdLable");
            p.Bg2 = Hidden(Child(go, "Bg2"));
            Fields(p, p.Bg2, "AchieveBtn");
        });
        Page<My_ZhangdanPage>("My_ZhangdanPage", (p, go) =>
        {
            p.emptylabel = Label(go, "Empty").gameObject;
            p.listContainer = Child(go, "List", typeof(WrapC), typeof(ZhangdanItemUIlist));
            p.itemPrefabContainer = Child(null, "BillRow");
            var item = Child(p.itemPrefabContainer, "Item", typeof(UISprite));
            foreach (string n in new[] { "LabelTime", "LabelJiaoyiType", "LabelDingdanbianhao", "LabelName", "LabelJingE" })
            {
                Label(item, n);
            }
        });
        Page<Recharge>("Wallet/URecharge", (p, go) =>
        {
            Fields(p, go, "Amount", "Confirm", "Mask");
            Hidden(p.Mask);
        });
        Page<PayResult>("Wallet/PayResult", (p, go) =>
        {
            Fields(p, go, "Price", "Achieve", "OrderInfo", "Tip", "Xiane");
            Hidden(p.Achieve);
            Hidden(p.OrderInfo);
        });
    }

    public static void OrderPages()
    {
        Page<OrderInfo>("Payment/OrderInfo", (p, go) =>
        {
            Fields(p, go, "AllBg", "mask");
            Hidden(p.mask);
            Fields(p, p.AllBg, "OrderBg", "RechargeBg", "NeedPay", "Pay_Btn");
            Fields(p, p.OrderBg, "Name", "Amount");
            Fields(p, Hidden(p.RechargeBg), "RechargeInput");
            p.Balance = Choice(p.AllBg, "Balance", null);
            Fields(p, p.Balance, "BalanceLabel");
            p.SpriteList = new List<GameObject> { Choice(p.AllBg, "Alipay", "alp"), Choice(p.AllBg, "WeChat", "wx") };
        });
        Page<MyConsume>("Mine/MyConsume", (p, go) =>
        {
            p.consumUIList = Child(go, "List", typeof(WrapC)).AddComponent<ConsumeUIList>();
            p.consumUIList.script = p;
            p.ConsumeItem = Child(null, "ConsumeRow");
            var item = Child(p.ConsumeItem, "Item", typeof(UISprite)).AddComponent<ConsumeItemClick>();
            Fields(item, item.gameObject, "name", "time", "amount", "type", "img", "payBtn", "deleteBtn");
            Fields(item, Child(item.gameObject, "NumRow"), "num");
        });
        Page<ConsumeDetails>("Mine/ConsumeDetails", (p, go) =>
        {
            Fields(p, go, "Img", "Name", "Type", "showInfo_1", "showInfo_2", "showInfo_3", "Tel", "OrgName", "State", "Num", "TimeLable", "Amount", "CountDown");
            p.Name.gameObject.AddComponent<BoxCollider>();
            p.OrgName.gameObject.AddComponent<BoxCollider>();
        });
    }

    // ---------------- driving ----------------

    sealed class Kept : IDisposable
    {
        public Dictionary<string, List<JObject>> rows;

        public void Dispose()
        {
            lock (Harness.Server.Store.Sync)
            {
                foreach (var t in rows)
                {
                    Harness.Server.Store.Table(t.Key).Clear();
                    Harness.Server.Store.Table(t.Key).AddRange(t.Value);
                }
            }
        }
    }

    /// <summary>The server's wallet, order and sign-up rows as they are now, put back on Dispose (the server lives for the run).</summary>
    public static IDisposable Keep()
    {
        lock (Harness.Server.Store.Sync)
        {
            return new Kept
            {
                rows = new[] { "purses", "bills", "bankCards", "orders", "orgRegistrations", "players" }
                    .ToDictionary(t => t, t => Harness.Server.Store.Table(t).Select(r => (JObject)r.DeepClone()).ToList()),
            };
        }
    }

    public static YXFrame Frame
    {
        get { return YXFrame.Instanse(); }
    }

    /// <summary>The page script on top of the frame once it is open and has slid in.</summary>
    public static T Open<T>(string what = null) where T : YXPage
    {
        T page = null;
        Harness.Until(() =>
        {
            page = Frame.GetCurrentYXPageRoot().GetComponentInChildren<T>();
            return page != null && page.pageName != null && !page.PageIsMoveing && Frame.GetCurrentYXPageRoot().transform.localPosition == Vector3.zero;
        }, what ?? typeof(T).Name + " open");
        Harness.Frames(0.1f);
        return page;
    }

    /// <summary>A tap; a disabled collider takes none (NGUI sends it no touch).</summary>
    public static void Tap(GameObject go)
    {
        var collider = go.GetComponent<BoxCollider>();
        Check(collider == null || collider.enabled, "tap " + go.name + ": its collider is off");
        Check(UICamera.Tap(go), "tap " + go.name);
        Harness.Frames(0.05f);
    }

    /// <summary>Types digits on the open page's PIN keyboard.</summary>
    public static void Keys(string digits)
    {
        PsdKeyBoard kb = null;
        Harness.Until(() => (kb = Frame.GetCurrentYXPageRoot().GetComponentInChildren<PsdKeyBoard>()) != null, "keyboard");
        Harness.Frames(0.1f);
        foreach (char c in digits)
        {
            Check(UICamera.Tap(kb.NumBoardList.First(k => k.Num == c.ToString()).gameObject), "key " + c);
        }
        Harness.Frames(0.05f);
    }

    /// <summary>The SMS code the server made for mobile/type (texting is not rebuilt: the code stays in the store).</summary>
    public static string Sms(string mobile, int type)
    {
        string code = null;
        Harness.Until(() =>
        {
            lock (Harness.Server.Store.Sync)
            {
                code = Harness.Server.Store.SmsCodes.TryGetValue(mobile + "/" + type, out var sms) ? sms.Code : null;
            }
            return code != null;
        }, "sms " + type);
        return code;
    }

    public static void Shows(string text)
    {
        Harness.Until(() => Harness.Messages().Contains(text), "message " + text + " (shown: " + string.Join(" | ", Harness.Messages()) + ")");
    }

    static void Check(bool condition, string what)
    {
        if (!condition)
        {
            throw new InvalidOperationException("failed: " + what);
        }
    }
}
