/*
 * Puts a floating info box above an item that fades with player distance and awards points when
 * hit. Awake spawns the box from IHData's prefab under an "InfoContainer" child and attaches an
 * InfoItemCollider to it, so a raycast or click on the box calls NotifyHit. Update eases the box's
 * alpha toward a target chosen from distance and Active, hiding it at zero. NotifyHit looks up the
 * item from the required ItemTypeInfo and registers it with Points while the RaycastListener is
 * active.
 */
using Evolution.Components.Character;
using Evolution.IndianHunter.Types;
using UnityEngine;

namespace Evolution.IndianHunter.World.Items
{
    [AddComponentMenu("! EVO !/Items/Info-Item")]
    [RequireComponent(typeof (ItemTypeInfo))]
    public class InfoItem : MonoBehaviour
    {
        public float BoxYOffset = 2.2f;
        public float BoxZOffset = 0.5f;
        public float Scale = 1.0f;
        public float FadeOutDistance = 14;
        public float FadeInDistance = 13;
        public bool Active = true;

        // Private variables

        public int Points = 50;
        private float _CurrentAlpha;
        private float _CurrentSpeed;
        private float _TargetAlpha;
        private GameObject _InfoItem;
        private GameObject _InfoItemContainer;
        private MeshRenderer _MeshRenderer;
        private Collider _Collider;
        private GameObject InfoPrefab;
        private const float SMOOTH_TIME = 0.3f;


        // Use this for initialization
        private void Awake()
        {
            // With the upgrade the award doubles from the default 50 to 100.
            if (REFACTOR_LEGACY_TODO.IsUpgradeAvailable(UpgradeIdentifier.UpgradeLearningBoxScoring))
            {
                // Ability: Double Photopoints
                Points = 100;
            }

            InfoPrefab = IHData.Instance.InfoPrefab;
            // Each InfoItem gets its own box instance.
            _InfoItem = (GameObject) Instantiate(InfoPrefab);

            _Collider = _InfoItem.collider;
            _MeshRenderer = _InfoItem.GetComponentInChildren<MeshRenderer>();

            // Links the spawned box back to this component so hits on the box reach NotifyHit.
            var c = _InfoItem.gameObject.AddComponent<InfoItemCollider>();
            c.InfoItem = this;

            // Box sits under a container under this item, so it moves with the item; both start at
            // the item's origin.
            _InfoItemContainer = new GameObject("InfoContainer");
            _InfoItemContainer.transform.parent = transform;
            _InfoItem.transform.parent = _InfoItemContainer.transform;
            _InfoItemContainer.transform.localPosition = new Vector3(0, 0, 0);
            _InfoItem.transform.localPosition = new Vector3(0, 0, 0);
        }

        // Update is called once per frame
        private void Update()
        {
            // Fading

            var distance = Vector3.Distance(transform.position, StateManager.CurrentPlayerCharacter.transform.position);

            // Between 13 and 14 units the target is left as it was: at 13.5 a visible box stays
            // visible and a hidden one stays hidden, which stops flicker at the boundary.
            if (Active)
            {
                // When Player is out of distance, fade out
                if (distance > FadeOutDistance)
                {
                    _TargetAlpha = 0;
                }
                else if (distance < FadeInDistance)
                {
                    _TargetAlpha = 1;
                }
            }
            else
            {
                // Fade out when not active
                _TargetAlpha = 0;
            }
            
            // Eases toward the target over roughly 0.3 s, with _CurrentSpeed carrying the velocity
            // between frames.
            _CurrentAlpha = Mathf.SmoothDamp(_CurrentAlpha, _TargetAlpha, ref _CurrentSpeed, SMOOTH_TIME);

            // The single '=' assigns: the box is made active exactly while alpha is above zero,
            // and only then is it coloured and positioned.
            if (_InfoItem.active = _CurrentAlpha > 0)
            {
                // Set Alpha to information box
                if (_MeshRenderer != null)
                    _MeshRenderer.material.color = new Color(1, 1, 1, _CurrentAlpha);

                // Positioning of information box
                _InfoItem.transform.localPosition = new Vector3(0, BoxYOffset, BoxZOffset);
            }
        }

        /// <summary>
        /// Ignored while the RaycastListener is inactive or the item type has no library entry.
        /// </summary>
        internal void NotifyHit()
        {
            if (RaycastListener.Instance.Active)
            {
                var info = ItemLibrary.GetItem(GetComponent<ItemTypeInfo>().ItemType);
                if (info != null)
                    StateManager.RegisterInfoItem(info, Points);
            }
        }
    }

    /// <summary>
    /// Lives on the spawned box and forwards raycast hits and clicks to its owning InfoItem.
    /// </summary>
    public class InfoItemCollider : MonoBehaviour, IRaycastReceiver
    {
        #region IRaycastReceiver implementation

        public InfoItem InfoItem { get; set; }

        public void ProcessRaycastHit(RaycastHit hit)
        {
            InfoItem.NotifyHit();
        }

        #endregion

        public void OnClick()
        {
            // Clicks are dropped while time is paused (timeScale 0).
            if (Time.timeScale > 0)
                InfoItem.NotifyHit();
        }
    }
}
