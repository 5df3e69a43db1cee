// Stand-in for the WebMediator web-view plug-in: there is no web view here, so it shows nothing.
public static class WebMediator
{
    public static void Install()
    {
    }

    public static void LoadUrl(string url)
    {
    }

    public static void SetMargin(int left, int top, int right, int bottom)
    {
    }

    public static void Show()
    {
    }

    public static void Hide()
    {
    }

    public static void PollMessage()
    {
    }
}
