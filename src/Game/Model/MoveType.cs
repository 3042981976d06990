namespace LORRETEC.Game.Model
{
    /// <summary>
    /// How a unit moves; a tower aims at one kind, or at Both.
    /// </summary>
    public enum MoveType
    {
        Ground,
        Air,
        Both
    }
}
