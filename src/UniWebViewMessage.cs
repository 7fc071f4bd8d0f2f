using UnityEngine;
using System.Collections.Generic;

public struct UniWebViewMessage {
	public string rawMessage {
		get;
		private set;
	}

	public string scheme {
		get;
		private set;
	}

	public string path {
		get;
		private set;
	}

	public Dictionary<string, string> args {
		get;
		private set;
	}

	public UniWebViewMessage (string rawMessage) : this() {
		this.rawMessage = rawMessage;
		string[] strs = rawMessage.Split(new string[]{"://"}, System.StringSplitOptions.None);
		
		if (strs.Length >= 2){
			scheme = strs[0];
			
			string tmpStr = string.Empty;
			for(int i = 1; i < strs.Length; i ++){
				tmpStr += strs[i];
			}
			string[] pathAndQueryStrs = tmpStr.Split("?"[0]);

			path = pathAndQueryStrs[0].TrimEnd("/"[0]);

			args = new Dictionary<string, string>();
			if (pathAndQueryStrs.Length > 1) {
				string queryString = pathAndQueryStrs[1];
				string[] queryItems = queryString.Split("&"[0]);
				foreach (string queryItemString in queryItems) {
					string[] queryItemArr = queryItemString.Split("="[0]);
					// Items without '=' are dropped, and a repeated key keeps its last value. A
					// value is cut at its second '='.
					if (queryItemArr.Length > 1) {
						args[queryItemArr[0]] = UnityEngine.WWW.UnEscapeURL(queryItemArr[1]);
					}
				}
			}
		} else {
			Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
		}
	}
}
