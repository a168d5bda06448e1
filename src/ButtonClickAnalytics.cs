/*
 * Reports clicks on the required Button to ServiceLocator.Analytics, sending the category and name
 * enum values as strings.
 */
using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Common.Service;
using GALTARIO.Game.Service;

[RequireComponent(typeof(Button))]
public class ButtonClickAnalytics : MonoBehaviour
{
	[SerializeField]
	private AnalyticsEvents.ButtonCategory BtnCategory;

	[SerializeField]
	private AnalyticsEvents.ButtonName BtnName;

	[SerializeField]
	private bool ReportOnlyOnce;

	private Button button;

	private void Start()
	{
		button = GetComponent<Button>();
		button.onClick.AddListener(ReportButtonClick);
	}
	
	private void ReportButtonClick()
	{
		// With no analytics service the click is dropped and the listener stays, so a
		// ReportOnlyOnce button still reports its first later click.
		if (ServiceLocator.Analytics == null) return;

		ServiceLocator.Analytics.ButtonClicked(BtnCategory.ToString(), BtnName.ToString());

		if (ReportOnlyOnce)
			button.onClick.RemoveListener(ReportButtonClick);
	}
}
