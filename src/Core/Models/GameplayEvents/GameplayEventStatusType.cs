/*
 * Event states; Dummy is set to zero, so an unset field reads Dummy.
 */
namespace LORRETEC.Core.Models.GameplayEvents
{
    public enum GameplayEventStatusType
    {
        Dummy = 0,
        Active,
        Outdated
    }
}
