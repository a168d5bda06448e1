using System;
using UnityEngine;

/// <summary>
/// Serialized so pilots can be edited in the inspector.
/// </summary>
[Serializable]
public class DemoPilot
{
    public bool IsDefault;
    public string Name;
    public Sprite PilotSprite;

    /// <summary>
    /// Hidden in the inspector; it is set at runtime by DemoSkillView.SetSkillToPilot.
    /// </summary>
    [HideInInspector]
    public DemoSkill Skill;
}
