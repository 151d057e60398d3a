/*
 * Shows one statistic of a level in a UILabel, recomputed every frame. Start takes the level from
 * the linked ButtonLoadSceneBehaviour's Scene and keeps this object across scene loads. Update
 * switches on outPut and reads from ResourceManager: the level's Fauna capacity, or how many
 * harvesting items on this level are harvesting or ready to collect.
 */
using UnityEngine;
using Evolution.IndianHunter.World.Resources;
using Evolution.IndianHunter.Types;
using Evolution;

public class LevelTextBehaviour : MonoBehaviour {

    public enum OutPutVariableLevel
    {
        Name, Desc, HarvestingCount, Capacity, CollectableCount
    }

    public OutPutVariableLevel outPut;
    public UILabel label;
    public ButtonLoadSceneBehaviour buttonLoadSceneBehaviour;
    public LevelID levelID;

    void Start()
    {
        levelID = buttonLoadSceneBehaviour.Scene;
        DontDestroyOnLoad(this.gameObject);
    }

    void Update()
    {
        string op = string.Empty;
        switch (outPut)
        {
            case OutPutVariableLevel.Capacity:
                LevelCapacity l = null;
                // A level with no capacity entry leaves l null, so the label shows an empty
                // string.
                ResourceManager.Instance.Capacities.TryGetValue(levelID, out l);
                if(l != null)
                {
                    op = l.Fauna.ToString();
                }
                break;
            case OutPutVariableLevel.Name:
                op = levelID.ToString();
                break;
            case OutPutVariableLevel.Desc:
                // A fixed literal that does not depend on levelID.
                op = "Hier Könnte Ihre Beschreiung stehen. Bacon. Amen.";
                break;
            case OutPutVariableLevel.HarvestingCount:
                // Counts only items whose Level equals this level and whose flag is true,
                // recounted on every frame.
                op = ResourceManager.Instance.HarvestingItems.FindAll(x => x.Level == levelID && x.IsHarvesting == true).Count.ToString();
                break;
            case OutPutVariableLevel.CollectableCount:
                op = ResourceManager.Instance.HarvestingItems.FindAll(x => x.Level == levelID && x.ReadyToCollect == true).Count.ToString();
                break;
        }

        label.text = op;
    }

    void OnGUI()
    {
    }
}
