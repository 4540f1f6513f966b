// Stand-in for the ad plugin's YManager (not the plugin): it shows no ad and prints each request.
using UnityEngine;

public class YManager : MonoBehaviour
{
    public void f_Start()
    {
        Engine.Print("ad: f_Start");
    }

    public static void InterstitialShow()
    {
        Engine.Print("ad: InterstitialShow");
    }

    public static void RateApp()
    {
        Engine.Print("ad: RateApp");
    }

    public static void OpenSite()
    {
        Engine.Print("ad: OpenSite");
    }

    /// <summary>As the plugin's exit dialog answered yes: the application quits.</summary>
    public static void AppTryExit()
    {
        Engine.Print("ad: AppTryExit");
        Application.Quit();
    }
}
