/*
 * Builds the prefabs for orders, payment and the wallet in code and registers each one under the
 * path the app loads it by. Register runs the bars first, then the wallet pages, then the order
 * pages. Every page goes through Page<T>, which passes its build step the page script together
 * with the page's root object. Fields fills a script's public fields by reflection, choosing what
 * kind of child to make from each field's type. Hidden, Choice and CodeButton build the small
 * pieces that several pages repeat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Prefab;

/// <summary>
/// The app's prefabs of orders, payment and the wallet: the order, payment and result pages, my orders and an
/// order's details, the wallet with its phone, PIN, bank card, withdrawal, bill and top-up pages, the rows these
/// pages hold in fields, and the bars they add (PIN keyboard, my orders' tabs, the bills' filter).
/// </summary>
public static class PayPrefabs
{
    public static void Register()
    {
        Bars();
        WalletPages();
        OrderPages();
    }

    static void Bars()
    {
        // the PIN keyboard slides in with its tween, which the page plays
        BottomBar("PsdKeyBoard", go =>
        {
            // The TweenPosition comes from the component list passed below and is switched off
            // here, so the bar does not slide as soon as it is built.
            go.GetComponent<TweenPosition>().enabled = false;
            var kb = go.AddComponent<PsdKeyBoard>();
            kb.PwdInput = Child(go, "PwdInput", typeof(UIWidget));
            kb.PwdLable = Label(kb.PwdInput, "PwdLable");
            kb.Mask = Child(go, "Mask", typeof(BoxCollider));
            // One key is made for each character, in string order, so NumBoardList holds 11 keys:
            // index 0 is "1", index 9 is "0" and index 10 is "-". That last key gets a null Num
            // and IsDel set to true.
            kb.NumBoardList = "1234567890-".Select(c =>
            {
                var key = Button(go, "Key" + c).AddComponent<PsdKeyBoardInfo>();
                // Bg is the UISprite that Button already put on the key.
                key.Bg = key.GetComponent<UISprite>();
                key.Num = c == '-' ? null : c.ToString();
                key.IsDel = c == '-';
                return key;
            }).ToList();
        }, typeof(TweenPosition));
        TopBar("MyConsumeTopBar", go =>
        {
            var tabs = go.AddComponent<MyConsumeTabTopBar>();
            // Both lists keep their array order, so TopTabList[1] is "Activity" and TabList[1] is
            // "WaitPay". Anything that reads them by index depends on that order.
            tabs.TopTabList = new[] { "Course", "Activity" }.Select(n => Button(go, n)).ToList();
            tabs.TabList = new[] { "All", "WaitPay", "Paid", "Done" }.Select(n => Button(go, n)).ToList();
        });
        // the bills' filter: the page adds its type and month drop-downs to it
        TopBar("MyZhangdanPageToppart", go =>
        {
            Button(go, "SpriteQuerenButton");
            Label(go, "LabelTouziEdu");
        });
    }

    static void WalletPages()
    {
        Page<My_QianbaoPage>("My_QianbaoPage", (p, go) =>
        {
            // The seven buttons are listed in array order, from btns[0] "Records" to btns[6]
            // "ForgetPin".
            p.btns = new[] { "Records", "Recharge", "Withdraw", "Bills", "Cards", "ChangePin", "ForgetPin" }.Select(n => Button(go, n)).ToList();
            Fields(p, go, "labelYuE", "face", "labelCardNum");
            p.spriteArrow = Child(go, "spriteArrow", typeof(UISprite));
        });
        Page<WrappingPhone>("Wallet/WrappingPhone", (p, go) =>
        {
            Fields(p, go, "Phone", "Code", "Wrapping_Btn");
            // CodeButton returns the "GetCode" child itself, not its GetCodeBtn script.
            p.GetCode_Btn = CodeButton(go);
        });
        Page<VerificationPhone>("Wallet/VerificationPhone", (p, go) =>
        {
            Fields(p, go, "PhoneNum", "CodeInput", "Confirm");
            p.GetCodeBtn = CodeButton(go);
        });
        Page<PayPasswordPage>("Wallet/PayPasswordPage", (p, go) =>
        {
            Fields(p, go, "Message", "ConfirmBtn", "ForgetPwd");
            // Hidden returns the object it hides, so Tip is assigned and switched off in one step.
            // ForgetPwd was made by Fields and is hidden afterwards.
            p.Tip = Hidden(Child(go, "Tip"));
            Hidden(p.ForgetPwd);
            // PwdLable is built under the "PwdRow" button rather than under the page root, because
            // Fields takes the parent as a parameter.
            Fields(p, Button(go, "PwdRow"), "PwdLable");
        });
        Page<BankCardList>("Wallet/BankCardList", (p, go) =>
        {
            p.ItemContainer = Child(go, "ItemContainer", typeof(WrapC));
            // BankUIList goes on the same object as the WrapC that Child added.
            p.bankUIList = p.ItemContainer.AddComponent<BankUIList>();
            // The path is null, so the row is only held in bankItem and never registered. Each row
            // holds a sprite "Item" with the label "name".
            p.bankItem = Asset(null, "BankRow", row => Label(Child(row, "Item", typeof(UISprite)), "name"), typeof(BoxCollider));
        });
        Page<WrappingBankCard>("Wallet/WrappingBankCard", (p, go) =>
        {
            Fields(p, go, "CardNum", "CardNum_Temp", "Name", "City", "IDCard", "Phone", "Code", "Confirm");
            p.GetCodeBtn_ = CodeButton(go);
        });
        Page<MyBankCard>("Wallet/MyBankCard", (p, go) =>
        {
            Fields(p, go, "AddBankCard");
            p.BankItemPrefab = Asset(null, "BankCardItem", item =>
            {
                // Sets the row's widget height to 120.
                item.GetComponent<UIWidget>().height = 120;
                var face = Child(item, "Face");
                Label(face, "name");
                Label(face, "cardNum");
            }, typeof(UIWidget), typeof(BoxCollider));
        });
        Page<UnwrappingBank>("Wallet/UnwrappingBank", (p, go) => Fields(p, go, "BankNameLabel", "BankCardLabel", "ConfirmBtn"));
        Page<Withdraw>("Wallet/Withdraw", (p, go) =>
        {
            p.Bg1 = Child(go, "Bg1");
            // All four Withdraw fields are children of Bg1, not of the page root.
            Fields(p, p.Bg1, "BankCard", "Price", "Confirm", "ForgetPwd");
            p.BankCard.gameObject.AddComponent<BoxCollider>();
            Fields(p, Button(p.Bg1, "PwdRow"), "PwdLable");
            // Bg2 starts hidden, and AchieveBtn is built inside it.
            p.Bg2 = Hidden(Child(go, "Bg2"));
            Fields(p, p.Bg2, "AchieveBtn");
        });
        Page<My_ZhangdanPage>("My_ZhangdanPage", (p, go) =>
        {
            p.emptylabel = Label(go, "Empty").gameObject;
            // WrapC and ZhangdanItemUIlist end up on the same "List" object.
            p.listContainer = Child(go, "List", typeof(WrapC), typeof(ZhangdanItemUIlist));
            p.itemPrefabContainer = Asset(null, "BillRow", row =>
            {
                // Each bill row has a single sprite "Item" that holds the five labels, in the
                // order listed.
                var item = Child(row, "Item", typeof(UISprite));
                foreach (string n in new[] { "LabelTime", "LabelJiaoyiType", "LabelDingdanbianhao", "LabelName", "LabelJingE" })
                {
                    Label(item, n);
                }
            });
        });
        Page<Recharge>("Wallet/URecharge", (p, go) =>
        {
            Fields(p, go, "Amount", "Confirm");
            // The mask starts hidden.
            p.Mask = Hidden(Child(go, "Mask", typeof(UIWidget)));
        });
        Page<PayResult>("Wallet/PayResult", (p, go) =>
        {
            Fields(p, go, "Price", "Achieve", "OrderInfo", "Tip");
            // Achieve and OrderInfo start hidden, while Price and Tip stay visible.
            Hidden(p.Achieve);
            Hidden(p.OrderInfo);
        });
    }

    static void OrderPages()
    {
        Page<OrderInfo>("Payment/OrderInfo", (p, go) =>
        {
            p.AllBg = Child(go, "AllBg");
            // the mask shows the payment's progress in its label
            p.mask = Hidden(Child(go, "mask", typeof(UIWidget), typeof(BoxCollider)));
            Label(p.mask, "Label");
            p.OrderBg = Child(p.AllBg, "OrderBg");
            p.RechargeBg = Hidden(Child(p.AllBg, "RechargeBg"));
            Fields(p, p.AllBg, "NeedPay", "Pay_Btn");
            Fields(p, p.OrderBg, "Name", "Amount");
            Fields(p, p.RechargeBg, "RechargeInput");
            // The balance choice gets a null value and is kept apart from SpriteList, which holds
            // only Alipay ("alp") and WeChat ("wx"), in that order.
            p.Balance = Choice(p.AllBg, "Balance", null);
            Fields(p, p.Balance, "BalanceLabel");
            p.SpriteList = new List<GameObject> { Choice(p.AllBg, "Alipay", "alp"), Choice(p.AllBg, "WeChat", "wx") };
        });
        Page<MyConsume>("Mine/MyConsume", (p, go) =>
        {
            p.consumUIList = Child(go, "List", typeof(WrapC)).AddComponent<ConsumeUIList>();
            // Gives the list a link back to its page.
            p.consumUIList.script = p;
            p.ConsumeItem = Asset(null, "ConsumeRow", row =>
            {
                var item = Child(row, "Item", typeof(UISprite)).AddComponent<ConsumeItemClick>();
                // The item's fields are built under its "Item" sprite, apart from num, which sits
                // under "NumRow".
                Fields(item, item.gameObject, "name", "time", "amount", "type", "img", "payBtn", "deleteBtn");
                Fields(item, Child(item.gameObject, "NumRow"), "num");
            }, typeof(BoxCollider));
        });
        Page<ConsumeDetails>("Mine/ConsumeDetails", (p, go) =>
        {
            Fields(p, go, "Img", "Name", "Type", "showInfo_1", "showInfo_2", "showInfo_3", "Tel", "OrgName", "State", "Num", "TimeLable", "Amount", "CountDown");
            // the picture, the name, the organisation and the address take taps
            foreach (var tapped in new Component[] { p.Img, p.Name, p.OrgName, p.showInfo_3 })
            {
                tapped.gameObject.AddComponent<BoxCollider>();
            }
        });
    }

    static void Page<T>(string path, Action<T, GameObject> build) where T : YXPage
    {
        // Prefab.Page adds the script with AddComponent before it calls build, so GetComponent<T>
        // finds it here. Every page built this way is a SubPage.
        Prefab.Page(path, typeof(T), YXPageType.SubPage, go => build(go.GetComponent<T>(), go));
    }

    /// <summary>Sets the named fields of script: a child label, input, texture or button each.</summary>
    static void Fields(Component script, GameObject parent, params string[] names)
    {
        foreach (string n in names)
        {
            // GetField finds only public fields, so each name must match one exactly, including
            // its case.
            var f = script.GetType().GetField(n);
            object value;
            if (f.FieldType == typeof(UILabel))
            {
                value = Label(parent, n);
            }
            else if (f.FieldType == typeof(UIInput))
            {
                value = Input(parent, n);
            }
            else if (f.FieldType == typeof(UITexture))
            {
                value = Child(parent, n, typeof(UITexture)).GetComponent<UITexture>();
            }
            else
            {
                // Any field type other than the three checked above gets a button, which is a
                // child with BoxCollider and UISprite. A GameObject field named "Confirm", for
                // example, ends up holding a child "Confirm" made this way.
                value = Button(parent, n);
            }
            f.SetValue(script, value);
        }
    }

    /// <summary>A GetCodeBtn: its sprite carries the collider that the countdown switches.</summary>
    public static GameObject CodeButton(GameObject parent)
    {
        // The GetCodeBtn script sits on the button itself, so Bg and the button's BoxCollider
        // belong to the same object.
        var btn = Button(parent, "GetCode").AddComponent<GetCodeBtn>();
        btn.Bg = btn.GetComponent<UISprite>();
        btn.Text = Label(btn.gameObject, "Text");
        return btn.gameObject;
    }

    /// <summary>A payment choice: a sprite (coloured when chosen) with the mark "Select", shown when chosen.</summary>
    static GameObject Choice(GameObject parent, string name, string value)
    {
        var info = Button(parent, name).AddComponent<ItemInfo>();
        info.value = value;
        // The "Select" mark starts hidden.
        info.Select = Hidden(Child(info.gameObject, "Select"));
        return info.gameObject;
    }

    static GameObject Hidden(GameObject go)
    {
        // Deactivates the object and returns it, so it can be assigned in the same line.
        go.SetActive(false);
        return go;
    }
}
