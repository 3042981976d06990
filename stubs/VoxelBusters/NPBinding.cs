// Stand-in for Voxel Busters' Cross Platform Native Plugins entry point (not the real plug-in): NPBinding hands out
// one in-memory instance of each service the game uses.
namespace VoxelBusters.NativePlugins
{
    public static class NPBinding
    {
        public static GameServices GameServices { get; private set; } = new GameServices();
        public static Utility Utility { get; private set; } = new Utility();
        public static Sharing Sharing { get; private set; } = new Sharing();
        public static UI UI { get; private set; } = new UI();

        internal static void Reset()
        {
            GameServices = new GameServices();
            Utility = new Utility();
            Sharing = new Sharing();
            UI = new UI();
        }
    }

    public static class NPSettings
    {
        public static ApplicationSettings Application { get; } = new ApplicationSettings();
    }

    /// <summary>
    /// The store identifier is set by the host or a test, as the plug-in's settings asset would hold it.
    /// </summary>
    public class ApplicationSettings
    {
        public string StoreIdentifier { get; set; } = string.Empty;
    }
}
