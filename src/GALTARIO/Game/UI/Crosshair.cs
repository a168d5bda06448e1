/*
 * Spreads the four corner pieces of an on-screen crosshair outward as the local player's weapons
 * lose accuracy, and changes the center marker while the player can shoot. TypeConnector
 * subscriptions keep a map from each local PlayerWeaponManager to its current BaseShooter, which
 * UpdateShooterList compacts into an array of non-null shooters. The local WeaponActor's shooting
 * controller is captured as actors activate. Each frame Update reads that array, derives one
 * offset from the lowest current accuracy and the highest base accuracy, and places every corner
 * relative to the rest position recorded in Awake. Hide stops both the movement and the marker
 * changes until Show is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Common.Core;
using GALTARIO.Game.Actor;
using GALTARIO.Game.Weapon;
using GALTARIO.Game.Weapon.Shooting;
namespace GALTARIO.Game.UI
{
    public class Crosshair : MonoBehaviour
    {
        /// <summary>
        /// Largest distance, in anchored-position units, that each corner moves outward along both
        /// axes; it is reached when current accuracy drops to zero.
        /// </summary>
        public float MaxOffset = 50f;
        public bool IsDiagonal = false;
        /// <summary>
        /// Optional sprite for the center while the controller allows shooting; when unset, the
        /// center is tinted red instead, and white otherwise.
        /// </summary>
        public Sprite CenterWhenShooting;

        private float minOffset;
        private float minCurrentAccuracy;
        private float maxBaseAccuracy;
        private float accuracyRatio;
        private float currentOffset;

        private RectTransform topLeft;
        private RectTransform topRight;
        private RectTransform bottomLeft;
        private RectTransform bottomRight;

        /// <summary>
        /// Corner positions as laid out in the scene, read once in Awake; each frame's offset is
        /// applied to these, so offsets never accumulate.
        /// </summary>
        private Vector2 topLeftRest;
        private Vector2 topRightRest;
        private Vector2 bottomLeftRest;
        private Vector2 bottomRightRest;

        private Image center;

        /// <summary>
        /// One entry per local player's weapon manager; values may be null and are filtered out
        /// when the array is rebuilt.
        /// </summary>
        private Dictionary<PlayerWeaponManager, BaseShooter> _shooterMap;
        private BaseShooter[] _shooters;
        private Sprite _centerOriginalSprite;

        private ShootingController _shootingController = null;

        private Vector2 temp;

        /// <summary>
        /// Keeps a re-enable from subscribing a second time; only OnDestroy unsubscribes.
        /// </summary>
        private bool registered = false;
        private bool hidden = false;

        void Awake()
        {
            // The pieces are looked up by child name, so the object needs children named tl, tr,
            // bl, br and center.
            topLeft = transform.FindChild("tl").GetComponent<RectTransform>();
            topRight = transform.FindChild("tr").GetComponent<RectTransform>();
            bottomLeft = transform.FindChild("bl").GetComponent<RectTransform>();
            bottomRight = transform.FindChild("br").GetComponent<RectTransform>();

            center = transform.FindChild("center").GetComponent<Image>();

            topLeftRest = topLeft.anchoredPosition;
            topRightRest = topRight.anchoredPosition;
            bottomLeftRest = bottomLeft.anchoredPosition;
            bottomRightRest = bottomRight.anchoredPosition;

            _centerOriginalSprite = center.sprite;

            temp = new Vector2();

            _shooterMap = new Dictionary<PlayerWeaponManager, BaseShooter>();
            _shooters = new BaseShooter[0];
        }

        void OnEnable()
        {
            if (!registered)
            {
                registered = true;
                TypeConnector<PlayerWeaponManager>.Instance.SubscribeToTopic(OnWeaponManager, OnWeaponChange);
                TypeConnector<BaseActor>.Instance.SubscribeToTopic(OnBaseActor);
            }
        }
        void OnDestroy()
        {
            if (registered)
            {
                TypeConnector<PlayerWeaponManager>.Instance.UnsubscribeFromTopic(OnWeaponManager, OnWeaponChange);
                TypeConnector<BaseActor>.Instance.UnsubscribeFromTopic(OnBaseActor);
                registered = false;
            }
     
        }
        void OnBaseActor(BaseActor instance, bool activated)
        {
            // Only a local actor that is a WeaponActor supplies the controller; a later local
            // actor replaces it, and deactivation leaves the reference in place.
            if (activated && instance.isLocal)
            {
                WeaponActor weaponActor = instance as WeaponActor;
                if (weaponActor != null)
                {
                    _shootingController = weaponActor.shootingController;
                }
            }
        }
        
        void OnWeaponChange(PlayerWeaponManager manager, object obj)
        {
            // Changes on remote players' managers are ignored; the payload is cast to the
            // manager's new BaseShooter and overwrites any earlier entry.
            if (!manager.GetComponentInParent<BaseActor>().IsLocalPlayer) return;
            BaseShooter shooter = (BaseShooter)obj;
            _shooterMap[manager] = shooter;
            UpdateShooterList();
        }

        void OnWeaponManager(PlayerWeaponManager manager, bool active)
        {
            // Activation of a local manager adds it once, and a known manager keeps its stored
            // shooter until OnWeaponChange replaces it; any other call tries a removal, and the
            // list is rebuilt only when an entry was actually added or removed.
            if (active && manager.GetComponentInParent<BaseActor>().IsLocalPlayer)
            {
                if (!_shooterMap.ContainsKey(manager))
                {
                    _shooterMap.Add(manager, manager.GetShooter());
                    UpdateShooterList();
                }
            }
            else if (_shooterMap.Remove(manager))
            {
                UpdateShooterList();
            }
        }

        /// <summary>
        /// Two passes turn the map's values into a dense array: the first counts non-null shooters,
        /// the second copies them. The array is reallocated only when that count changes. Example:
        /// values A, null, B give count 2 and the array A, B.
        /// </summary>
        void UpdateShooterList()
        {
            List<BaseShooter> list = new List<BaseShooter>(_shooterMap.Values);
            int count = 0;
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i] != null)
                {
                    count++;
                }
            }
            if (_shooters.Length != count)
            {
                _shooters = new BaseShooter[count];
            }
            // Starting at -1 with a pre-increment writes the first shooter to index 0.
            count = -1;
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i] != null)
                {
                    _shooters[++count] = list[i];
                }
            }
        }

        public void Hide()
        {
            // The flag also makes Update skip all work, so the corners stay where they were when
            // hidden.
            hidden = true;
            center.gameObject.SetActive(false);
            topLeft.gameObject.SetActive(false);
            topRight.gameObject.SetActive(false);
            bottomLeft.gameObject.SetActive(false);
            bottomRight.gameObject.SetActive(false);
        }

        public void Show()
        {
            hidden = false;
            center.gameObject.SetActive(true);
            topLeft.gameObject.SetActive(true);
            topRight.gameObject.SetActive(true);
            bottomLeft.gameObject.SetActive(true);
            bottomRight.gameObject.SetActive(true);
        }

        void Update()
        {
            // With no local shooters nothing moves, and the corners keep their last positions.
            if (_shooters.Length == 0 || hidden)
            {
                return;
            }
            // The widest spread comes from the lowest current accuracy, measured against the
            // highest base accuracy among all shooters.
            minCurrentAccuracy = _shooters[0].shooterState.currentAccuracy;
            maxBaseAccuracy = _shooters[0].BaseAccuracy();
            for (int i = 1; i < _shooters.Length; ++i)
            {
                if (_shooters[i].shooterState.currentAccuracy < minCurrentAccuracy)
                {
                    minCurrentAccuracy = _shooters[i].shooterState.currentAccuracy;
                }
                if (_shooters[i].BaseAccuracy() > maxBaseAccuracy)
                {
                    maxBaseAccuracy = _shooters[i].BaseAccuracy();
                }
            }

            // Example with MaxOffset 50: base 80 and current 60 give ratio 0.75, minOffset
            // (100-80)/100*50 = 10 and spread (1-0.75)*50 = 12.5, so currentOffset is 12.5. At
            // full accuracy the spread is 0 and the floor of 10 applies.
            accuracyRatio = minCurrentAccuracy / maxBaseAccuracy;
            minOffset = (100 - maxBaseAccuracy) / 100 * MaxOffset;
            currentOffset = Mathf.Max(minOffset, (-accuracyRatio + 1) / 1 * MaxOffset);

            // Each corner moves away from the center on both axes: left pieces toward smaller x,
            // top pieces toward larger y. The crosshair therefore grows as a square.
            temp.x = topLeftRest.x - currentOffset;
            temp.y = topLeftRest.y + currentOffset;
            topLeft.anchoredPosition = temp;

            temp.x = topRightRest.x + currentOffset;
            temp.y = topRightRest.y + currentOffset;
            topRight.anchoredPosition = temp;

            temp.x = bottomLeftRest.x - currentOffset;
            temp.y = bottomLeftRest.y - currentOffset;
            bottomLeft.anchoredPosition = temp;

            temp.x = bottomRightRest.x + currentOffset;
            temp.y = bottomRightRest.y - currentOffset;
            bottomRight.anchoredPosition = temp;

            // Without a captured controller the center keeps whatever look it last had.
            if (_shootingController != null)
            {
                if (_shootingController.CanShoot())
                {
                    if (CenterWhenShooting != null)
                    {
                        center.sprite = CenterWhenShooting;
                    }
                    else
                    {
                        center.color = Color.red;
                    }
                }
                else
                {
                    if (CenterWhenShooting != null)
                    {
                        center.sprite = _centerOriginalSprite;
                    }
                    else
                    {
                        center.color = Color.white;
                    }
                }
            }
        }
    }
}
