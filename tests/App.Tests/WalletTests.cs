/*
 * Drives the wallet pages end to end against the in-process test server, checking both the labels
 * shown and the server's store. Each test first calls StartWithWallet, which resets person 1's
 * purse, bank cards, bills and orders and logs in. It then jumps to a page, taps and types through
 * it with the statically imported helpers, and asserts on labels and on store rows. Every store
 * access in this file is made under store.Sync, and Bills and ShownBills read back what the store
 * holds and what the bill list shows.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static PayPages;
using static Harness;

public class WalletTests
{
    /// <summary>
    /// The number that is logged in and bound to the wallet; tests either seed it into the purse or
    /// bind it through the phone page.
    /// </summary>
    const string Phone = "13800000001";

    /// <summary>The app started, the seeded user logged in, and person 1's wallet set to this state (no cards, bills, orders).</summary>
    internal static JObject StartWithWallet(double balance, string phone, string pin)
    {
        Harness.Start("Test/Main", () => Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal));
        var store = Harness.Server.Store;
        JObject purse;
        // Every read or write of the store in this file takes this lock before touching tables or
        // the purse.
        lock (store.Sync)
        {
            // The returned purse object is kept and handed back so that later asserts see the
            // values the server writes (pin, phone, balance) without looking it up again.
            purse = Server.Purse.Of(store, 1);
            purse["balance"] = balance;
            purse["phone"] = phone;
            purse["pin"] = pin;
            // Ids in these rows are read as long, the integer type JSON values come out as here;
            // only person 1's rows are removed, so other people's data stays seeded.
            store.Table("bankCards").RemoveAll(c => (long)c["personId"] == 1);
            store.Table("bills").RemoveAll(b => (long)b["pid"] == 1);
            store.Table("orders").RemoveAll(o => (long)o["personId"] == 1);
        }
        Harness.LogIn(Phone);
        Harness.Frames(0.5f); // the frame takes the next jump 0.4 s after the last
        return purse;
    }

    /// <summary>
    /// Copies person 1's bills into a new list while holding the lock, so callers can enumerate and
    /// assert on it after the lock is released.
    /// </summary>
    internal static List<JObject> Bills()
    {
        lock (Harness.Server.Store.Sync)
        {
            return Harness.Server.Store.Table("bills").Where(b => (long)b["pid"] == 1).ToList();
        }
    }

    [Fact]
    public void BindPhoneSetPinBindCardAndWithdraw()
    {
        using var kept = Keep();
        // Phone and PIN start out null, so the wallet entry first goes through phone binding and
        // PIN setup.
        var purse = StartWithWallet(500, null, null);

        // the "mine" page's wallet entry with no phone bound opens the phone binding
        PageJump.ToPage("Wallet/WrappingPhone", null);
        var bindPhone = Open<WrappingPhone>();
        bindPhone.Phone.value = Phone;
        Tap(bindPhone.GetCode_Btn);
        bindPhone.Code.value = Sms(Phone, 5);
        Tap(bindPhone.Wrapping_Btn);

        var pinPage = Open<PayPasswordPage>();
        Assert.Equal(Phone, (string)purse["phone"]);
        Assert.Equal("请设置您的支付密码", pinPage.Message.text);
        Keys("123456");
        Tap(pinPage.ConfirmBtn);
        Assert.Equal("请再次输入您的支付密码", pinPage.Message.text);
        // A second entry that differs from the first is refused and nothing is stored; the two
        // entries after this then match, and only then is the PIN written.
        Keys("654321");
        Tap(pinPage.ConfirmBtn);
        Shows("两次输入的密码不一致");
        Assert.Null((string)purse["pin"]);
        Keys("123456");
        Tap(pinPage.ConfirmBtn);
        Keys("123456");
        Tap(pinPage.ConfirmBtn);
        Harness.Until(() => pinPage.Tip.activeSelf, "PIN set");
        Assert.Equal("123456", (string)purse["pin"]);
        // Confirming the success tip moves on to the wallet page.
        Tap(pinPage.ConfirmBtn);

        var wallet = Open<My_QianbaoPage>();
        Harness.Until(() => wallet.labelYuE.text == "500.00元" && wallet.labelCardNum.text == "未绑定", "wallet shown");
        Tap(wallet.btns[2]);

        // withdrawing without a card leads to the banks, then to binding a card of the chosen bank
        var banks = Open<BankCardList>();
        GameObject bankRow = null;
        // Until evaluates the lambda again on each check, assigning bankRow as a side effect; the
        // row is the label's grandparent, since the label sits two levels below the tappable
        // object.
        Harness.Until(() => (bankRow = banks.ItemContainer.GetComponentsInChildren<UILabel>().FirstOrDefault(l => l.text == "中国建设银行")?.transform.parent.parent.gameObject) != null, "banks listed");
        Tap(bankRow);
        var bindCard = Open<WrappingBankCard>();
        Assert.Equal(Phone, bindCard.Phone.value);
        bindCard.CardNum.value = "6222020200001234";
        bindCard.CardNum_Temp.value = "6222020200001234";
        bindCard.Name.value = "测试学员";
        bindCard.City.value = "北京";
        bindCard.IDCard.value = "110101201001011234";
        // the SMS countdown started on the phone page still runs: one more code only after it
        Harness.Until(() => bindCard.GetCodeBtn_.GetComponent<BoxCollider>().enabled, "code button free again");
        Tap(bindCard.GetCodeBtn_);
        bindCard.Code.value = Sms(Phone, 4);
        Tap(bindCard.Confirm);
        Shows("绑定成功");

        Assert.Same(wallet, Open<My_QianbaoPage>("back on the wallet"));
        Harness.Until(() => wallet.labelCardNum.text == "已绑定", "card shown bound");
        Tap(wallet.btns[2]);
        var withdraw = Open<Withdraw>();
        Assert.Equal("中国建设银行  尾号1234", withdraw.BankCard.text);
        // With a balance of 500, an amount of 600 is refused as too high. The PIN typed once is
        // still in place for the second confirm at 120.5.
        withdraw.Price.value = "600";
        Tap(withdraw.PwdLable.transform.parent.gameObject);
        Keys("123456");
        Tap(withdraw.Confirm);
        Shows("钱包余额不足");
        withdraw.Price.value = "120.5";
        Tap(withdraw.Confirm);
        Harness.Until(() => withdraw.Bg2.activeSelf, "withdrawn");
        // 500 − 120.5 = 379.5 is taken from the balance as soon as the request is made.
        Assert.Equal(379.5, (double)purse["balance"]);
        var bill = Assert.Single(Bills());
        // The withdrawal bill records its type, the amount, a "-" sign and state 0; the list shows
        // state 0 as "申请中".
        Assert.Equal((Server.Purse.BillWithdraw, 120.5, "-", 0), ((int)bill["type"], (double)bill["amount"], (string)bill["op"], (int)bill["state"]));

        Tap(withdraw.AchieveBtn);
        Assert.Same(wallet, Open<My_QianbaoPage>("back on the wallet"));
        Harness.Until(() => wallet.labelYuE.text == "379.50元", "balance refreshed");
        // After the withdrawal, the wallet no longer shows its withdraw entry.
        Assert.False(wallet.btns[2].activeSelf);

        Tap(wallet.btns[3]);
        var billsPage = Open<My_ZhangdanPage>();
        Harness.Until(() => ShownBills(billsPage).Count == 1, "bills listed");
        // The amount is shown with its sign and two decimals, so 120.5 becomes "-120.50".
        Assert.Equal(new[] { "提现(申请中)", "中国建设银行 尾号1234", "-120.50" }, ShownBills(billsPage)[0]);
    }

    [Fact]
    public void PinEntryRefusesAWrongPinAndAForgottenPinIsResetBySms()
    {
        using var kept = Keep();
        var purse = StartWithWallet(80, Phone, "111111");
        // the "mine" page's wallet entry with a PIN set asks for it
        PageJump.ToPage("Wallet/PayPasswordPage", new Dictionary<string, object> { { "phoneNum", Phone }, { "PageType", 3 } });
        var entry = Open<PayPasswordPage>();
        Assert.Equal("请输入您的支付密码", entry.Message.text);
        Keys("222222");
        // The sixth digit submits the PIN without a tap on confirm. A wrong PIN clears the field
        // and leaves the PIN page on top.
        Shows("支付密码错误");
        Assert.Equal("", entry.PwdLable.text);
        Assert.IsType<PayPasswordPage>(Frame.GetCurrentYXPageRoot().GetComponent<YXPageRoot>().GetPage());

        Tap(entry.ForgetPwd);
        var verify = Open<VerificationPhone>();
        Assert.Equal("138****0001", verify.PhoneNum.text);
        Tap(verify.GetCodeBtn);
        string code = Sms(Phone, 3);
        // Picks a code that is sure to differ from the one sent, so the refusal below comes from a
        // wrong code and not from a lucky match.
        verify.CodeInput.value = code == "000000" ? "111111" : "000000";
        Tap(verify.Confirm);
        Shows("验证码不正确，请重新获取");
        verify.CodeInput.value = code;
        Tap(verify.Confirm);

        var reset = Open<PayPasswordPage>("PIN page to reset");
        // Resetting opens a fresh PIN page in its reset mode instead of reusing the entry page.
        Assert.NotSame(entry, reset);
        Assert.Equal("请设置新的支付密码", reset.Message.text);
        Keys("333333");
        Tap(reset.ConfirmBtn);
        Keys("333333");
        Tap(reset.ConfirmBtn);
        Harness.Until(() => reset.Tip.activeSelf, "PIN reset");
        Assert.Equal("333333", (string)purse["pin"]);
        Tap(reset.ConfirmBtn);
        Open<My_QianbaoPage>();
    }

    [Fact]
    public void TopUpThroughUnionPayCountsOnlyOnceThePlatformReportsIt()
    {
        using var kept = Keep();
        var purse = StartWithWallet(10, Phone, "111111");
        PageJump.ToPage("My_QianbaoPage", null);
        var wallet = Open<My_QianbaoPage>();
        Tap(wallet.btns[1]);
        var topUp = Open<Recharge>();
        // An amount of zero is refused before any order is made.
        topUp.Amount.value = "0";
        Tap(topUp.Confirm);
        Shows("金额数不正确");
        // Only SDK calls made after this count are looked at, so calls from earlier tests or steps
        // can't satisfy the wait.
        int calls = AndroidJavaObject.Calls.Count;
        topUp.Amount.value = "50";
        Tap(topUp.Confirm);

        // the top-up order's trade number goes to the UnionPay SDK, which reports nothing by itself
        Harness.Until(() => AndroidJavaObject.Calls.Skip(calls).Any(c => c.Key == "Upay"), "UnionPay called");
        JObject order;
        lock (Harness.Server.Store.Sync)
        {
            order = Harness.Server.Store.Table("orders").Last(o => (long)o["personId"] == 1);
        }
        Assert.Equal((Server.Orders.TopUp, Server.Orders.Unpaid, 50.0), ((int)order["gt"], (int)order["state"], (double)order["amount"]));
        Assert.Equal((string)order["tradeNo"], AndroidJavaObject.Calls.Skip(calls).Last(c => c.Key == "Upay").Value[0]);
        // The order is still unpaid on the server, so checking it reports failure and the balance
        // stays at 10.
        topUp.CheckOrderState("5");
        Shows("支付失败");
        Assert.Equal(10.0, (double)purse["balance"]);

        // Once the platform marks the order paid, the same check credits it: 10 + 50 = 60, and the
        // result page opens.
        Server.Orders.PlatformPaid(Harness.Server.Store, (string)order["sn"], "5");
        topUp.CheckOrderState("5");
        var result = Open<PayResult>();
        Assert.Equal(("充值结果", "50元"), (result.GetComponentInParent<YXPageRoot>().YXTopbar.GetComponentInChildren<TopTitle>().GetComponent<UILabel>().text, result.Price.text));
        Assert.Equal(60.0, (double)purse["balance"]);
        Tap(result.Achieve);
        Assert.Same(wallet, Open<My_QianbaoPage>("back on the wallet"));
        Assert.Equal("My_QianbaoPage", YXFrame.Instanse().GetCurrmentPagePath());
        Harness.Until(() => wallet.labelYuE.text == "60.00元", "balance refreshed");

        // the bills of this month, then only the top-ups
        var store = Harness.Server.Store;
        lock (store.Sync)
        {
            // Adds a wallet payment bill of 5, so the list holds two bills of different types
            // before filtering.
            Server.Purse.Bill(store, 1, Server.Purse.BillPay, 5, null, "钱包");
        }
        Tap(wallet.btns[3]);
        var bills = Open<My_ZhangdanPage>();
        Harness.Until(() => ShownBills(bills).Count == 2, "two bills");
        var typeFilter = bills.GetComponentInParent<YXPageRoot>().YXTopbar.GetComponentsInChildren<DropdownListControl>()[0];
        Assert.Equal(new[] { "全部", "钱包支付", "钱包退款", "充值", "提现", "支付平台支付", "支付平台退款" },
            typeFilter.listItemContainer.GetComponentsInChildren<UILabel>(true).Select(l => l.text));
        Tap(typeFilter.selectedText.gameObject);
        // Child 3 of the dropdown is "充值" in the order asserted above; the filter applies only
        // after the top bar's confirm button is tapped.
        Tap(typeFilter.listItemContainer.transform.GetChild(3).gameObject);
        Tap(bills.GetComponentInParent<YXPageRoot>().YXTopbar.transform.GetComponentsInChildren<Transform>().First(t => t.name == "SpriteQuerenButton").gameObject);
        Harness.Until(() => ShownBills(bills).Count == 1, "top-ups only");
        // The filter leaves only the top-up, shown with a plus sign: "+50.00".
        Assert.Equal(new[] { "充值", "U付充值", "+50.00" }, ShownBills(bills)[0]);
    }

    [Fact]
    public void WithdrawalNeedsTheRightPinAndTheCardCanBeUnbound()
    {
        using var kept = Keep();
        var purse = StartWithWallet(100, Phone, "111111");
        var store = Harness.Server.Store;
        lock (store.Sync)
        {
            // A card bound directly in the store, so the wallet shows it without going through the
            // binding pages.
            store.Insert("bankCards", new JObject { ["personId"] = 1, ["bid"] = 1, ["cname"] = "中国工商银行", ["cno"] = "6222000011112222333" });
        }
        string refused = null;
        // Calls the cash endpoint directly with no PIN. The success callback would set "paid", and
        // the failure callback stores the server's message, which must ask for the PIN.
        Http.Post<ResultModel>("", "purse/cash.do", new Dictionary<string, object> { { "amount", 10 } }, r => refused = "paid", null, m => refused = m);
        Harness.Until(() => refused != null, "cash.do answered");
        Assert.Equal("请输入支付密码", refused);

        PageJump.ToPage("My_QianbaoPage", null);
        var wallet = Open<My_QianbaoPage>();
        Harness.Until(() => wallet.labelCardNum.text == "已绑定", "card shown");
        Tap(wallet.btns[2]);
        var withdraw = Open<Withdraw>();
        withdraw.Price.value = "30";
        Tap(withdraw.PwdLable.transform.parent.gameObject);
        // A wrong PIN sends the app back to the wallet, with no money taken and no bill written.
        Keys("999999");
        Tap(withdraw.Confirm);
        Shows("支付密码错误");
        Assert.Same(wallet, Open<My_QianbaoPage>("back on the wallet"));
        Assert.Equal(100.0, (double)purse["balance"]);
        Assert.Empty(Bills());

        Tap(wallet.btns[4]);
        var cards = Open<MyBankCard>();
        Transform card = null;
        Harness.Until(() => (card = cards.transform.GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name == "cardNum")) != null, "card listed");
        Assert.Equal("6222000011112222333", card.GetComponent<UILabel>().text);
        // The add-card entry stays hidden while a card is bound.
        Assert.False(cards.AddBankCard.activeSelf);
        Tap(card.parent.parent.gameObject);
        var unbind = Open<UnwrappingBank>();
        Harness.Until(() => unbind.BankNameLabel.text == "中国工商银行", "card shown");
        Tap(unbind.ConfirmBtn);
        // Unbinding needs a second confirmation in the shared confirm dialog.
        Tap(ConfirmTip.Instanse().ConfirmBtn);
        Shows("操作成功");
        Assert.Same(cards, Open<MyBankCard>("back on the cards"));
        // With the only card gone, the add-card entry shows again.
        Harness.Until(() => cards.AddBankCard.activeSelf, "no card left");
        lock (store.Sync)
        {
            Assert.DoesNotContain(store.Table("bankCards"), c => (long)c["personId"] == 1);
        }
    }

    /// <summary>The bill rows shown: type, name and amount labels.</summary>
    static List<string[]> ShownBills(My_ZhangdanPage page)
    {
        // Only active "Item" rows count, so rows hidden by a filter drop out; each row gives its
        // type, name and amount labels, in that order.
        return page.listContainer.GetComponentsInChildren<Transform>().Where(t => t.name == "Item" && t.gameObject.activeInHierarchy)
            .Select(t => new[] { "LabelJiaoyiType", "LabelName", "LabelJingE" }.Select(n => t.FindChild(n).GetComponent<UILabel>().text).ToArray())
            .ToList();
    }
}
