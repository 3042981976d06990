/*
 * The one scene transition, FadeInOut, which LoadLevel passes when opening a level.
 */
namespace LORRETEC.Core.Models
{
    public enum SceneTransitionType
    {
        FadeInOut
    }
}
