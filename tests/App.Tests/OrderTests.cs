/*
 * Runs the app's order and payment pages end to end against the test server: each test snapshots
 * the server rows with Keep, seeds a wallet and orders, and posts requests the way the app's pages
 * would. It then taps through OrderInfo, PayResult, ConsumeDetails and MyConsume and checks both
 * the labels on screen and the rows left in the server's store. The flows covered are paying from
 * the wallet with its PIN, paying through Alipay, cancelling an unpaid order, and refunding a paid
 * one. Reads and edits of store tables are made under Store.Sync.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static PayPages;
using static Harness;

public class OrderTests
{
    /// <summary>
    /// Contact number used both when the wallet is set up and in the sign-up forms posted below.
    /// </summary>
    const string Phone = "13800000001";

    /// <summary>A request as the app sends it; returns the reply, or throws with the failure message.</summary>
    static T Post<T>(string action, Dictionary<string, object> data) where T : ResultModel
    {
        // The success callback fills reply and the failure callback fills failed, and Until polls
        // until one of them is set.
        T reply = null;
        string failed = null;
        // A failure that arrives with a null message becomes "failed", so it still ends the wait
        // and still fails the assert below.
        Http.Post<T>("", action, data, r => reply = r, null, m => failed = m ?? "failed");
        Harness.Until(() => reply != null || failed != null, action);
        // Turns a failed request into a test failure that carries the failure message.
        Assert.Null(failed);
        return reply;
    }

    static JObject Order(string sn)
    {
        lock (Harness.Server.Store.Sync)
        {
            // Looks up the order row whose "sn" field equals sn.
            return Harness.Server.Store.Find("orders", "sn", sn);
        }
    }

    static string TopTitle(YXPage page)
    {
        // Walks from the page up to its YXPageRoot, then into the top bar, to read the TopTitle
        // label.
        return page.GetComponentInParent<YXPageRoot>().YXTopbar.GetComponentInChildren<TopTitle>().GetComponent<UILabel>().text;
    }

    /// <summary>The order rows MyConsume shows: name and state.</summary>
    static List<string> Rows(MyConsume page)
    {
        return page.consumUIList.GetComponentsInChildren<ConsumeItemClick>().Select(i => i.name.text + " " + i.type.text).ToList();
    }

    static GameObject TopBar(YXPage page, string child)
    {
        // Finds a descendant of the top bar by exact name; First throws if there is none.
        return page.GetComponentInParent<YXPageRoot>().YXTopbar.GetComponentsInChildren<Transform>().First(t => t.name == child).gameObject;
    }

    [Fact]
    public void CourseOrderPaidFromTheWalletWithItsPin()
    {
        // Disposing kept at the end of the test restores the purses, bills, bankCards, orders,
        // orgRegistrations and players tables to this snapshot.
        using var kept = Keep();
        // The wallet starts with 1500 and PIN 111111, which is the balance and PIN the checks
        // below rely on.
        var purse = WalletTests.StartWithWallet(1500, Phone, "111111");
        lock (Harness.Server.Store.Sync)
        {
            // Removes any registration of person 1 for relation 3, so that the reg.do call below
            // is not met by an earlier one.
            Harness.Server.Store.Table("orgRegistrations").RemoveAll(g => (long?)g["personId"] == 1 && (long?)g["relationId"] == 3);
        }

        // enrolled in the discount course (1200 元) as its sign-up page does; its bottom bar then asks for the order
        Post<ResultModel>("courseBrief/reg.do", new Dictionary<string, object>
            { { "courseId", 3 }, { "name", "测试学员" }, { "contact", Phone }, { "sex", 0 }, { "birth", 1262275200000 } });
        // pay.do answers with the order's sn, its id and the wallet balance; 1500 shows that
        // nothing has been taken yet.
        var made = Post<ActivitySnModel>("courseBrief/pay.do", new Dictionary<string, object> { { "courseId", 3L } });
        Assert.Equal(1500f, made.balance);
        PageJump.ToPage("Payment/OrderInfo", new Dictionary<string, object>
        {
            { "activityId", 3L }, { "type", 1 }, { "title", "暑期钢琴特惠营" }, { "amount", (float?)1200f }, { "sn", made.sn },
            { "consumeId", made.id }, { "balanceAmount", made.balance }, { "pageType", 1 }, { "backToPage", 1 },
        });
        var pay = Open<OrderInfo>();
        // The order amount of 1200 and the balance of 1500 come from the parameters passed to the
        // page.
        Assert.Equal(("订单支付", "暑期钢琴特惠营", "1200元", "1500元"), (TopTitle(pay), pay.Name.text, pay.Amount.text, pay.BalanceLabel.text));
        // Choosing the wallet with 1500 against 1200 leaves 0 to pay, and none of the SpriteList
        // marks is active.
        Tap(pay.Balance);
        Assert.Equal("0元", pay.NeedPay.text);
        Assert.All(pay.SpriteList, s => Assert.False(s.activeSelf));

        // a wrong PIN is refused and nothing is paid
        Tap(pay.Pay_Btn);
        // Keys waits for the PIN keyboard and types six wrong digits.
        Keys("999999");
        Shows("支付密码错误");
        // The refused PIN leaves the order unpaid and the balance untouched.
        Assert.Equal(Server.Orders.Unpaid, (int)Order(made.sn)["state"]);
        Assert.Equal(1500.0, (double)purse["balance"]);

        // The right PIN goes through and opens PayResult.
        Keys("111111");
        var result = Open<PayResult>();
        Assert.Equal(("订单结果", "1200元", "订单支付完成"), (TopTitle(result), result.Price.text, result.Tip.text));
        var order = Order(made.sn);
        // The order reaches state 2 with 1200 paid, and the balance is 1500 − 1200 = 300.
        Assert.Equal((2, 1200.0), ((int)order["state"], (double)order["pamount"]));
        Assert.Equal(300.0, (double)purse["balance"]);
        // Single also proves the refused PIN wrote no bill.
        var bill = Assert.Single(WalletTests.Bills());
        Assert.Equal((Server.Purse.BillPay, 1200.0, "-", "暑期钢琴特惠营"), ((int)bill["type"], (double)bill["amount"], (string)bill["op"], (string)bill["title"]));

        Tap(result.OrderInfo);
        var detail = Open<ConsumeDetails>();
        // ConsumeDetails fills its labels once its own request returns, so the test waits for the
        // name first.
        Harness.Until(() => detail.Name.text == "暑期钢琴特惠营", "course shown");
        Assert.Equal(("已支付", "课程", "￥1200", made.sn), (detail.State.text, detail.Type.text, detail.Amount.text, detail.Num.text));
        Assert.EndsWith("后不可退款", detail.CountDown.text);

        PageJump.ToPage("Mine/MyConsume", null);
        var mine = Open<MyConsume>();
        Harness.Until(() => Rows(mine).Count == 1, "orders listed");
        Assert.Equal("暑期钢琴特惠营 已支付", Rows(mine)[0]);
        // Tab 1 shows no rows once the order is paid, and tab 2 shows it again.
        var tabs = TopBar(mine, "MyConsumeTopBar(Clone)").GetComponent<MyConsumeTabTopBar>();
        Tap(tabs.TabList[1]);
        Harness.Until(() => Rows(mine).Count == 0, "nothing waits for payment");
        Tap(tabs.TabList[2]);
        Harness.Until(() => Rows(mine).Count == 1, "paid orders");
    }

    [Fact]
    public void AlipayLeavesTheOrderUnpaidUntilThePlatformReportsIt()
    {
        using var kept = Keep();
        // A balance of 30 is below the 80 owed, so the wallet alone cannot pay this order.
        var purse = WalletTests.StartWithWallet(30, Phone, "111111");
        lock (Harness.Server.Store.Sync)
        {
            // Removes earlier sign-ups of person 1 for activity 2, so join.do makes a new order.
            Harness.Server.Store.Table("players").RemoveAll(p => (long?)p["personId"] == 1 && (long?)p["activityId"] == 2);
        }

        // signed up for the activity (80 元) as the older sign-up page does, which then opens the payment with the sn
        var joined = Post<ActivityModels>("joinActivity/join.do", new Dictionary<string, object>
            { { "rid", 2L }, { "name", "测试学员" }, { "contact", Phone }, { "sex", 0 }, { "birth", 1262275200000 }, { "type", 2 } });
        PageJump.ToPage("Payment/OrderInfo", new Dictionary<string, object>
            { { "sn", joined.sn }, { "title", "青少年街舞挑战赛" }, { "amount", 80f }, { "activityId", 2L }, { "backToPage", 2 } });
        var pay = Open<OrderInfo>();
        // The balance label is filled asynchronously after the page opens.
        Harness.Until(() => pay.BalanceLabel.text == "30元", "the order's balance");
        Tap(pay.Pay_Btn);
        // Pressing pay before any method is chosen only shows this prompt.
        Shows("请选择支付方式");

        // Only calls recorded after this count are checked, so Alipay calls from earlier tests are
        // ignored.
        int calls = AndroidJavaObject.Calls.Count;
        Tap(pay.SpriteList[0]);
        Tap(pay.Pay_Btn);
        Harness.Until(() => AndroidJavaObject.Calls.Skip(calls).Any(c => c.Key == "alipay"), "Alipay called");
        Assert.Contains("out_trade_no=\"" + joined.sn + "\"", (string)AndroidJavaObject.Calls.Skip(calls).Last(c => c.Key == "alipay").Value[0]);
        // The amount is written with two decimals: 80 becomes "80.00".
        Assert.Contains("total_fee=\"80.00\"", (string)AndroidJavaObject.Calls.Skip(calls).Last(c => c.Key == "alipay").Value[0]);
        // Calling the SDK by itself does not change the order's state.
        Assert.Equal(Server.Orders.Unpaid, (int)Order(joined.sn)["state"]);

        // back from the SDK with nothing paid
        pay.CheckOrderState("7");
        Shows("支付失败");
        Assert.False(pay.mask.activeSelf);
        Assert.Equal(Server.Orders.Unpaid, (int)Order(joined.sn)["state"]);

        // Reports the order paid on the server side with the same argument that CheckOrderState
        // uses, after which the same check opens PayResult.
        Server.Orders.PlatformPaid(Harness.Server.Store, joined.sn, "7");
        pay.CheckOrderState("7");
        var result = Open<PayResult>();
        Assert.Equal("80元", result.Price.text);
        Assert.Equal(Server.Orders.Paid, (int)Order(joined.sn)["state"]);
        // The platform paid, so the wallet stays at 30, and the one bill records platform payment
        // of 80 with plat "7".
        Assert.Equal(30.0, (double)purse["balance"]);
        var bill = Assert.Single(WalletTests.Bills());
        Assert.Equal((Server.Purse.BillPlatformPay, 80.0, "7"), ((int)bill["type"], (double)bill["amount"], (string)bill["plat"]));
    }

    [Fact]
    public void UnpaidOrderCountsDownAndIsCancelledAPaidOneIsRefunded()
    {
        using var kept = Keep();
        var purse = WalletTests.StartWithWallet(500, Phone, "111111");
        var store = Harness.Server.Store;
        JObject unpaid, paid;
        lock (store.Sync)
        {
            // Both orders are made directly in the store for person 1: a course order of 1200 and
            // an activity order of 80.
            unpaid = Server.Orders.Make(store, 1, Server.Orders.Course, 3, "暑期钢琴特惠营", 1200);
            paid = Server.Orders.Make(store, 1, Server.Orders.Activity, 2, "青少年街舞挑战赛", 80);
        }
        // The PIN check is posted before the wallet payment; paying 80 leaves 500 − 80 = 420.
        Post<ResultModel>("purse/pin/check.do", new Dictionary<string, object> { { "pin", "111111" } });
        Post<PursePayModel>("Orders/pay/purse.do", new Dictionary<string, object> { { "sn", (string)paid["sn"] } });
        Assert.Equal(420.0, (double)purse["balance"]);

        PageJump.ToPage("Mine/MyConsume", null);
        var mine = Open<MyConsume>();
        // The list opens on course orders, so only the unpaid course order appears.
        Harness.Until(() => Rows(mine).Count == 1, "course orders");
        Assert.Equal("暑期钢琴特惠营 未支付", Rows(mine)[0]);
        var tabs = TopBar(mine, "MyConsumeTopBar(Clone)").GetComponent<MyConsumeTabTopBar>();
        Tap(tabs.TabList[1]);
        // The first list already had one row, so the count of Orders/my.do replies is checked too;
        // otherwise the wait could end before the tab's own reply arrives.
        Harness.Until(() => Harness.Served().Count(l => l == "POST Orders/my.do -> ok") == 2 && Rows(mine).Count == 1, "waiting for payment");

        Tap(mine.consumUIList.transform.GetChild(0).gameObject);
        var detail = Open<ConsumeDetails>();
        Harness.Until(() => detail.State.text == "未支付", "order shown");
        // A fresh order shows 29 or 30 minutes left; 2.1 seconds later the text must have ticked.
        Assert.Matches(@"^(29|30):\d\d后自动取消订单$", detail.CountDown.text);
        string shown = detail.CountDown.text;
        Harness.Frames(2.1f);
        Assert.NotEqual(shown, detail.CountDown.text);
        var bar = detail.GetComponentInParent<YXPageRoot>().YXBottombar.GetComponentInChildren<ActivityBottomBar>();
        // The bottom bar's left button cancels the order and returns to the same MyConsume
        // instance.
        Tap(bar.LeftBtn);
        Shows("取消成功");
        Assert.Same(mine, Open<MyConsume>("back on my orders"));
        Assert.Equal(Server.Orders.Cancelled, (int)unpaid["state"]);
        Harness.Until(() => Rows(mine).Count == 0, "nothing waits for payment");

        // TopTabList[1] switches to activity orders, and TabList[0] shows all of them.
        Tap(tabs.TopTabList[1]);
        Tap(tabs.TabList[0]);
        Harness.Until(() => Rows(mine).SequenceEqual(new[] { "青少年街舞挑战赛 已支付" }), "activity orders");
        Tap(mine.consumUIList.transform.GetChild(0).gameObject);
        detail = Open<ConsumeDetails>();
        Harness.Until(() => detail.State.text == "已支付", "paid order shown");
        bar = detail.GetComponentInParent<YXPageRoot>().YXBottombar.GetComponentInChildren<ActivityBottomBar>();
        // The centre button refunds the order; 420 + 80 brings the balance back to 500, and the
        // bills are a payment followed by a refund.
        Tap(bar.CenterBtn);
        Harness.Until(() => bar.CenterBtn.transform.FindChild("name").GetComponent<UILabel>().text == "退款成功", "refunded");
        Assert.Equal(Server.Orders.Refunded, (int)paid["state"]);
        Assert.Equal(500.0, (double)purse["balance"]);
        Assert.Equal(new[] { Server.Purse.BillPay, Server.Purse.BillRefund }, WalletTests.Bills().Select(b => (int)b["type"]));
    }

    [Fact]
    public void AnUnpaidOrderIsCancelledFromItsRowAndLeavesTheWaitingList()
    {
        using var kept = Keep();
        WalletTests.StartWithWallet(500, Phone, "111111");
        var store = Harness.Server.Store;
        JObject unpaid;
        lock (store.Sync)
        {
            unpaid = Server.Orders.Make(store, 1, Server.Orders.Course, 3, "暑期钢琴特惠营", 1200);
        }
        PageJump.ToPage("Mine/MyConsume", null);
        var mine = Open<MyConsume>();
        Tap(TopBar(mine, "MyConsumeTopBar(Clone)").GetComponent<MyConsumeTabTopBar>().TabList[1]);
        // The same wait as in the previous test: the second my.do reply must have arrived as well
        // as the row.
        Harness.Until(() => Harness.Served().Count(l => l == "POST Orders/my.do -> ok") == 2 && Rows(mine).Count == 1, "waiting for payment");

        // The row's own delete button cancels the order without opening the details page.
        Tap(mine.consumUIList.GetComponentInChildren<ConsumeItemClick>().deleteBtn);
        Shows("取消成功");
        Assert.Equal(Server.Orders.Cancelled, (int)unpaid["state"]);
        Harness.Until(() => Rows(mine).Count == 0, "the row is gone");
    }
}
