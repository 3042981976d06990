/*
 * Loads tower, effect and defense item descriptors from Resources folders, plus shared prefab and
 * sound holder components, once during Awake, and serves them through lookup getters. It also
 * keeps a string-keyed registry of game objects that other code adds and removes at run time, a
 * fresh PlayerSessionData for each run, and a PlayerData that is read from PlayerPrefs at startup
 * and written back only when SavePlayerData is called. All getters read state that Initialize
 * sets, so they are meant for use after this component's Awake.
 */
using UnityEngine;
using System.Linq;
using FullSerializer;
using LORRETEC.Game;
using LORRETEC.Game.Model;
using LORRETEC.Game.Effects;
using LORRETEC.Core.Models;
using LORRETEC.ScriptableObjects;


namespace LORRETEC.Core.Managers
{
    public class DataManager : MonoBehaviour
    {

        /// <summary>
        /// GetHealthPackEffect compares this with each EffectDescriptor's asset name.
        /// </summary>
        private const string HEALTHPACK_EFFECT_NAME = "Healthpack";
        private TowerDescriptor[] towerDescriptors;
        private EffectDescriptor[] effectDescriptors;
        private DefenseItemDescriptor[] defenseItemDescriptors;

        private CommonPrefabsHolder commonPrefabsHolder;
        private GameSoundEffectHolder gameSoundEffectHolder;

        /// <summary>
        /// Filled only by RegisterGameObject; keys are unique, so a key must be unregistered before
        /// it can be registered again.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, GameObject> registeredGameObjects;
        private PlayerSessionData playerSessionData;
        private PlayerData playerData;


        public DataManager()
        {
        }

        public PlayerSessionData PlayerSessionData
        {
            get { return this.playerSessionData; }
        }

        public PlayerData PlayerData
        {
            get { return this.playerData; }
        }

        #region Unity events

        private void Awake()
        {
            // Loading in Awake makes the data available to other components' Start callbacks in
            // the same scene load.
            this.Initialize();
        }

        #endregion

        public TowerDescriptor GetTowerDescriptor(TowerType towerType)
        {
            // Returns the first descriptor of that type, or null if there is none; duplicates are
            // only logged at load, so a duplicated type resolves to whichever one LoadAll returned
            // first.
            return this.towerDescriptors.FirstOrDefault(e => e.towerType == towerType);
        }

        public TowerDescriptor[] GetAllTowerDescriptors()
        {
            return this.towerDescriptors;
        }

        public DefenseItemDescriptor[] GetAllDefenseItemDescriptors()
        {
            return this.defenseItemDescriptors;
        }

        public DefenseItemDescriptor GetDefenseItemDescriptor(CommandIdsType commandId)
        {
            return this.defenseItemDescriptors.FirstOrDefault(d => d.commandIdsType == commandId);
        }

        public int GetMaxUpgradeCount()
        {
            // Highest MaxUpgradeLevel across all towers, e.g. towers at levels 3 and 5 give 5; Max
            // throws InvalidOperationException if no tower descriptors were loaded.
            return this.towerDescriptors.Max(t => t.upgradesInfo.MaxUpgradeLevel());
        }

        public EffectDescriptor[] GetAllEffectDescriptors()
        {
            return this.effectDescriptors;
        }

        public EffectDescriptor GetHealthPackEffect()
        {
            // SingleOrDefault returns null when no effect has this name and throws
            // InvalidOperationException when more than one does.
            return this.effectDescriptors.SingleOrDefault(e => e.name == HEALTHPACK_EFFECT_NAME);
        }

        public CommonPrefabsHolder GetCommonPrefabs()
        {
            return this.commonPrefabsHolder;
        }

        public GameSoundEffectHolder GetGameSound()
        {
            return this.gameSoundEffectHolder;
        }

        public void RegisterGameObject(string key, GameObject effect)
        {
            // Dictionary.Add throws ArgumentException if the key is already registered.
            this.registeredGameObjects.Add(key, effect);
        }

        public void UnregisterGameObject(string key)
        {
            // Removing a key that is not registered does nothing.
            this.registeredGameObjects.Remove(key);
        }

        public GameObject GetRegisterGameObject(string key)
        {
            // The indexer throws KeyNotFoundException for a key that was never registered or was
            // already removed.
            return this.registeredGameObjects[key];
        }

        public void SavePlayerData()
        {
            var serializedDATA = JsonSerializer.Serialize(this.playerData, false);
            // Stored under the same key that LoadPlayerData reads; PlayerPrefs.Save writes to disk
            // now instead of waiting for the application to quit.
            PlayerPrefs.SetString(PlayerData.PLAYER_DATA_KEY, serializedDATA);
            PlayerPrefs.Save();
        }

        #region Private

        /// <summary>
        /// A descriptor folder that fails to load only logs an error and leaves an empty array, but
        /// a missing holder resource makes Resources.Load return null, so GetComponent throws and
        /// the registry and player data are never set.
        /// </summary>
        private void Initialize()
        {
            // Create player session data
            this.playerSessionData = new PlayerSessionData();

            // TowerDescriptors
            this.LoadAllTowers();

            // EffectDescriptors
            this.LoadAllEffects();

            // ItemDescriptors
            this.LoadAllItems();

            // Prefabs
            var commonPrefabsObject = (GameObject)Resources.Load(CommonPrefabsHolder.ResourcePath, typeof(GameObject));
            this.commonPrefabsHolder = commonPrefabsObject.GetComponent<CommonPrefabsHolder>();

            var gameSoundEffectObject = (GameObject)Resources.Load(GameSoundEffectHolder.ResourcePath, typeof(GameObject));
            this.gameSoundEffectHolder = gameSoundEffectObject.GetComponent<GameSoundEffectHolder>();

            // Registered game objects (prefabs spawned at game start and needed by other game object)
            this.registeredGameObjects = new System.Collections.Generic.Dictionary<string, GameObject>();

            this.LoadPlayerData();
        }

        private void LoadAllTowers()
        {
            // TowerDescriptors
            this.towerDescriptors = Resources.LoadAll<TowerDescriptor>("Towers");
            // An empty load is only logged; later lookups on it return null.
            if (!this.towerDescriptors.Any()) Debug.LogError("DataManager: cannot load TowerDescriptors");

            // There should not have two descriptors with same tower type
            int count = this.towerDescriptors
                            .GroupBy(e => e.towerType)
                            .Where(g => g.Count() > 1)
                            .Count();
            // Count is the number of tower types that have more than one descriptor, but the
            // message names only the first such type, e.g. types A and B each duplicated give
            // count 2 and a log naming only A.
            if (count > 0) Debug.LogError("DataManager: duplicated TowerDescriptor - " + this.towerDescriptors
                                                             .GroupBy(e => e.towerType)
                                                             .Where(g => g.Count() > 1)
                                                             .FirstOrDefault().Key);

            for (int i = 0; i < this.towerDescriptors.Length; i++)
            {
                // Gives each tower's movable prefab its matching descriptor, once per Initialize
                // call.
                this.towerDescriptors[i].movableTowerPrefab.Initialize(this.towerDescriptors[i]);
            }
        }

        private void LoadAllEffects()
        {
            this.effectDescriptors = Resources.LoadAll<EffectDescriptor>("Effects");
            if (!this.effectDescriptors.Any()) Debug.LogError("DataManager: cannot load EffectDescriptors");
        }

        private void LoadAllItems()
        {
            this.defenseItemDescriptors = Resources.LoadAll<DefenseItemDescriptor>("Items");
            if (!this.defenseItemDescriptors.Any()) Debug.LogError("DataManager: cannot load DefenseItemDescriptors");
        }

        private void LoadPlayerData()
        {
            var serializedDATA = PlayerPrefs.GetString(PlayerData.PLAYER_DATA_KEY);
            // PlayerPrefs.GetString returns an empty string for a key that was never saved, so a
            // first run gets default player data.
            if (string.IsNullOrEmpty(serializedDATA))
            {
                this.playerData = PlayerData.CreateDefaultPlayerData();
            }
            else
            {
                this.playerData = JsonSerializer.Deserialize<PlayerData>(serializedDATA);
            }
        }

        #endregion

    }
}    
