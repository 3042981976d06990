namespace LORRETEC.Core.Models.GameplayEvents
{
    /// <summary>
    /// The value is the number of notification boxes an event takes.
    /// </summary>
    public enum GameplayEventViewType
    {
        First = 1,
        Second = 2,
        Small = First,
        Middle = Second
    }
}
