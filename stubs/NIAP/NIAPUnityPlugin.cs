// Stand-in for the NIAP (Naver in-app purchase) plug-in: no store is reached; the check-app request raises no result unless a test has set one.
using System;

public class NIAPUnityPlugin
{
    static NIAPUnityPlugin s_instance = new NIAPUnityPlugin();

    public static NIAPUnityPlugin getInstance()
    {
        return s_instance;
    }

    public event Action<string> onCheckAppEvent;

    // Set only by a test: the result that the next check-app requests report.
    public string checkAppResult;

    public void requestCheckApp()
    {
        if (checkAppResult != null && onCheckAppEvent != null)
            onCheckAppEvent(checkAppResult);
    }
}
