/*
 * Serializable stats and progress for one weapon, with shared static maximums of 100. Its default
 * flags tell DemoWeaponView which weapon fills an empty left, right or pilot slot.
 */
using System;
using UnityEngine;

[Serializable]
public class DemoWeapon
{
    public static float MaxDPM = 100f;
    public static float MaxDamage = 100f;
    public static float MaxROF = 100f;
    public static float MaxAccuracy = 100f;
    public static float MaxRange = 100f;
    public static float MaxReload = 100f;

    public bool IsDefaultLeft;
    public bool IsDefaultRight;
    public bool IsDefaultPilot;
    public bool IsResearched;
    public bool IsPurchased;
    /// <summary>
    /// This is the index of the one upgrade button DemoWeaponView enables, and each Upgrade method
    /// raises it by one.
    /// </summary>
    public int UpgradeLevel;
    public int Tier = 1;
    public float DPM = 80f;
    public float ROF = 80f;
    public float Damage = 80f;
    public float Accuracy = 70.5f;
    public float Range = 70.5f;
    public float ReloadSpeed = 3.2f;
    public int MagazineSize = 6;
    public float MagazineReload = 8.5f;
    public float ResearchCost;
    public float PurchaseCost;

    public WpnType Type;
    public string Name;
    public Sprite WeaponSprite;
    public Sprite WeaponSpriteBack;

    public override string ToString()
    {
        // Produces the type followed by the name, separated by a space.
        return string.Format("{0} {1}", Type, Name);
    }
}
