using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: does Unity's part. Arguments: the config URL (DownloadText.path, where c.txt lies),
/// the data folder (Application.persistentDataPath), the phone's position "longitude,latitude"
/// and how many seconds of frames to run.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string config = args.Length > 0 ? args[0] : "http://127.0.0.1:8081/";
        Application.persistentDataPath = args.Length > 1 ? args[1] : System.IO.Path.Combine(System.IO.Path.GetTempPath(), "app-data");
        AndroidJavaObject.MyPos = args.Length > 2 ? args[2] : null;
        float seconds = args.Length > 3 ? float.Parse(args[3], CultureInfo.InvariantCulture) : 10f;

        Debug.Log("start: config " + config + ", data " + Application.persistentDataPath);
        StartScene.Build(config);
        for (float t = 0; t < seconds && !Application.isQuit; t += 1f / 30f)
        {
            EngineLoop.Step(1f / 30f);
            System.Threading.Thread.Sleep(5);
        }
        Debug.Log("stop: IpIsOK " + DownloadText.IpIsOK + ", page " + YXFrame.Instanse().GetCurrmentPagePath());
        return 0;
    }
}
