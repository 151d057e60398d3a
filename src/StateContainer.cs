/*
 * Shows one UI state's content while StateManager's active UI equals State. Start subscribes to
 * ActiveUIChanged and OnDestroy unsubscribes. Each change sets Loaded, which either instantiates
 * or destroys a prefab under this transform or, when there is no prefab, toggles the children, and
 * then announces the view through an ActionData and a ViewDidAppear broadcast.
 */
using UnityEngine;
using Evolution;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI;

public class StateContainer : MonoBehaviour
{
	public UIState State;
	public GameObject StatePrefab;
	public string StatePrefabPath = string.Empty;
	
	
	protected GameObject StateObject;
	protected bool _Loaded;
	
	public static int activeState=0;
	
	public virtual bool Loaded
	{
		get{ return _Loaded; }
		set
		{		
			if(StatePrefabPath != string.Empty) {
				// A path overrides any assigned StatePrefab and is reloaded on every set.
				StatePrefab = Resources.Load("Prefabs/UI/States/"+StatePrefabPath) as GameObject;
			}
			
			// StateContainer has Prefab
			if (StatePrefab != null)
			{
				if (!_Loaded && value)
				{
					StateObject = Instantiate(StatePrefab) as GameObject;
					if (StateObject != null)
					{
						Transform tri = StateObject.transform;
						tri.parent = transform;
						tri.localPosition = Vector3.zero;
						tri.localRotation = Quaternion.identity;
						tri.localScale = new Vector3(1f, 1f, 1f);
						StateObject.layer = gameObject.layer;			
					}

					BroadCastTheMessaaage();
				}
				else if (!value)
				{
					Destroy(StateObject);				
					if (StatePrefabPath != string.Empty)
						StatePrefab = null;
				}
				
			}
			else // StateContainer is NGUI state holder
			{
				// Activate or deactivate all child objects
				for (int i = 0; i < transform.childCount; ++i)
				{
					// Without a prefab, this loop and its broadcast run on every set, even when
					// the value is unchanged.
					transform.GetChild(i).gameObject.SetActive(value);
				}

				BroadCastTheMessaaage();
				
			}

			_Loaded = value;
		}
	}

	protected void BroadCastTheMessaaage ()
	{
		new ActionData(this, StateManager.ActiveUI.ToString(), ActionState.Init).Send("MISC");
		// DontRequireReceiver keeps children that have no ViewDidAppear method from raising an
		// error.
		BroadcastMessage("ViewDidAppear", SendMessageOptions.DontRequireReceiver);
	}

	void OnDestroy()
	{
		StateManager.ActiveUIChanged -= HandleActiveUIChanged;
	}
	
	void Awake()
	{
			
	}
	
	void Start()
	{
		StateManager.ActiveUIChanged += HandleActiveUIChanged;
	}

	public virtual void HandleActiveUIChanged(UIState oldState, UIState newState)
	{
		Loaded = State == newState;
	}
}
