/// <summary>
/// The arguments of every web event: data carries the url, title, media type or info as text.
/// </summary>
public class WebModuleArgs : System.EventArgs
{
    public string data;
}
