/*
 * Serializable upgrade data: research and purchase flags, type, costs and a multiline description
 * for the inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class DemoUpgrade
{
    public bool IsResearched;
    public bool IsPurchased;
    public string Name;
    public UpgradeType Type;
    public float ResearchCost;
    public float PurchaseCost;

    [Multiline]
    public string Description;
}
