/*
 * Listens on the PARTICLES action channel and, when an action with this component's ActionName
 * arrives, turns every particle system and renderer under this object on or off. Awake subscribes
 * and OnDestroy unsubscribes, so the handler is registered for as long as the component exists.
 */
using UnityEngine;

namespace Evolution.IndianHunter.World.Items
{
	[AddComponentMenu("! EVO !/Items/GameObjectActionReciever")]
	public class GameObjectActionReciever : MonoBehaviour
	{
		public string ActionName;

		public bool DeactivateChildrenOnLoad = true;

		private float _fadingTime = 3f;

		private void Awake()
		{
			// Visuals are switched off only when the object has at least one child, since the call
			// sits inside this loop.
			for (int i = 0; i < base.transform.childCount; i++)
			{
				SetVisualComponents(base.transform, enabled: false);
			}
			EvoApplication.ActionChannels["PARTICLES"].Add(HandleActionData);
		}

		private void OnDestroy()
		{
			EvoApplication.ActionChannels["PARTICLES"].Remove(HandleActionData);
		}

		private void HandleActionData(ActionData data)
		{
			if (data.Name == ActionName)
			{
				// States other than On and Off are ignored.
				if (data.State == ActionState.On)
				{
					SetVisualComponents(base.transform, enabled: true);
				}
				else if (data.State == ActionState.Off)
				{
					SetVisualComponents(base.transform, enabled: false);
				}
			}
		}

		private void SetVisualComponents(Transform iterTransform, bool enabled)
		{
			// Depth-first: children are handled before the node itself.
			if (iterTransform.childCount > 0)
			{
				for (int i = 0; i < iterTransform.childCount; i++)
				{
					SetVisualComponents(iterTransform.transform.GetChild(i), enabled);
				}
			}
			// A node with a particle system is played or stopped and its renderer is left as it
			// is; only nodes without one get their renderer toggled.
			if (iterTransform.GetComponent<ParticleSystem>() != null)
			{
				if (enabled)
				{
					iterTransform.GetComponent<ParticleSystem>().Play();
				}
				else
				{
					iterTransform.GetComponent<ParticleSystem>().Stop();
				}
			}
			else if (iterTransform.GetComponent<Renderer>() != null)
			{
				iterTransform.GetComponent<Renderer>().enabled = enabled;
			}
		}
	}
}
