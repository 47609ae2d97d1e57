// Stand-in for the Java side's com.unity3d.player.UnityPlayer and the player activity it holds.
namespace com.unity3d.player
{
    public class UnityPlayerActivity
    {
    }

    public class UnityPlayer
    {
        public static UnityPlayerActivity currentActivity = new UnityPlayerActivity();
    }
}
