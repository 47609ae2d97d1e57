namespace NW
{
    /// <summary>
    /// The arguments of a scene switch animation, passed to SceneSwitcherListener.StartSceneAnimation.
    /// </summary>
    public class ScenceSwitchInfo : System.EventArgs
    {
    }
}
