// Stand-in for the backend's wallet actions: balance, bills, top-up order, withdraw, bank cards, pay PIN, wallet phone.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Server
{
    /// <summary>
    /// Tables: "purses" {personId, balance, pin, phone} (one per person, made on first use);
    /// "bills" {pid, amount, oid, type, time, op, plat, state, title}, type as QianbaoJiaoyiTypeEnum (0 wallet pay,
    /// 1 wallet refund, 2 top-up, 3 withdraw with state 0 applied .. 3 done, 4 platform pay, 5 platform refund), op "+"/"-";
    /// "bankCards" {personId, bid, cname, cno, openBank, phone, name, idno} (one card a person, as the pages offer);
    /// "banks" {id, name}. SMS codes (sendSMSVerification.do): type 2 change PIN, 3 forgotten PIN, 4 bind a card, 5 bind the
    /// wallet phone. A PIN checked by purse/pin/check.do allows one payment or withdrawal in that session; a phone verified
    /// by SMS (purse/phone/set.do or purse/phone/check.do) allows one purse/pin/set.do.
    /// </summary>
    public static class Purse
    {
        public const int BillPay = 0, BillRefund = 1, BillTopUp = 2, BillWithdraw = 3, BillPlatformPay = 4, BillPlatformRefund = 5;
        static readonly Regex Mobile = new Regex(@"^1\d{10}$");
        static readonly Regex Pin = new Regex(@"^\d{6}$");
        static readonly Regex CardNo = new Regex(@"^(\d{16}|\d{19})$");

        sealed class Checks
        {
            public bool Pin;
            public bool Phone;
        }

        static readonly ConditionalWeakTable<Session, Checks> checks = new ConditionalWeakTable<Session, Checks>();

        public static void Map(Api api)
        {
            // The wallet entry of the "mine" page: 3 no phone bound, 2 no PIN set, 1 PIN to enter, 0 PIN entered in this session.
            api.On("purse.do", r =>
            {
                var purse = Of(r.Store, (long)r.NeedUser()["id"]);
                return new { result = 1, pin = PinState(r, purse), phone = (string)purse["phone"] };
            });

            api.On("purse/info.do", r =>
            {
                var user = r.NeedUser();
                var purse = Of(r.Store, (long)user["id"]);
                // cash 0: a withdrawal may be applied for; 1 while one is still being handled.
                bool pending = Bills(r.Store, (long)user["id"]).Any(b => (int)b["type"] == BillWithdraw && (int?)b["state"] < 2);
                return new { result = 1, img = (string)user["img"], balance = (double)purse["balance"], phone = (string)purse["phone"], cash = pending ? 1 : 0 };
            });

            // Bills of one month ("year,month"), optionally of one type, newest first, paged; invest: all payments less refunds.
            api.On("purse/billlist.do", r =>
            {
                long me = (long)r.NeedUser()["id"];
                var all = Bills(r.Store, me).ToList();
                double invest = all.Where(b => (int)b["type"] == BillPay || (int)b["type"] == BillPlatformPay).Sum(b => (double)b["amount"])
                    - all.Where(b => (int)b["type"] == BillRefund || (int)b["type"] == BillPlatformRefund).Sum(b => (double)b["amount"]);
                IEnumerable<JObject> rows = all;
                string[] date = (r["date"] ?? "").Split(',');
                if (date.Length == 2 && int.TryParse(date[0], out int year) && int.TryParse(date[1], out int month))
                {
                    rows = rows.Where(b =>
                    {
                        var t = DateTimeOffset.FromUnixTimeMilliseconds((long)b["time"]).LocalDateTime;
                        return t.Year == year && t.Month == month;
                    });
                }
                int? type = r.Int("type");
                if (type != null)
                {
                    rows = rows.Where(b => (int)b["type"] == type);
                }
                var list = rows.OrderByDescending(b => (long)b["time"]).ThenByDescending(b => (long)b["id"]).ToList();
                int page = Math.Max(r.Int("page") ?? 1, 1), size = Math.Max(r.Int("rows") ?? 30, 1);
                return new { result = 1, total = list.Count, invest = Math.Round(invest, 2), rows = list.Skip((page - 1) * size).Take(size) };
            });

            // A top-up order; it is paid through a payment platform (Orders/pay/ump.do, al.do, wx.do).
            api.On("purse/pay.do", r =>
            {
                long me = (long)r.NeedUser()["id"];
                double amount = Amount(r);
                var order = Orders.Make(r.Store, me, Orders.TopUp, 0, "钱包充值", amount);
                return new { result = 1, sn = (string)order["sn"] };
            });

            // Withdrawal to the bound card after the PIN: the amount leaves the balance at once, the bill waits as applied.
            api.On("purse/cash.do", r =>
            {
                long me = (long)r.NeedUser()["id"];
                double amount = Amount(r);
                var card = r.Store.Table("bankCards").FirstOrDefault(c => (long)c["personId"] == me);
                if (card == null)
                {
                    throw new ApiError("请先绑定银行卡");
                }
                TakePinCheck(r);
                var purse = Of(r.Store, me);
                if (amount > (double)purse["balance"])
                {
                    throw new ApiError("钱包余额不足");
                }
                purse["balance"] = Math.Round((double)purse["balance"] - amount, 2);
                string cno = (string)card["cno"];
                Bill(r.Store, me, BillWithdraw, amount, null, card["cname"] + " 尾号" + cno.Substring(cno.Length - 4), 0);
                return new { result = 1 };
            });

            api.On("purse/card/list.do", r =>
            {
                var purse = Of(r.Store, (long)r.NeedUser()["id"]);
                return new { result = 1, pin = PinState(r, purse), rows = r.Store.Table("banks").Select(b => new { id = (int)b["id"], name = (string)b["name"] }) };
            });

            api.On("purse/card/bindlist.do", r =>
            {
                long me = (long)r.NeedUser()["id"];
                return new { result = 1, rows = r.Store.Table("bankCards").Where(c => (long)c["personId"] == me).Select(c => new { cname = (string)c["cname"], cno = (string)c["cno"] }) };
            });

            api.On("purse/card/bind.do", r =>
            {
                long me = (long)r.NeedUser()["id"];
                string cno = r.Need("cno"), phone = r.Need("phone"), code = r.Need("code");
                string name = r.Need("name"), idno = r.Need("idno"), openBank = r.Need("openBank");
                var bank = r.Store.Find("banks", "id", r.Long("bid") ?? 0) ?? throw new ApiError("请选择银行");
                if (!CardNo.IsMatch(cno))
                {
                    throw new ApiError("银行卡格式不正确");
                }
                if (idno.Length < 18)
                {
                    throw new ApiError("身份证号格式不正确");
                }
                if (r.Store.Table("bankCards").Any(c => (long)c["personId"] == me))
                {
                    throw new ApiError("已绑定银行卡，请先解绑");
                }
                if (r.Store.CheckSmsCode(phone, "4", code) == null)
                {
                    throw new ApiError("验证码不正确，请重新获取");
                }
                r.Store.DropSmsCode(phone, "4");
                r.Store.Insert("bankCards", new JObject
                {
                    ["personId"] = me, ["bid"] = bank["id"], ["cname"] = bank["name"], ["cno"] = cno, ["openBank"] = openBank,
                    ["phone"] = phone, ["name"] = name, ["idno"] = idno,
                });
                return new { result = 1 };
            });

            // Unbinds the card named by cno, or the person's card when none is named (a person has one).
            api.On("purse/card/unbind.do", r =>
            {
                long me = (long)r.NeedUser()["id"];
                string cno = r["cno"];
                int removed = r.Store.Table("bankCards").RemoveAll(c => (long)c["personId"] == me && (cno == null || (string)c["cno"] == cno));
                if (removed == 0)
                {
                    throw new ApiError("未绑定银行卡");
                }
                return new { result = 1 };
            });

            api.On("purse/pin/set.do", r =>
            {
                var purse = Of(r.Store, (long)r.NeedUser()["id"]);
                string pin = r.Need("pin");
                if (pin != r["pin1"])
                {
                    throw new ApiError("两次输入的密码不一致");
                }
                if (!Pin.IsMatch(pin))
                {
                    throw new ApiError("支付密码须为6位数字");
                }
                if ((string)purse["phone"] == null)
                {
                    throw new ApiError("请先绑定手机号");
                }
                var c = checks.GetOrCreateValue(r.Session);
                if (!c.Phone)
                {
                    throw new ApiError("请先验证手机号");
                }
                c.Phone = false;
                purse["pin"] = pin;
                return new { result = 1 };
            });

            api.On("purse/pin/check.do", r =>
            {
                var purse = Of(r.Store, (long)r.NeedUser()["id"]);
                if ((string)purse["pin"] == null)
                {
                    throw new ApiError("请先设置支付密码");
                }
                var c = checks.GetOrCreateValue(r.Session);
                c.Pin = (string)purse["pin"] == r["pin"];
                if (!c.Pin)
                {
                    throw new ApiError("支付密码错误");
                }
                return new { result = 1 };
            });

            api.On("purse/phone/set.do", r =>
            {
                var purse = Of(r.Store, (long)r.NeedUser()["id"]);
                string phone = r.Need("phone");
                if (!Mobile.IsMatch(phone))
                {
                    throw new ApiError("请输入正确的手机号码");
                }
                if ((string)purse["phone"] != null)
                {
                    throw new ApiError("钱包已绑定手机号");
                }
                if (r.Store.CheckSmsCode(phone, "5", r.Need("code")) == null)
                {
                    throw new ApiError("验证码不正确，请重新获取");
                }
                r.Store.DropSmsCode(phone, "5");
                purse["phone"] = phone;
                checks.GetOrCreateValue(r.Session).Phone = true;
                return new { result = 1 };
            });

            // The SMS check before setting, changing or resetting the PIN: a code of type 2 or 3 sent to the wallet's phone.
            api.On("purse/phone/check.do", r =>
            {
                var purse = Of(r.Store, (long)r.NeedUser()["id"]);
                string phone = r.Need("phone"), code = r.Need("code");
                if (phone != (string)purse["phone"])
                {
                    throw new ApiError("手机号与钱包绑定的手机号不一致");
                }
                string type = r.Store.CheckSmsCode(phone, "2", code) != null ? "2" : r.Store.CheckSmsCode(phone, "3", code) != null ? "3" : null;
                if (type == null)
                {
                    throw new ApiError("验证码不正确，请重新获取");
                }
                r.Store.DropSmsCode(phone, type);
                checks.GetOrCreateValue(r.Session).Phone = true;
                return new { result = 1 };
            });
        }

        /// <summary>The person's wallet row (made empty on first use).</summary>
        public static JObject Of(Store store, long personId)
        {
            return store.Find("purses", "personId", personId)
                ?? store.Insert("purses", new JObject { ["personId"] = personId, ["balance"] = 0.0, ["pin"] = null, ["phone"] = null });
        }

        /// <summary>Writes a bill of the person's wallet: type as above, the order it concerns (or null), plat the payment way.</summary>
        public static JObject Bill(Store store, long personId, int type, double amount, JObject order, string plat, int? state = null)
        {
            bool income = type == BillRefund || type == BillTopUp || type == BillPlatformRefund;
            return store.Insert("bills", new JObject
            {
                ["pid"] = personId, ["amount"] = Math.Round(amount, 2), ["oid"] = order?["id"], ["type"] = type,
                ["time"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), ["op"] = income ? "+" : "-", ["plat"] = plat,
                ["state"] = state, ["title"] = order?["name"],
            });
        }

        /// <summary>Uses up the PIN check of this session (purse/pin/check.do); without one the request fails.</summary>
        public static void TakePinCheck(Req r)
        {
            if (!checks.TryGetValue(r.Session, out var c) || !c.Pin)
            {
                throw new ApiError("请输入支付密码");
            }
            c.Pin = false;
        }

        static int PinState(Req r, JObject purse)
        {
            if ((string)purse["phone"] == null)
            {
                return 3;
            }
            if ((string)purse["pin"] == null)
            {
                return 2;
            }
            return checks.TryGetValue(r.Session, out var c) && c.Pin ? 0 : 1;
        }

        static IEnumerable<JObject> Bills(Store store, long personId)
        {
            return store.Table("bills").Where(b => (long)b["pid"] == personId);
        }

        static double Amount(Req r)
        {
            if (!double.TryParse(r.Need("amount"), NumberStyles.Float, CultureInfo.InvariantCulture, out double amount) || amount < 0.01)
            {
                throw new ApiError("金额数不正确");
            }
            return Math.Round(amount, 2);
        }
    }
}
