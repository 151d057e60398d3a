/*
 * Fills a scrolling grid with one LogEntryCell per string in IHDebug's log list when the object
 * starts. Each cell is instantiated, given its string and parented under the grid. A cell that
 * throws is silently skipped. Afterwards the grid is repositioned and the scroll view is reset to
 * its start.
 */
using System.Collections.Generic;
using Evolution;
using Evolution.IndianHunter;
using UnityEngine;

public class FillDebugList : MonoBehaviour
{

	public UIScrollView ScrollView;
	public GameObject LogEntryCell;
	public UIGrid Grid;

	// Use this for initialization
	void Start()
	{
		PopulateGrid(IHDebug.Instance.logList);
	}

	public void PopulateGrid(List<string> logStrings)
	{
		ScrollView.ResetPosition();
		for (int i = 0; i < logStrings.Count; i++)
		{
			try
			{
				var cell = Instantiate(LogEntryCell) as GameObject;
				cell.transform.localScale = Vector3.one;
				LogEntryCell item = cell.GetComponent<LogEntryCell>();
				item.Item = logStrings[i];
				Grid.AddChild(cell.transform);
				cell.transform.localScale = Vector3.one;
			}
			catch (System.Exception)
			{ }
		}
		Grid.repositionNow = true;
		Grid.Reposition();
		ScrollView.ResetPosition();
	}

	// Update is called once per frame
	void Update()
	{

	}
}
