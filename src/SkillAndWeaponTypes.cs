/// <summary>
/// Declares a callback that receives which SkillType was activated, alongside enums naming upgrade
/// stats, weapon mount points and weapon models.
/// </summary>
public delegate void SkillActivated( SkillType type );
public enum SkillType { PILOT, MECH, SUIT };

public enum UpgradeType 
{ 
    /// <summary>
    /// NONE is 0, so an unset UpgradeType field reads as NONE.
    /// </summary>
    NONE, 
    HEALTH, 
    SPEED, 
    ARMOR,
    TURRET,
    DRIVETRAIN,
    DPM,
    DAMAGE,		
    ROF,		
    ACCURACY,	
    RANGE,
    RELOAD,
    CLIP
};


public enum WpnMount
{
	/// <summary>
	/// Numbering starts at 1, so an unset WpnMount holds 0, which matches no member.
	/// </summary>
	Left = 1,
	Middle = 2,
	Right = 3
}

public enum WpnType
{
	mkc_grenade = 1,
	mkc_autoloader = 2,
	mkc_sniper = 3,
	mkr_shotgun = 4,
	mkr_standard = 5,
	mkr_vector = 6,
	human_plasma = 7,
	human_stormrail = 8
}
