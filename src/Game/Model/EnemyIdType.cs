namespace LORRETEC.Game.Model
{
    /// <summary>
    /// Which zombie the level info scene shows; the name also keys its title and description terms.
    /// </summary>
    public enum EnemyIdType
    {
        GenericZombie,
        CharacterZombie
    }
}
