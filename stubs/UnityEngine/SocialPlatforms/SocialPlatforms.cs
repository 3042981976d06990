// Stand-in for Unity's UnityEngine.SocialPlatforms (not the real engine): the game only imports the namespace.
namespace UnityEngine.SocialPlatforms
{
    public enum TimeScope
    {
        Today,
        Week,
        AllTime
    }
}
