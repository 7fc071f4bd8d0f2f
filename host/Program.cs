using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: does Unity's part. Arguments: the config URL (DownloadText.path, where c.txt lies),
/// the data folder (Application.persistentDataPath), the phone's position "longitude,latitude",
/// how many seconds of frames to run, and the city the phone located (empty: none).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string config = args.Length > 0 ? args[0] : "http://127.0.0.1:8081/";
        Application.persistentDataPath = args.Length > 1 ? args[1] : System.IO.Path.Combine(System.IO.Path.GetTempPath(), "app-data");
        AndroidJavaObject.MyPos = args.Length > 2 ? args[2] : null;
        float seconds = args.Length > 3 ? float.Parse(args[3], CultureInfo.InvariantCulture) : 10f;
        string city = args.Length > 4 ? args[4] : null;

        Debug.Log("start: config " + config + ", data " + Application.persistentDataPath);
        StartScene.Advert(config);
        for (float t = 0; t < seconds && !Application.isQuit; t += 1f / 30f)
        {
            EngineLoop.Step(1f / 30f);
            if (!string.IsNullOrEmpty(city) && UIRootInit.rootInstance != null)
            {
                // what the phone's own layer does once it has located the phone and scene 1 is up
                UIRootInit.rootInstance.PushMyCityNameFromAndroid(city);
                city = null;
            }
            System.Threading.Thread.Sleep(5);
        }
        Debug.Log("stop: IpIsOK " + DownloadText.IpIsOK);
        PrintScreen();
        return 0;
    }

    /// <summary>
    /// Stands in for looking at the screen (there is no renderer): the advert, or the page shown, the texts of its
    /// active labels in tree order, and the text of any message box or confirm dialog that is showing.
    /// </summary>
    static void PrintScreen()
    {
        if (UnityEngine.Object.FindObjectOfType<LodingAdt>() != null)
        {
            // scene 0: the advert's art, no label
            Console.WriteLine("screen: advert");
            return;
        }
        Console.WriteLine("screen: page " + YXFrame.Instanse().GetCurrmentPagePath());
        GameObject page = null;
        try
        {
            page = YXFrame.Instanse().GetCurrentYXPageRoot();
        }
        catch (System.Collections.Generic.KeyNotFoundException)
        {
            // no page could be opened
        }
        if (page != null)
        {
            foreach (var label in page.GetComponentsInChildren<UILabel>())
            {
                if (!string.IsNullOrEmpty(label.text))
                {
                    Console.WriteLine("  " + label.text.Replace("\n", " "));
                }
            }
        }
        foreach (var box in UnityEngine.Object.FindObjectsOfType<TipDialog>())
        {
            if (box.gameObject.activeInHierarchy)
            {
                Console.WriteLine("message: " + box.lab.text);
            }
        }
        foreach (var tip in UnityEngine.Object.FindObjectsOfType<ConfirmTip>())
        {
            if (tip.gameObject.activeInHierarchy)
            {
                Console.WriteLine("confirm: " + tip.textLabel.text);
            }
        }
    }
}
