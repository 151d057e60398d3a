/*
 * When a PlayerCharacter enters, plays this object's AudioSource: Music uses the music volume,
 * Sound uses the effects volume, and Animation does nothing. Start disables the component if
 * StateManager already records the event content. Each firing records the content, and with
 * SingleUse it also turns off the collider and destroys the component.
 */
using Evolution.IndianHunter.Character.Player;

using UnityEngine;

namespace Evolution.IndianHunter.World.Triggers
{
	[AddComponentMenu("! EVO !/Triggers/SingleEventTrigger")]
	public class SingleEventTrigger : MonoBehaviour
	{
		public SingleEventType EventType;

		public SingleEventContent EventContent;

		public bool SingleUse = true;

		bool alreadyUsed = false;

		void Start()
		{
			// Misc is never looked up, so Misc triggers start unused on every load even though
			// firing still records them.
			if(this.EventContent != SingleEventContent.Misc)
			alreadyUsed = StateManager.IsEventTriggered(this.EventContent);

			if(alreadyUsed)
			{
				Debug.Log("SingleEventTrigger: event "+this.EventContent.ToString()+" already used, it will be deactivated");
				this.enabled = false;
			}
		}

		void OnTriggerEnter(Collider other)
		{
			if (other.gameObject.GetComponent<PlayerCharacter>() == null)
				return;

			if (alreadyUsed && this.SingleUse)
				return;

			switch (this.EventType)
			{
				case SingleEventType.Music:
					if (this.audio != null)
					{
                        this.audio.volume = StateManager.MusicVolume;
						if (this.audio.clip != null)
						{
							this.audio.Play();

						}
					}

					break;
				case SingleEventType.Sound:
					if (this.audio != null)
					{
                        this.audio.volume = StateManager.EffectsVolume;
						if (this.audio.clip != null)
						{
							this.audio.Play();
						}
					}

					break;
				case SingleEventType.Animation:
					break;
			}

			if (this.SingleUse)
			{
				this.collider.enabled = false;
				// Destroy is deferred to the end of the frame, so the lines below still run and
				// the event is still recorded.
				Destroy(this);
			}

			alreadyUsed = true;
			// Kept, so that Start finds the event already used on later loads.
			StateManager.SetEventTriggered(this.EventContent);
		}
	}
}
