/*
 * Serializable data for one suit; its boost skill is hidden from the inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class DemoSuit
{
    public bool IsDefault;
    public string Name;
    public Sprite SuitSprite;

    [HideInInspector]
    public DemoSkill Boost;
}
