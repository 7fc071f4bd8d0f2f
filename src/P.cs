/*
 * Wraps Unity logging behind a global switch that starts off. SetEnable controls every method
 * except LogError, which always logs.
 */
using System.Security.Cryptography;
using System.Net.Sockets;

using UnityEngine;

public class P
{
	
	static bool _isEnable = false;
	
	public static void SetEnable(bool enable){
		_isEnable = enable;
	}
	
	public static void Log(object o){
		if (_isEnable) {
			Debug.Log (o + "\n");
		}
	}
	public static void LogWarning(object o){
		if (_isEnable) {
			Debug.LogWarning(o);
		}
	}
	public static void LogError(object o){
			Debug.LogError(o);
	}
	
	public static void LogRed(object o){
		if (_isEnable) {
			// The color tags are Unity rich text, so the message shows coloured in the console.
			Debug.Log("<color=red>" + o +"</color>");
		}
	}	
	public static void LogGreen(object o){
		if (_isEnable) {
			Debug.Log("<color=green>" + o +"</color>");
		}
	}
	
	public static void LogTime(string whatareyoudoing){
		if (_isEnable) {
			// The frame count and real time since startup let successive calls be compared.
			LogGreen("[LOGTIME]: " + whatareyoudoing + " Frame Count:" + Time.frameCount + "  at time:" + Time.realtimeSinceStartup);
		}
	}
}
