/*
 * Scroller page that lists the models held in the parent window's multi-context. Each item button
 * passes its model on when clicked and plays a beep.
 */
using UnityEngine.UI;
using GALTARIO.Common.Audio;
using GALTARIO.Common.Model;
using GALTARIO.Common.UI;
using GALTARIO.Common.UI.SmartUI;

public class ListGeneric : ScrollerPage {
	public override void SetContext(IModel context) {
	}

    protected override IModel[] GetContext() {
        return GetComponentInParent<GALTARIO.Common.UI.Window.Window>().GetWindowMultiContext();
    }

    protected override void SetupTemplate(UITemplate tmpl) {
        SmartButton sbtn = tmpl.GetComponent<SmartButton>();
		sbtn.PropagateContext = true;
		Button uibtn = tmpl.GetComponent<Button>();
		// Removing before adding keeps a single beep listener when the same template is set up
		// more than once.
		uibtn.onClick.RemoveListener(AudioManager.PlayAudioBeep);
		uibtn.onClick.AddListener(AudioManager.PlayAudioBeep);
	}
}
