/*
 * Fills a level with resources when the scene loads. Awake takes the level's capacity from
 * ResourceManager, or 100 each for fauna, flora and wood if the level has none. It then calls
 * Spawn on every AnimalSpawnPoint-tagged object and then every WoodSpawnPoint one. Next it
 * recreates this level's harvesting items and stored corpses from ResourceManager data.
 */
using System.Linq;
using Evolution.IndianHunter.Types;

namespace Evolution.IndianHunter.World.Resources
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Spawn manager.
    /// </summary>
    public class SpawnManager : MonoBehaviour
    {
        /// <summary>
        /// To Despawn Time is 30 mins 
        /// </summary>
        private const int DespawnTime = 1800;

        /// <summary>
        /// Player character.
        /// </summary>
        public GameObject playerObject;

        #region Private Fields

        /// <summary>
        /// Level capacity
        /// </summary>
        private LevelCapacity capacity;

        /// <summary>
        /// The spawn point count.
        /// </summary>
        private int id = 0;

        #endregion Private Fields

        /// <summary>
        /// Awake is called when the script instance is being loaded.
        /// </summary>
        private void Awake()
        {
            // set Capacity
            if (ResourceManager.Instance.Capacities.ContainsKey((LevelID)StateManager.LevelStates.Level))
            {
                // The key is the current level number from StateManager cast to LevelID.
                this.capacity = ResourceManager.Instance.Capacities[(LevelID)StateManager.LevelStates.Level];
            }
            else 
            { 
                this.capacity = new LevelCapacity() {Fauna = 100, Flora = 100, Wood = 100}; 
            }

            GameObject[] animalSpawnObjects = GameObject.FindGameObjectsWithTag("AnimalSpawnPoint");
            List<ResourceSpawnPoint> spawnPoints = animalSpawnObjects.Select(g => g.GetComponent<ResourceSpawnPoint>()).ToList();

            // Each animal point reseeds again inside Spawn, so this seed mainly affects draws made
            // before that.
            Random.seed = (int)Time.time;
            foreach (ResourceSpawnPoint p in spawnPoints)
            {
                p.Spawn();
            }

            GameObject[] woodSpawnObjects = GameObject.FindGameObjectsWithTag("WoodSpawnPoint");
            List<ResourceSpawnPoint> woodSpawnPoints = woodSpawnObjects.Select(g => g.GetComponent<ResourceSpawnPoint>()).ToList();

            foreach (ResourceSpawnPoint p in woodSpawnPoints)
            {
                p.Spawn();
            }

            // Only items whose Level equals the current level are recreated. Wood points that
            // skipped an equal info rely on this loop.
            foreach (HarvestableInfo info in ResourceManager.Instance.HarvestingItems.Where(info => (LevelID)StateManager.LevelStates.Level == info.Level))
            {
                Debug.Log("Spawning Info: " + info);
                info.CreateHarvestableObject();
            }

            // The level's stored corpses, each once: those being harvested are made above.
            List<HarvestableInfo> corpses;
            // A level with no stored corpse list skips this step.
            if (ResourceManager.Instance.AnimalsToSpawn.TryGetValue((LevelID)StateManager.LevelStates.Level, out corpses))
            {
                foreach (HarvestableInfo info in corpses.Where(info => !ResourceManager.Instance.HarvestingItems.Contains(info)))
                {
                    info.CreateHarvestableObject();
                }
            }
        }
    }
}
