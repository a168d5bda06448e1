using System;
using UnityEngine;

/// <summary>
/// Serialized so mechs can be edited in the inspector.
/// </summary>
[Serializable]
public class DemoMech
{
    public bool IsDefault;
    public string Name;
    public Sprite MechSprite;

    /// <summary>
    /// Hidden in the inspector; it is set at runtime by DemoSkillView.SetSkillToMech.
    /// </summary>
    [HideInInspector]
    public DemoSkill Skill;
}
