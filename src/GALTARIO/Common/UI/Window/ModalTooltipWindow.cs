namespace GALTARIO.Common.UI.Window {
	/// <summary>
	/// A tooltip: its content text and one button that closes it; it has no title.
	/// </summary>
	public class ModalTooltipWindow : ModalWindow {

		public override void Init (
			ModalWindowMode mode,
			string title,
			string content,
			System.Action okClickHandler,
			System.Action cancelClickHandler
		) {
			Mode = mode;
			_onOkPress = okClickHandler;
			_onCancelPress = null;

			_okButton.onClick.RemoveAllListeners ();
			_okButton.gameObject.SetActive (true);
			_okButton.onClick.AddListener (AutoClose);
			_okButton.onClick.AddListener (OkButtonPressed);
			Game.UI.SelectedDefault.SetSelected (_okButton.gameObject);

			ChangeContent (content);
		}
	}
}
