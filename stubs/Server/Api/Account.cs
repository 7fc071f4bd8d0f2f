// Stand-in for the backend's account actions: login, register with SMS code, find password, QQ/WeChat login, log out.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Server
{
    /// <summary>
    /// Tables: "accounts" rows {accountNo, password, personId} or {openid, ssoType, personId} (third-party login);
    /// "persons" rows shaped as the client's Person {id, name, sex, contact, place, speciality, height, weight,
    /// birth, yiAge, img, fansCount, attentionCount}. SMS codes: type 0 = register / find password.
    /// </summary>
    public static class Account
    {
        static readonly Regex Mobile = new Regex(@"^1\d{10}$");

        public static void Map(Api api)
        {
            api.On("sendSMSVerification.do", r =>
            {
                string mobile = r.Need("mobile");
                if (!Mobile.IsMatch(mobile))
                {
                    throw new ApiError("手机号码格式不正确");
                }
                string type = r["type"] ?? "0";
                string code = r.Store.MakeSmsCode(mobile, type);
                // Texting is a phone-network service: the code goes to the log instead.
                r.Log("SMS to " + mobile + " (type " + type + "): " + code);
                return new { result = 1 };
            });

            api.On("personAccount/reg.do", r =>
            {
                string no = r.Need("accountNo");
                string password = r.Need("password");
                string smsCode = r.Need("smsCode");
                if (!Mobile.IsMatch(no))
                {
                    throw new ApiError("账号不是手机号码");
                }
                if (password.Length < 6)
                {
                    throw new ApiError("密码少于6位");
                }
                if (r.Store.Find("accounts", "accountNo", no) != null)
                {
                    throw new ApiError("该手机号已注册");
                }
                if (r.Store.CheckSmsCode(no, "0", smsCode) == null)
                {
                    throw new ApiError("验证码不正确，请重新获取");
                }
                r.Store.DropSmsCode(no, "0");
                var person = NewPerson(r.Store, no, null, no, null);
                r.Store.Insert("accounts", new JObject { ["accountNo"] = no, ["password"] = password, ["personId"] = person["id"] });
                return new { result = 1, message = "注册成功", person };
            });

            api.On("personAccount/login.do", r =>
            {
                string no = r.Need("accountNo");
                string password = r.Need("password");
                var account = r.Store.Find("accounts", "accountNo", no);
                if (account == null || (string)account["password"] != password)
                {
                    throw new ApiError("用户名或密码错误");
                }
                r.Session.PersonId = (long)account["personId"];
                return new { result = 1, message = "登录成功", person = r.User };
            });

            api.On("personAccount/smsCodeValidate.do", r =>
            {
                string no = r.Need("accountNo");
                string smsCode = r.Need("smsCode");
                if (r.Store.Find("accounts", "accountNo", no) == null)
                {
                    throw new ApiError("该手机号未注册");
                }
                var sms = r.Store.CheckSmsCode(no, "0", smsCode);
                if (sms == null)
                {
                    throw new ApiError("验证码不正确，请重新获取");
                }
                // resetPassword.do accepts a new password for this number while the code lives.
                sms.Validated = true;
                return new { result = 1 };
            });

            api.On("personAccount/resetPassword.do", r =>
            {
                string no = r.Need("accountNo");
                string password = r.Need("password");
                var account = r.Store.Find("accounts", "accountNo", no);
                if (account == null)
                {
                    throw new ApiError("该手机号未注册");
                }
                if (!r.Store.SmsCodes.TryGetValue(no + "/0", out var sms) || !sms.Validated
                    || DateTime.UtcNow - sms.Made > r.Store.SmsCodeLife)
                {
                    throw new ApiError("请先验证手机号");
                }
                if (password.Length < 6)
                {
                    throw new ApiError("密码少于6位");
                }
                account["password"] = password;
                r.Store.DropSmsCode(no, "0");
                return new { result = 1, message = "修改成功" };
            });

            // QQ (type 0) or WeChat (type 1) login: the first login with an openid makes its account and person.
            api.On("personAccount/sso.do", r =>
            {
                string openid = r.Need("openid");
                string type = r["type"] ?? "0";
                var account = r.Store.Table("accounts").FirstOrDefault(a => (string)a["openid"] == openid && (string)a["ssoType"] == type);
                if (account == null)
                {
                    var person = NewPerson(r.Store, r["name"], r.Int("sex"), null, r["img"]);
                    account = r.Store.Insert("accounts", new JObject { ["openid"] = openid, ["ssoType"] = type, ["personId"] = person["id"] });
                }
                r.Session.PersonId = (long)account["personId"];
                return new { result = 1, message = "登录成功", person = r.User };
            });

            // Log out: the session ends; the next request gets a new one.
            api.On("personAccount/exit.do", r =>
            {
                r.Store.Sessions.Remove(r.Session.Id);
                return new { result = 1 };
            });
        }

        static JObject NewPerson(Store store, string name, int? sex, string contact, string img)
        {
            return store.Insert("persons", new JObject
            {
                ["name"] = name, ["sex"] = sex, ["contact"] = contact, ["place"] = null, ["speciality"] = null,
                ["height"] = null, ["weight"] = null, ["birth"] = null, ["yiAge"] = null, ["img"] = img,
                ["fansCount"] = 0, ["attentionCount"] = 0,
            });
        }
    }
}
