/*
 * Shared gold, salvage and tech counters are kept in static fields, and listeners are told which
 * counter changed. ResourcesMediator creates the single GameResources component, finds the counter
 * labels under itself, and rewrites a label when its counter's topic is notified.
 */
using EVDEFEN.Common;
using EVDEFEN.Common.Game;
using UnityEngine;
using UnityEngine.UI;
using System;
using GALTARIO.Util;

public class GameResources : MonoBehaviour
{

	public const String propertyGold = "gold";
	public const String propertySalvage = "salvage";
	public const String propertyTech = "tech";
	public static GameResources _instance;


	public static int Gold = 1000;
	public static int Salvage = 1000000;
	public static int Tech = 1000000;

	public static void addGold(int amount)
	{
		add(ref Gold, amount, propertyGold);
	}

	public static void addSalvage(int amount)
	{
		add(ref Salvage, amount, propertySalvage);
	}
	public static void addTech(int amount)
	{
		add(ref Tech, amount, propertyTech);
	}
	/// <summary>
	/// Applies the change and clamps at zero, and notifies only when the stored value actually
	/// changed. For example, Gold 100 plus -300 becomes 0 and notifies, while a later -50 leaves 0
	/// and sends nothing.
	/// </summary>
	private static void add(ref int variable, int amount, String propertyName)
	{

		int oldValue = variable;
		variable += amount;
		if (variable < 0)
		{
			variable = 0;
		}

		// Uses _instance, so a ResourcesMediator must have woken before any change to a counter.
		if (oldValue != variable)
		{
			Debug.Log(String.Format("WILL nofity component={0} context={1}", _instance.name, propertyName));
			TypeConnector<GameResources>.Instance.NotifyTopicChanged(_instance, propertyName);
		}
	}
}


public class ResourcesMediator : MonoBehaviour
{
	/// <summary>
	/// Groups digits in threes separated by spaces; the final 0 makes a zero amount print as 0.
	/// </summary>
	private const String intFormat = "### ### ##0";
	private static GALTARIO.Util.Logger logger = LogManager.GetCurrentClassLogger();
	public Text textGold;
	public Text textSalvage;
	public Text textTech;


	/// <summary>
	/// The first mediator to wake creates the shared GameResources component on its own object,
	/// disables it, and registers it as the topic; later mediators reuse it.
	/// </summary>
	void Awake()
	{
		if (GameResources._instance == null)
		{
			GameResources._instance = gameObject.AddComponent<GameResources>();
			GameResources._instance.enabled = false;
			TypeConnector<GameResources>.Instance.RegisterTopic(GameResources._instance);
			Debug.Log(String.Format("Register component={0}", GameResources._instance.name));
		}
		setupControls(this, gameObject.transform);

		TypeConnector<GameResources>.Instance.SubscribeToTopic(null, OnResourcesChanged);
	}

	void OnDestroy()
	{
		TypeConnector<GameResources>.Instance.UnsubscribeFromTopic(null, OnResourcesChanged);
	}

	/// <summary>
	/// Notifications arrive only on change, so the current amounts are written once at start.
	/// </summary>
	void Start()
	{
		OnUpdate();
	}

	private void OnResourcesChanged(GameResources resources, object changedObject)
	{
		if (gameObject.activeInHierarchy)
		{
			logger.Log("OnResourcesChanged '{0}' property='{1}'", UnityBehaviour.GetHierarchy(this), changedObject);
		}
		if (textGold != null && "gold".CompareTo(changedObject) == 0)
		{
			textGold.text = GameResources.Gold.ToString(intFormat);
		}
		if (textSalvage != null && "salvage".CompareTo(changedObject) == 0)
		{
			textSalvage.text = GameResources.Salvage.ToString(intFormat);
		}
		if (textTech != null && "tech".CompareTo(changedObject) == 0)
		{
			textTech.text = GameResources.Tech.ToString(intFormat);
		}
	}

	void OnUpdate()
	{
		if (textGold != null)
		{
			textGold.text = GameResources.Gold.ToString(intFormat);
		}
		if (textSalvage != null)
		{
			textSalvage.text = GameResources.Salvage.ToString(intFormat);
		}
		if (textTech != null)
		{
			textTech.text = GameResources.Tech.ToString(intFormat);
		}
	}

	/// <summary>
	/// Depth-first search for labels; it does not descend below a child that has a Text component.
	/// </summary>
	private static void setupControls(ResourcesMediator mediator, Transform transform)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject child = transform.GetChild(i).gameObject;
			Text childText = child.GetComponent<Text>();
			if (childText != null)
			{
				setupText(mediator, childText);
				continue;
			}
			setupControls(mediator, child.transform);
		}
	}

	/// <summary>
	/// Only labels whose placeholder text contains "0" are bound, and the hierarchy path decides
	/// the counter, checked in the order tech, salvage, gold.
	/// </summary>
	private static void setupText(ResourcesMediator mediator, Text text)
	{
		String lowerCase = UnityBehaviour.GetHierarchy(text).ToLower();
		if (text.text.Contains("0"))
		{
			if (lowerCase.Contains("tech"))
			{
				mediator.textTech = text;
			}
			else if (lowerCase.Contains("salvage"))
			{
				mediator.textSalvage = text;
			}
			else if (lowerCase.Contains("gold"))
			{
				mediator.textGold = text;
			}
		}
	}
}
