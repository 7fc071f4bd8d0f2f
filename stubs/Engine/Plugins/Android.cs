// Stand-in for Unity's AndroidJavaObject / AndroidJavaClass, the bridge to the phone's Java side: no phone.
// Every call is recorded in AndroidJavaObject.Calls (key: method or field name, value: the arguments);
// a call answers what the host or a test put in AndroidJavaObject.Answers under that name (getMyPos: the
// position, see MyPos), else what a phone always answers (its status bar height), else default(T).
// Nothing here ever reports a payment on its own.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public static readonly List<KeyValuePair<string, object[]>> Calls = new List<KeyValuePair<string, object[]>>();
		/// <summary>What the phone answers, by method or field name, e.g. Answers["getStatusBarHeight"] = "0".</summary>
		public static readonly Dictionary<string, object> Answers = new Dictionary<string, object>();

		/// <summary>The position getMyPos answers, "longitude,latitude"; null: no fix (GPS off).</summary>
		public static string MyPos
		{
			get { object v; return Answers.TryGetValue("getMyPos", out v) ? v as string : null; }
			set { Answers["getMyPos"] = value; }
		}

		/// <summary>What a phone answers when nothing else is set: its status bar height in pixels.</summary>
		static readonly Dictionary<string, object> Phone = new Dictionary<string, object> { { "getStatusBarHeight", "50" } };

		public readonly string className;

		public AndroidJavaObject(string className)
		{
			this.className = className;
		}

		public void Call(string methodName, params object[] args)
		{
			Record(methodName, args);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			Record(methodName, args);
			return Answer<T>(methodName);
		}

		protected static void Record(string name, object[] args)
		{
			Calls.Add(new KeyValuePair<string, object[]>(name, args ?? new object[0]));
		}

		protected static T Answer<T>(string name)
		{
			object v;
			if ((Answers.TryGetValue(name, out v) || Phone.TryGetValue(name, out v)) && v is T)
				return (T)v;
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Record(methodName, args);
		}

		/// <summary>A static field; an object field (e.g. UnityPlayer.currentActivity) is a Java object standing for it.</summary>
		public T GetStatic<T>(string fieldName)
		{
			Record(fieldName, null);
			if (typeof(T) == typeof(AndroidJavaObject) && !Answers.ContainsKey(fieldName))
				return (T)(object)new AndroidJavaObject(className + "." + fieldName);
			return Answer<T>(fieldName);
		}
	}
}
