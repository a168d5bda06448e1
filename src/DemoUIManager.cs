/*
 * Static state shared by every demo view without passing references. It holds the skill click
 * event, the selected mech, pilot and suit, the context objects that views write into while
 * editing, and three weapon slots.
 */
using UnityEngine;

public class DemoUIManager
{
    public static SkillActivated OnSkillClick;

    public static DemoMech SelectedMech;
    public static DemoPilot SelectedPilot;
    public static DemoSuit SelectedSuit;

    public static DemoMech MechContext;
    public static DemoPilot PilotContext;
    public static DemoSuit SuitContext;
    public static DemoWeapon WeaponContext;
    public static int WeaponNumberContext;

    /// <summary>
    /// Index 0 holds the left weapon, 1 the right and 2 the pilot weapon, as mapped by the
    /// properties below.
    /// </summary>
    private static DemoWeapon[] weapons = new DemoWeapon[3];

    public static DemoWeapon SelectedWeaponLeft
    {
        get
        {
            return getWeapon(0);
        }
        set
        {
            setWeapon(value, 0);
        }
    }

    public static DemoWeapon SelectedWeaponRight
    {
        get
        {
            return getWeapon(1);
        }
        set
        {
            setWeapon(value, 1);
        }
    }

    public static DemoWeapon SelectedWeaponPilot
    {
        get
        {
            return getWeapon(2);
        }
        set
        {
            setWeapon(value, 2);
        }
    }

    private static DemoWeapon getWeapon(int index)
    {
        return weapons[index];
    }

    private static void setWeapon(DemoWeapon weapon, int index)
    {
        weapons[index] = weapon;
    }
}
