// Stand-in for the deep-link plug-in: the host sets IsTriggered when it opens the app through a link.
public static class UnityDeeplinks
{
    public static bool IsTriggered;
}
