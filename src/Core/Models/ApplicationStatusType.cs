namespace LORRETEC.Core.Models
{
    /// <summary>
    /// NotRunning is the default, so the first Running reported counts as a change.
    /// </summary>
    public enum ApplicationStatusType
    {
        NotRunning = 0,
        Running,
        Paused
    }
}
