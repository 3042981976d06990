using LORRETEC.Game.Model;

namespace LORRETEC.Game.LevelControl
{
    /// <summary>
    /// Builds the waves of a level; one generator for the campaign, one for survival.
    /// </summary>
    public interface IWaveDescriptionGenerator
    {
        void Initialize(float damageWhenEscapeMultiplier);

        WaveDescription GenerateWaveDescription(int waveNumber);

        int GetMaxWave();
    }
}
