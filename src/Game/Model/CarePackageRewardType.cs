/*
 * Care package rewards; None, the zero value, is the default reward.
 */
namespace LORRETEC.Game.Model
{
    public enum CarePackageRewardType
    {
        None,
        Experience,
        Gold,
        Health
    }
}
