namespace LORRETEC.Core.Models
{
    /// <summary>
    /// A level is locked until it is completed. GetStarsCount reads the stars as the value minus one.
    /// </summary>
    public enum CampaignLevelStatusType
    {
        NotCompleted = 0,
        CompletedStar0 = 1,
        CompletedStar1 = 2,
        CompletedStar2 = 3,
        CompletedStar3 = 4,
        Locked = NotCompleted
    }
}
