    /*
     * Lets a PlayerRideCharacter mount the object this trigger belongs to. Awake defaults the
     * mount object to the parent and finds its hip body; if either is missing, it disables the
     * collider. In automatic mode, entry mounts at once: the mount objects, animations and this
     * trigger go to the player, and the collider turns off. In manual mode, entry only tells the
     * player a mount is available, and exit withdraws that. UnMountPlayer re-arms the trigger.
     */
    using Evolution.IndianHunter.Character.Player;

using UnityEngine;

namespace Evolution.IndianHunter.World.Triggers
{
	[AddComponentMenu("! EVO !/Triggers/PlayerMountTrigger")]
	public class PlayerMountTrigger : MonoBehaviour
	{
		public GameObject ObjectToMountOn;
		public GameObject ObjectToMountOnBody;
		public GameObject ObjectToMountOnMountPoint;

		public Animation MountAnimation;
		public Animation UnmountAnimation;

        public bool AutomaticMount = true;

		private bool _PlayerIsMounted;
		// Use this for initialization
		void Awake ()
		{
			if (ObjectToMountOn == null)
			{
				ObjectToMountOn = transform.parent.gameObject;
			}
			if (ObjectToMountOn != null && ObjectToMountOnBody == null)
			{
				// Only direct children are searched, and the last child with that name wins.
				foreach (Transform child in ObjectToMountOn.transform)
				{
					if (child.gameObject.name == "Bone_Ce_Hip_Jnt")
					{
						ObjectToMountOnBody = child.gameObject;
					}
				}
			}

			if (ObjectToMountOn == null || ObjectToMountOnBody == null)
			{
				this.collider.enabled = false;
			}
		
		}
		
		void OnTriggerEnter(Collider other)
		{
			if (!this._PlayerIsMounted)
			{
				var player = other.GetComponent<PlayerRideCharacter>();
				if (player != null)
				{
                    if (AutomaticMount)
                    {
                        MountPlayer(player);
                    }
                    else
                    {
                        player.SetMountAvailable(this);
                    }

				}
			}
		}

        void OnTriggerExit(Collider other)
        {
            var player = other.GetComponent<PlayerRideCharacter>();

            if (player != null && !AutomaticMount)
		{
                player.SetMountUnAvailable(this);
            }
        }

        public void UnMountPlayer()
        {
            _PlayerIsMounted = false;
        this.collider.enabled = true;
		}


       

        public void MountPlayer(PlayerRideCharacter playerData)
		{
			// The mount point is passed exactly as assigned. Awake never fills it in, so it can be
			// null.
			playerData.SetMountDataAndMount(ObjectToMountOn, ObjectToMountOnBody, ObjectToMountOnMountPoint, MountAnimation, UnmountAnimation, this);
			this._PlayerIsMounted = true;
			this.collider.enabled = false;
		}
	}
}
