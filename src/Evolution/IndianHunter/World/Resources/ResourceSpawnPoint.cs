/*
 * Places harvestable resources in the scene from a marker object. The parameterless Spawn picks by
 * harvestableType: animals get a type drawn from animalTypes and a prefab loaded from Resources,
 * and wood gets InfoToApply refilled and then its PrefabToSpawn instantiated.
 * ResourceManager.Instance.HarvestingItems is read so that an info already being harvested is not
 * spawned twice. OnDrawGizmos only colours the marker in the editor.
 */
using System.Collections.Generic;
using Evolution.IndianHunter.Character.NPC;
using Evolution.IndianHunter.World.Items;

namespace Evolution.IndianHunter.World.Resources
{
    using UnityEngine;

    /// <summary>
    /// Resource spawn point.
    /// </summary>
    public class ResourceSpawnPoint : MonoBehaviour
    {
        /// <summary>
        /// Show Gizmo only in editormode.
        /// </summary>
        [HideInInspector]
        public bool ShowGizmo = true;

        /// <summary>
        /// Enables debug logging
        /// </summary>
        public bool LogDebug = true;

        /// <summary>
        /// The HarvestableType.
        /// </summary>
        public HarvestableType harvestableType;

        /// <summary>
        /// Animals that can spawn here.
        /// </summary>
        public List<AnimalType> animalTypes;

        /// <summary>
        /// Animal waypoints.
        /// </summary>
        public List<BisonWaypoint> Waypoints;

        /// <summary>
        /// The Prefab that should be spawned.
        /// </summary>
        public GameObject PrefabToSpawn;

        /// <summary>
        /// The Infos that should be used for Spawning.
        /// </summary>
        public HarvestableInfo InfoToApply;

        /// <summary>
        /// Draws gizmos.
        /// </summary>
        private void OnDrawGizmos()
        {
            // ShowGizmo is hidden from the inspector, so it stays true unless code changes it.
            if (this.ShowGizmo)
            {
                // Animal is red, Plant green and Wood grey; any other type value falls to cyan.
                switch (this.harvestableType)
                {
                    case HarvestableType.Animal:
                        Gizmos.color = Color.red;
                        break;
                    case HarvestableType.Plant:
                        Gizmos.color = Color.green;
                        break;
                    case HarvestableType.Wood:
                        Gizmos.color = Color.grey;
                        break;
                    default:

                        Gizmos.color = Color.cyan;
                        break;
                }

                // Draws a solid sphere of radius 1 world unit at the point's own position.
                Gizmos.DrawSphere(transform.position, 1.0f);
            }
        }

        /// <summary>
        /// Spawns the Item.
        /// </summary>
        /// <param name="prefab">
        /// Prefab to spawn.
        /// </param>
        /// <param name="info">
        /// Harvestable Information.
        /// </param>
        public void Spawn(GameObject prefab, HarvestableInfo info = null)
        {
            // A null info only logs a warning, so nothing is instantiated.
            if (info != null)
            {
                // If an equal info is already among the harvesting items, this point spawns
                // nothing. SpawnManager then recreates that object from HarvestingItems instead.
                foreach (HarvestableInfo i in ResourceManager.Instance.HarvestingItems)
                {
                    if (i.Equals(info))
                    {
                        return;
                    }
                }

                if (!ResourceManager.Instance.HarvestingItems.Contains(info))
                {
                    if (LogDebug) { Debug.Log("InfoToApply: " + InfoToApply.ToString()); }
                    if (LogDebug) { Debug.Log("Instantiating Tree Shiat"); }
                    // The new object takes this point's position and rotation. The prefab must
                    // carry a Harvestable component so that the info can be set on it.
                    GameObject tree = Instantiate(prefab, transform.position, transform.rotation) as GameObject;
                    tree.GetComponent<Harvestable>().SetInfo(info);
                }
            }
            else
            {
                Debug.LogWarning("No Info Set in " + this.ToString());
            }
        }

        /// <summary>
        /// Spawns the Item.
        /// </summary>
        public void Spawn(AnimalType t)
        {

            if (LogDebug) { Debug.Log("Trying to Instantiate: " + "Prefabs/SpawnManagerPrefabs/anml_" + t + "_spawnable"); }
            // The prefab path is built from the enum name, as
            // "Prefabs/SpawnManagerPrefabs/anml_<name>_spawnable". A matching asset must exist
            // under a Resources folder.
            GameObject animal = Instantiate(Resources.Load("Prefabs/SpawnManagerPrefabs/anml_" + t + "_spawnable"), transform.position, transform.rotation) as GameObject;
            if (animal != null)
            {
                // The waypoints are assigned before SetWaypoints is called on the same component.
                animal.GetComponent<global::AnimalExtension>().Waypoints = Waypoints;
                animal.GetComponent<global::AnimalExtension>().SetWaypoints();
                NPCSeeSense ss = animal.GetComponent<NPCSeeSense>();
                if (ss != null)
                {
                    // The object tagged Player is added as a foe to the see, hear and smell
                    // senses, each one looked up on its own.
                    ss.Foes.Add(GameObject.FindGameObjectWithTag("Player"));
                }
            }
            else
            {
                Debug.LogWarning("ResourceSpawnPoint : Couldnt find Prefab : " + t);
            }

            NPCHearSense hs = animal.GetComponent<NPCHearSense>();
            if (hs != null)
            {
                hs.Foes.Add(GameObject.FindGameObjectWithTag("Player"));
            }
            else
            {
                Debug.LogWarning("No Player Found to add to foes ");
            }

            NPCSmellSense scs = animal.GetComponent<NPCSmellSense>();
            if (scs != null)
            {
                scs.Foes.Add(GameObject.FindGameObjectWithTag("Player"));
            }
            else
            {
                Debug.LogWarning("No Player Found to add to foes ");
            }
        }

        /// <summary>
        /// Spawns respective resource.
        /// </summary>
        public void Spawn()
        {
            // Plant and any other type have no case, so calling Spawn on such a point does
            // nothing.
            switch (this.harvestableType)
            {
                case HarvestableType.Animal:

                    // Reseeding with whole seconds of game time makes calls within the same second
                    // draw the same num. For example, num 437 with three animal types gives index
                    // 437 % 3 = 2.
                    Random.seed = (int)Time.time;
                    var num = Random.Range(0, 500);
                    this.Spawn(this.animalTypes[(int)num % (this.animalTypes.Count)]);
                    break;

                case HarvestableType.Wood:
                    // The amount is 20 times the cached wood bonus, converted to an int. A bonus
                    // of 1.5 gives 30.
                    InfoToApply.Amount = System.Convert.ToInt32(20 * AttributeManager.Instance.GetCachedAttributeValue(ItemAttributeType.WoodResourceBonus));
                    InfoToApply.HarvestingTime = 180;
                    // The id is a random 0–49999 times the truncated (x + y) * 12. At x 10.2 and y
                    // 3 the factor is (int)158.4 = 158, so a draw of 400 gives 63200.
                    InfoToApply.Id = Random.Range(0, 50000) * (int)((transform.position.x + transform.position.y) * 12);
                    this.Spawn(PrefabToSpawn, InfoToApply);
                    break;

            }
        }
    }
}
