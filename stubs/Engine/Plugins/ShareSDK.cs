// Stand-in for the ShareSDK for Unity plug-in (namespace cn.sharesdk.unity3d, its static v2 API): no native
// SDK and no network. A share menu or a third-party login answers at once, through the handler the caller
// passed, with the outcome a test set in ShareSDK.NextResult (default: the user cancelled).
using System;
using System.Collections;
using System.Collections.Generic;

namespace cn.sharesdk.unity3d
{
	public static class ShareSDK
	{
		// ---- set by a test: what the user does next ----

		/// <summary>Outcome that every following share menu and login reports, until changed.</summary>
		public static ResponseState NextResult = ResponseState.Cancel;
		/// <summary>Platform the user picks in a share menu.</summary>
		public static PlatformType NextPlatform = PlatformType.WeChat;
		/// <summary>User info a successful getUserInfo hands over, keyed as the platform names them (openid, nickname, sex, headimgurl, gender, figureurl_qq_2 ...).</summary>
		public static Hashtable UserInfo = new Hashtable();
		/// <summary>Error table reported with ResponseState.Fail.</summary>
		public static Hashtable Error = new Hashtable();

		// ---- what the app did ----

		public static string CallbackObjectName;
		public static string AppKey;
		public static readonly Dictionary<PlatformType, Hashtable> PlatformConfigs = new Dictionary<PlatformType, Hashtable>();
		/// <summary>Content of the last share menu shown.</summary>
		public static Hashtable LastShareContent;
		/// <summary>Platforms the user is signed in to (after a successful getUserInfo, until cancelAuthorie).</summary>
		public static readonly List<PlatformType> Authorized = new List<PlatformType>();

		public static void setCallbackObjectName(string objectName)
		{
			CallbackObjectName = objectName;
		}

		public static void open(string appKey)
		{
			AppKey = appKey;
		}

		public static void setPlatformConfig(PlatformType type, Hashtable configInfo)
		{
			PlatformConfigs[type] = configInfo;
		}

		/// <summary>Shows the menu of platforms (all when types is null); the user picks NextPlatform and the share ends with NextResult.</summary>
		public static void showShareMenu(PlatformType[] types, Hashtable content, int x, int y, MenuArrowDirection direction, ShareResultEvent resultHandler)
		{
			LastShareContent = content;
			PlatformType type = NextPlatform;
			if (types != null && types.Length > 0 && Array.IndexOf(types, type) < 0)
				type = types[0];
			if (resultHandler != null)
				resultHandler(NextResult, type, NextResult == ResponseState.Success ? content : new Hashtable(),
					NextResult == ResponseState.Fail ? Error : new Hashtable(), true);
		}

		/// <summary>Signs in to the platform and reads the user's info: NextResult, with UserInfo on success.</summary>
		public static void getUserInfo(PlatformType type, GetUserInfoResultEvent resultHandler)
		{
			ResponseState state = NextResult;
			if (state == ResponseState.Success && !Authorized.Contains(type))
				Authorized.Add(type);
			if (resultHandler != null)
				resultHandler(state, type, state == ResponseState.Success ? UserInfo : new Hashtable(),
					state == ResponseState.Fail ? Error : new Hashtable());
		}

		/// <summary>Signs out of the platform (the SDK's own spelling).</summary>
		public static void cancelAuthorie(PlatformType type)
		{
			Authorized.Remove(type);
		}
	}
}
