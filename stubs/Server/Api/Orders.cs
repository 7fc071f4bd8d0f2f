// Stand-in for the backend's orders and payments: orders of activities, discount courses and wallet top-ups,
// paying from the wallet, the pay parameters for the Alipay / WeChat Pay / UnionPay SDKs, order state, my orders,
// order detail, refund and cancel.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;

namespace Server
{
    /// <summary>
    /// Table "orders": {id, sn, personId, gt, rid, name, img, orgName, amount, pamount, state, otime, ptime, plat, tradeNo}.
    /// gt is the goods type (0 activity, 1 discount course, 2 wallet top-up; the client's OrderInfoPageType), rid the
    /// activity or course id, amount the price, pamount the part paid (or to be paid) from the wallet, state 1 unpaid,
    /// 2 paid, 3 cancelled, 4 refunding, 5 refunded, 6 done (7 refund failed is the platform's), times in ms.
    /// An unpaid order is cancelled PayTime after it was made; a paid one may be refunded for RefundTime, then it is done.
    /// Other modules make an order with Make and answer with SnReply (the ActivitySnModel their pages read).
    /// The payment platforms are not rebuilt: an order is paid through one only by PlatformPaid, the platform's notice to
    /// the backend, which nothing but a test calls.
    /// </summary>
    public static class Orders
    {
        public const int Activity = 0, Course = 1, TopUp = 2;
        public const int Unpaid = 1, Paid = 2, Cancelled = 3, Refunding = 4, Refunded = 5, Done = 6;
        public static readonly TimeSpan PayTime = TimeSpan.FromMinutes(30);
        public static readonly TimeSpan RefundTime = TimeSpan.FromMinutes(30);

        public static void Map(Api api)
        {
            // The order of a paid activity the user signed up for (an unpaid one is reused).
            api.On("activity/pay.do", r =>
            {
                long me = (long)r.NeedUser()["id"];
                var act = Server.Activity.Need(r, r.Long("activityId"));
                if (Server.Activity.SignUpOf(r, (long)act["id"]) == null)
                {
                    throw new ApiError("请先报名");
                }
                double price = Server.Activity.Amount(act);
                if (price <= 0)
                {
                    throw new ApiError("该活动无需支付");
                }
                var sponsor = act["sponsorId"]?.Type == JTokenType.Integer ? r.Store.FindById("sponsors", (long)act["sponsorId"]) : null;
                var order = Make(r.Store, me, Activity, (long)act["id"], (string)act["title"], price, (string)act["img"], (string)sponsor?["name"]);
                return SnReply(r.Store, order);
            });

            // Pays the whole order from the wallet, after the PIN was checked.
            api.On("Orders/pay/purse.do", r =>
            {
                var order = Own(r, r.Need("sn"));
                if (State(order) != Unpaid || (int)order["gt"] == TopUp)
                {
                    throw new ApiError("订单不能用钱包支付");
                }
                Purse.TakePinCheck(r);
                var purse = Purse.Of(r.Store, (long)order["personId"]);
                double price = (double)order["amount"];
                if ((double)purse["balance"] < price)
                {
                    throw new ApiError("钱包余额不足");
                }
                purse["balance"] = Math.Round((double)purse["balance"] - price, 2);
                order["pamount"] = price;
                SetPaid(r.Store, order, "钱包");
                Purse.Bill(r.Store, (long)order["personId"], Purse.BillPay, price, order, "钱包");
                return new { result = 1, sn = (string)order["sn"] };
            });

            // The pay parameters handed to the payment SDKs; the order stays unpaid until the platform reports it paid.
            api.On("Orders/pay/ump.do", r =>
            {
                var order = ForPlatform(r, null);
                return new { result = 1, tradeNo = (string)order["tradeNo"] };
            });
            api.On("Orders/pay/al.do", r => AliReply(ForPlatform(r, null)));
            api.On("Orders/pay/wx.do", r => WxReply(ForPlatform(r, null)));
            api.On("activity/pay/al.do", r => AliReply(ForPlatform(r, Activity)));
            api.On("activity/pay/wx.do", r => WxReply(ForPlatform(r, Activity)));
            api.On("courseBrief/al.do", r => AliReply(ForPlatform(r, Course)));
            api.On("courseBrief/wx.do", r => WxReply(ForPlatform(r, Course)));

            // Asked when the phone is back from a payment SDK: joinState "2" paid, "1" not paid.
            api.On("Orders/query.do", r =>
            {
                int state = State(Own(r, r.Need("sn")));
                return new { result = 1, joinState = state == Unpaid || state == Cancelled ? "1" : "2" };
            });

            // My orders of one goods type, optionally in one state, newest first; id: the last one the page has.
            api.On("Orders/my.do", r =>
            {
                long me = (long)r.NeedUser()["id"];
                int gt = r.Int("gt") ?? Activity;
                int? state = r.Int("state");
                long? before = r.Long("id");
                int rows = Math.Max(r.Int("rows") ?? 40, 1);
                var list = r.Store.Table("orders")
                    .Where(o => (long)o["personId"] == me && (int)o["gt"] == gt && (before == null || (long)o["id"] < before))
                    .Where(o => state == null || State(o) == state)
                    .OrderByDescending(o => (long)o["id"]).Take(rows + 1).ToList();
                return new
                {
                    result = 1,
                    next = list.Count > rows ? 1 : 0,
                    list = list.Take(rows).Select(o => new
                    {
                        id = (long)o["id"], activityId = gt == Activity ? (long?)o["rid"] : null, relationId = (long?)o["rid"],
                        goodsType = gt, orgName = (string)o["orgName"], state = State(o), sn = (string)o["sn"],
                        amount = (double)o["amount"], name = (string)o["name"], img = (string)o["img"], orderTime = (long)o["otime"],
                    }),
                };
            });

            // One order: amount is the part not paid from the wallet (the page shows pamount + amount); rest the ms left to
            // pay (unpaid) or to ask for a refund (paid).
            api.On("Orders/info.do", r =>
            {
                var order = Own(r, r.Long("id") ?? throw new ApiError("缺少参数 id"));
                int state = State(order);
                double pamount = (double?)order["pamount"] ?? 0;
                long? rest = null;
                if (state == Unpaid)
                {
                    rest = (long)order["otime"] + (long)PayTime.TotalMilliseconds - Now();
                }
                else if (state == Paid)
                {
                    rest = (long)order["ptime"] + (long)RefundTime.TotalMilliseconds - Now();
                }
                return new
                {
                    result = 1, state, sn = (string)order["sn"], amount = Math.Round((double)order["amount"] - pamount, 2), pamount,
                    otime = (long)order["otime"], ptime = (long?)order["ptime"], rest, gt = (int)order["gt"], rid = (long)order["rid"],
                };
            });

            // Refund of a paid order: the wallet's part goes back to the wallet at once (state 0); a part paid through a
            // platform waits for the platform's refund (state 1, order refunding).
            api.On("Orders/refund.do", r =>
            {
                var order = Own(r, r.Need("sn"));
                if (State(order) != Paid)
                {
                    throw new ApiError("该订单不能退款");
                }
                double pamount = (double?)order["pamount"] ?? 0;
                if (pamount > 0)
                {
                    var purse = Purse.Of(r.Store, (long)order["personId"]);
                    purse["balance"] = Math.Round((double)purse["balance"] + pamount, 2);
                    Purse.Bill(r.Store, (long)order["personId"], Purse.BillRefund, pamount, order, "钱包");
                }
                bool platform = (double)order["amount"] - pamount > 0;
                order["state"] = platform ? Refunding : Refunded;
                return new { result = 1, state = platform ? 1 : 0 };
            });

            // Cancels an unpaid order.
            api.On("Orders/delete.do", r =>
            {
                var order = Own(r, r.Long("id") ?? throw new ApiError("缺少参数 id"));
                if (State(order) != Unpaid)
                {
                    throw new ApiError("该订单不能取消");
                }
                order["state"] = Cancelled;
                return new { result = 1 };
            });
        }

        /// <summary>
        /// The person's unpaid order of these goods, or a new one (a top-up is always new). gt: Activity, Course or TopUp;
        /// rid: the activity or course id; name, img, orgName: what the order lists show.
        /// </summary>
        public static JObject Make(Store store, long personId, int gt, long rid, string name, double amount, string img = null, string orgName = null)
        {
            if (gt != TopUp)
            {
                var open = store.Table("orders").FirstOrDefault(o => (long)o["personId"] == personId && (int)o["gt"] == gt
                    && (long)o["rid"] == rid && State(o) == Unpaid);
                if (open != null)
                {
                    return open;
                }
            }
            string sn;
            do
            {
                sn = DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
            }
            while (store.Find("orders", "sn", sn) != null);
            return store.Insert("orders", new JObject
            {
                ["sn"] = sn, ["personId"] = personId, ["gt"] = gt, ["rid"] = rid, ["name"] = name, ["img"] = img,
                ["orgName"] = orgName, ["amount"] = Math.Round(amount, 2), ["pamount"] = 0.0, ["state"] = Unpaid,
                ["otime"] = Now(), ["ptime"] = null, ["plat"] = null, ["tradeNo"] = null,
            });
        }

        /// <summary>The reply of the actions that make an order (ActivitySnModel): its sn, id and the wallet balance.</summary>
        public static object SnReply(Store store, JObject order)
        {
            var purse = Purse.Of(store, (long)order["personId"]);
            return new { result = 1, sn = (string)order["sn"], balance = (double)purse["balance"], id = (long)order["id"] };
        }

        /// <summary>
        /// The payment platform's notice that the order sn was paid through it (plat: the client's platform code). Not an
        /// action: the platforms are not rebuilt, so only a test calls this. The wallet's part is taken then.
        /// </summary>
        public static void PlatformPaid(Store store, string sn, string plat)
        {
            lock (store.Sync)
            {
                var order = store.Find("orders", "sn", sn) ?? throw new ArgumentException("no order " + sn);
                if (State(order) != Unpaid)
                {
                    return;
                }
                long person = (long)order["personId"];
                var purse = Purse.Of(store, person);
                double price = (double)order["amount"];
                if ((int)order["gt"] == TopUp)
                {
                    purse["balance"] = Math.Round((double)purse["balance"] + price, 2);
                    Purse.Bill(store, person, Purse.BillTopUp, price, order, plat);
                }
                else
                {
                    double wallet = Math.Min((double?)order["pamount"] ?? 0, (double)purse["balance"]);
                    order["pamount"] = wallet;
                    if (wallet > 0)
                    {
                        purse["balance"] = Math.Round((double)purse["balance"] - wallet, 2);
                        Purse.Bill(store, person, Purse.BillPay, wallet, order, "钱包");
                    }
                    Purse.Bill(store, person, Purse.BillPlatformPay, price - wallet, order, plat);
                }
                SetPaid(store, order, plat);
            }
        }

        /// <summary>The order's state, after the pay and refund times have run out.</summary>
        static int State(JObject order)
        {
            int state = (int)order["state"];
            if (state == Unpaid && Now() >= (long)order["otime"] + (long)PayTime.TotalMilliseconds)
            {
                order["state"] = state = Cancelled;
            }
            else if (state == Paid && Now() >= (long)order["ptime"] + (long)RefundTime.TotalMilliseconds)
            {
                order["state"] = state = Done;
            }
            return state;
        }

        static void SetPaid(Store store, JObject order, string plat)
        {
            order["state"] = Paid;
            order["ptime"] = Now();
            order["plat"] = plat;
        }

        static JObject Own(Req r, object key)
        {
            long me = (long)r.NeedUser()["id"];
            var order = r.Store.Find("orders", key is string ? "sn" : "id", key);
            if (order == null || (long)order["personId"] != me)
            {
                throw new ApiError("订单不存在");
            }
            return order;
        }

        /// <summary>
        /// The unpaid order sn of the goods type gt (null: any) about to be paid through a platform; pamount (the wallet
        /// part the page offers, after the PIN) is kept for when the platform reports the payment.
        /// </summary>
        static JObject ForPlatform(Req r, int? gt)
        {
            var order = Own(r, r.Need("sn"));
            if (gt != null && (int)order["gt"] != gt)
            {
                throw new ApiError("订单不存在");
            }
            if (State(order) != Unpaid)
            {
                throw new ApiError("订单已支付或已取消");
            }
            double wallet = 0;
            if (r["pamount"] != null && (int)order["gt"] != TopUp)
            {
                Purse.TakePinCheck(r);
                double.TryParse(r["pamount"], NumberStyles.Float, CultureInfo.InvariantCulture, out wallet);
                wallet = Math.Max(0, Math.Min(Math.Min(wallet, (double)Purse.Of(r.Store, (long)order["personId"])["balance"]), (double)order["amount"]));
            }
            order["pamount"] = Math.Round(wallet, 2);
            if ((string)order["tradeNo"] == null)
            {
                order["tradeNo"] = order["sn"] + RandomNumberGenerator.GetInt32(0, 10000).ToString("D4");
            }
            return order;
        }

        // Alipay's order string: the trade number, subject and the amount left to pay.
        static object AliReply(JObject order)
        {
            string fee = ((double)order["amount"] - (double)order["pamount"]).ToString("F2", CultureInfo.InvariantCulture);
            return new { result = 1, msg = "out_trade_no=\"" + order["sn"] + "\"&subject=\"" + order["name"] + "\"&total_fee=\"" + fee + "\"" };
        }

        // WeChat Pay's app request; the merchant's ids and signing key belong to the operator and are not in the stand-in.
        static object WxReply(JObject order)
        {
            return new
            {
                result = 1, appid = (string)null, partnerid = (string)null, prepayid = (string)order["tradeNo"],
                noncestr = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)), package = "Sign=WXPay", sign = (string)null,
                timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture),
            };
        }

        static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
