/*
 * Holds the logged-in user's profile, location, city and lookup lists as static fields shared
 * across the app; ObletroTool helpers read and write them. The faceImg setter is the only member
 * with behavior: when the URL changes it drops the cached faceTexture and, for a non-empty URL,
 * starts a download coroutine on the frame whose callback stores the texture and refreshes the
 * face picture on open pages.
 */
using UnityEngine;
using System.Collections.Generic;

//存放人员登录成功后，相关的个人信息

public class UserAccountInformation
{
    public static bool isLogin = false;

    #region 人员个人信息
    //人员信息
    public static long id;
    public static string name;
    public static byte? sex;
    public static string contact;
    public static string address;
    public static float? height;
    public static float? weight;
    public static long? birth;
    public static long? applyBirth;
    public static int year;
    public static int month;
    public static int day;
    public static int advantage;
    public static string speciality;
    public static string yiAge;
    private static string mfaceImg;
    public static string faceImg
    {
        set
        {
            // Assigning the same URL again does nothing, so no second download starts.
            if (mfaceImg != value)
            {
                UserAccountInformation.faceTexture = null;
                mfaceImg = value;
                P.LogGreen("faceImage:" + mfaceImg);
                // A null or empty URL leaves faceTexture null and starts no download.
                if (mfaceImg != null && mfaceImg.Length > 0)
                    YXFrame.Instanse().StartCoroutine(DownLoadPic.GetImg(mfaceImg, delegate(Texture t) 
                    {
                        P.LogGreen("download:" + mfaceImg + "succ");
                        UserAccountInformation.faceTexture = t;

                        //更新所有已经展示个人头像且处于游戏显示的界面头像
                        ObletroTool.UpdateCurrmentPagesFaceTexture();
                    }));
            }
        }
        get
        {
            return mfaceImg;
        }
    }
    
    public static string currentCityName;
    public static double? longitude;
    public static double? latitude;
    /// <summary>
    /// Search sends no request while this is null.
    /// </summary>
    public static long? cityId; //用于搜索
    public static long? regPlace;
    public static string placeName;
    public static string groupUpImg;
    #endregion

    /// <summary>
    /// Filled by ObletroTool.ParseCityCode; GetCityId returns null while it is null.
    /// </summary>
    public static Dictionary<string, long> cityList; //机构所在的地区
    public static int? tempActType; //活动类型
    public static List<ActivityType> actTypeList; //活动类型列表
    public static List<Profession> listProfession; //搜索专业列表

    public static LOGIN_TYPE? loginType;//登录类型 包括手机号 QQ号 微信 微博
    public static int? CodeCountdown; //验证码倒计时
    public static float? CodeTime;

    public static string GPSPushCityName;//推送的城市名字信息

    /// <summary>
    /// Null until the current face image has downloaded.
    /// </summary>
    public static Texture faceTexture;

    public static string DeviceToken;
}
