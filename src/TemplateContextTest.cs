/*
 * On Start, fills the UITemplate on this object with all pilot or all weapon models from storage,
 * chosen by the GameObject's name. Any other name leaves the template as it is.
 */
using UnityEngine;
using GALTARIO.Common.UI;
using GALTARIO.Game.Model;

public class TemplateContextTest : MonoBehaviour
{
	private void Start()
	{
		UITemplate template = GetComponent<UITemplate>();
		if (this.name == "ScrollViewPilot")
		{
			var models = Storage.Instance.GetCollection(ModelCollectionType.PILOTS).GetModels();
			template.SetMultiContext(models);
		}
		else if (this.name == "ScrollViewWeapon")
		{
			var models = Storage.Instance.GetCollection(ModelCollectionType.WEAPONS).GetModels();
			template.SetMultiContext(models);
		}
	}
}
