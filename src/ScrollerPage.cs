using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Common.Model;
using GALTARIO.Common.UI;

/// <summary>
/// Scrolling page with one item per model, each a copy of TemplatePrefab under Content. Render
/// lists the models of GetContext(); SetMultiContext lists the given ones. Each new item goes
/// through SetupTemplate before it gets its model.
/// </summary>
public class ScrollerPage : UITemplate {

	public UITemplate TemplatePrefab;
	/// <summary>
	/// Parent of the items; its other children are removed with the old items.
	/// </summary>
	public Transform Content;
	public Text BackgroundText;

	public override void Render() {
		SetMultiContext(GetContext());
	}

	public override void SetMultiContext(IModel[] context) {
		KillChildren(Content);
		if (context == null) {
			return;
		}
		for (int i = 0; i < context.Length; i++) {
			UITemplate tmpl = Instantiate(TemplatePrefab) as UITemplate;
			tmpl.transform.SetParent(Content, false);
			// Named after its model, so each item can be told apart (and found) by name.
			tmpl.name = context[i].Id;
			SetupTemplate(tmpl);
			tmpl.SetContext(context[i]);
		}
	}

	public void SetBackgroundText(string text) {
		if (BackgroundText != null) {
			BackgroundText.text = text;
		}
	}

	protected virtual IModel[] GetContext() {
		return null;
	}

	protected virtual void SetupTemplate(UITemplate tmpl) {
	}
}
