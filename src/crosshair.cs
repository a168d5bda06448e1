/*
 * Draws a four-corner crosshair whose corners spread apart as the player's weapon accuracy drops,
 * and swaps the center sprite while auto-fire is held. Start finds the player, its WeaponSystem
 * components and the child images named center, tl, tr, bl and br, and records each corner's rest
 * position. PlayerTracker notifications keep the fire controller reference current. While time is
 * stopped the crosshair is hidden.
 */
using UnityEngine;
using EVDEFEN.Common.Game;
using UnityEngine.UI;


public class Crosshair : MonoBehaviour {

    public string PlayerTag = "Player";
    public Transform Player;
    public float MaxOffset = 50f;
    public bool IsDiagonal;
    public bool normalSprite;
    public Sprite normalCenter;
    public Sprite altCenter;
    public FireControllerPlayer fireControllerPlayer;
    private WeaponSystem[] _weapons;
    private RectTransform topLeft;
    private RectTransform topRight;
    private RectTransform bottomLeft;
    private RectTransform bottomRight;
    private Vector2 topLeftRest;
    private Vector2 topRightRest;
    private Vector2 bottomLeftRest;
    private Vector2 bottomRightRest;
    public GameObject center;
    public Image currentCenter;
    private Vector2 temp;
    private bool registered;

    void Start () {
        if (Player == null)
        {
            if (!string.IsNullOrEmpty(PlayerTag))
            {
                GameObject playerObj = GameObject.FindGameObjectWithTag(PlayerTag);
                if (playerObj != null)
                {
                    Player = playerObj.transform;
                    fireControllerPlayer = playerObj.GetComponent<FireControllerPlayer>();
                }
            }
        }

        // Needs a Player, either assigned or found by tag; the weapon list is read only once,
        // here.
        _weapons = Player.GetComponentsInChildren<WeaponSystem>();

        if (transform.FindChild("center"))
        {
            center = transform.FindChild("center").gameObject;
            currentCenter = center.GetComponent<Image>();
        }

        // Without assigned sprites, the center's current sprite becomes the normal one and the
        // alternate falls back to it.
        if (normalCenter == null)
        {
            normalCenter = currentCenter.sprite;
        }

        if (altCenter == null)
        {
            altCenter = normalCenter;
        }

        topLeft = transform.FindChild("tl").GetComponent<RectTransform>();
        topRight = transform.FindChild("tr").GetComponent<RectTransform>();
        bottomLeft = transform.FindChild("bl").GetComponent<RectTransform>();
        bottomRight = transform.FindChild("br").GetComponent<RectTransform>();

        topLeftRest = topLeft.anchoredPosition;
        topRightRest = topRight.anchoredPosition;
        bottomLeftRest = bottomLeft.anchoredPosition;
        bottomRightRest = bottomRight.anchoredPosition;

        temp = new Vector2();


    }

    /// <summary>
    /// The registered flag keeps a re-enabled object from subscribing twice; the subscription lasts
    /// until OnDestroy, not until OnDisable.
    /// </summary>
    private void OnEnable()
    {
        if (!registered)
        {
            registered = true;
            TypeConnector<PlayerTracker>.Instance.SubscribeToTopic(OnPlayerTracker, null);
        }
    }

    private void OnDestroy()
    {
        if ( registered )
        {
            TypeConnector<PlayerTracker>.Instance.UnsubscribeFromTopic(OnPlayerTracker, null);
            registered = false;
        }
    }

    /// <summary>
    /// On enable the fire controller comes from the tracked player, or from Player when the tracker
    /// has none; on disable it is cleared, which puts the normal center sprite back on the next
    /// Update.
    /// </summary>
    private void OnPlayerTracker( PlayerTracker playerTracker, bool enabled )
    {
        if ( enabled ) {
            if ( playerTracker.player != null ) {
                fireControllerPlayer = playerTracker.player.GetComponent<FireControllerPlayer>();
            }
            else if ( Player != null ) {
                fireControllerPlayer = Player.gameObject.GetComponent<FireControllerPlayer>();
            }
        } else {
            fireControllerPlayer = null;
        }

    }

    void Update () {

        // With no weapons the crosshair is never updated or hidden.
        if (_weapons.Length == 0)
        {
            return;
        }
        // Hides the crosshair once when time stops, resetting the center to the normal sprite, and
        // shows it again when time resumes; checking topLeft's state keeps these toggles from
        // repeating every frame.
        if (Time.timeScale == 0 && topLeft.gameObject.activeSelf == true)
        {
            currentCenter.sprite = normalCenter;
            normalSprite = true;

            center.SetActive(false);
            topLeft.gameObject.SetActive(false);
            topRight.gameObject.SetActive(false);
            bottomLeft.gameObject.SetActive(false);
            bottomRight.gameObject.SetActive(false);
            return;
        }
        else if (topLeft.gameObject.activeSelf == false && Time.timeScale > 0)
        {
            center.SetActive(true);
            topLeft.gameObject.SetActive(true);
            topRight.gameObject.SetActive(true);
            bottomLeft.gameObject.SetActive(true);
            bottomRight.gameObject.SetActive(true);
        }
          
        // Picks the weapon with the lowest CurrentAccuracy and sets percent to its CurrentAccuracy
        // divided by its base accuracy; without any current weapon, percent stays 1.
        float mostInnacurateWeaponsAccuracy = float.MaxValue;


        float percent = 1f;
        for (int i = 0; i < _weapons.Length; ++i)
        {
            if (_weapons[i].CurrentWeapon != null && _weapons[i].CurrentWeapon.CurrentAccuracy < mostInnacurateWeaponsAccuracy)
            {
                mostInnacurateWeaponsAccuracy = _weapons[i].CurrentWeapon.CurrentAccuracy;
                percent = mostInnacurateWeaponsAccuracy / _weapons[i].CurrentWeapon.accuracy;
            }
        }



        // offset = (1 - percent) * MaxOffset. For example, CurrentAccuracy 0.6 against accuracy
        // 0.8 gives percent 0.75, and with MaxOffset 50 an offset of 12.5. Each corner moves that
        // far from its rest position on both axes, away from the center.
        float offset = ((-percent + 1)/1) * MaxOffset;

        temp.x = topLeftRest.x - offset;
        temp.y = topLeftRest.y + offset;
        topLeft.anchoredPosition = temp;

        temp.x = topRightRest.x + offset;
        temp.y = topRightRest.y + offset;
        topRight.anchoredPosition = temp;

        temp.x = bottomLeftRest.x - offset;
        temp.y = bottomLeftRest.y - offset;
        bottomLeft.anchoredPosition = temp;

        temp.x = bottomRightRest.x + offset;
        temp.y = bottomRightRest.y - offset;
        bottomRight.anchoredPosition = temp;

        // normalSprite tracks which sprite is shown, so the sprite is assigned only when the state
        // changes.
        if (fireControllerPlayer != null && fireControllerPlayer.isAutoFirePressed == true)
        {
            if (normalSprite == true)
            {

                currentCenter.sprite = altCenter;
                normalSprite = false;
            }
        }
        else if (normalSprite == false)
        {
            currentCenter.sprite = normalCenter;
            normalSprite = true;
        }

    }
}
