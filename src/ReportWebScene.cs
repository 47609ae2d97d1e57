/// <summary>
/// Reports of the web scene: each writes one line with the report's name and all its fields.
/// </summary>
public class ReportWebScene
{
    public static void ReportLoadInfo(string url, string title, string type)
    {
        DebugWrapper.Log("ReportLoadInfo url=" + url + " title=" + title + " type=" + type);
    }

    public static void ReportWebXbaseDuration(int duration, string title, string url)
    {
        DebugWrapper.Log("ReportWebXbaseDuration duration=" + duration + " title=" + title + " url=" + url);
    }

    public static void ReportErrorCode(string url, string title, int errorCode)
    {
        DebugWrapper.Log("ReportErrorCode url=" + url + " title=" + title + " errorCode=" + errorCode);
    }
}
