// Stand-in for the enums and callback types of the ShareSDK for Unity plug-in (namespace cn.sharesdk.unity3d):
// only the values and signatures src/ uses.
using System.Collections;

namespace cn.sharesdk.unity3d
{
	public enum PlatformType
	{
		QZone = 6,
		WeChat = 22,
		WeChatMoments = 23,
		QQ = 24,
	}

	public enum ContentType
	{
		News,
		Webpage,
	}

	public enum ResponseState
	{
		Success = 1,
		Fail = 2,
		Cancel = 3,
	}

	public enum MenuArrowDirection
	{
		Up,
	}

	public delegate void ShareResultEvent(ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end);

	public delegate void GetUserInfoResultEvent(ResponseState state, PlatformType type, Hashtable user, Hashtable error);
}
