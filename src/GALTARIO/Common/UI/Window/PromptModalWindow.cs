/*
 * Modal prompt that asks for a name. Init localizes the title, content and placeholder, stores the
 * OK and cancel handlers, and wires the OK and cancel buttons. OkButtonPressed accepts the trimmed
 * input only when it has at least three characters, and closes the window before passing the name on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Game.UI;
using GALTARIO.Common.UI.SmartUI;

namespace GALTARIO.Common.UI.Window
{

	public class PromptModalWindow : ModalWindow
	{
		[SerializeField]
		private InputField _field;
		[SerializeField]
		private Text _errorMex;

		protected Action<string> _onOkPress;
		
		public void Init(string title, string content, string placeholder, Action<string> okClickHandler, Action cancelClickHandler)
		{
			Mode = ModalWindowMode.PROMPT;
			
			_errorMex.gameObject.SetActive(false);

			_onOkPress = okClickHandler;
			_onCancelPress = cancelClickHandler;
			
			_okButton.gameObject.SetActive(true);
			_okButton.onClick.AddListener(OkButtonPressed);
			SelectedDefault.SetSelected(_okButton.gameObject);
			
			_cancelButton.gameObject.SetActive(true);
			_cancelButton.onClick.AddListener(AutoClose);
			_cancelButton.onClick.AddListener(CancelButtonPressed);
			
			_title.text = Localization.Get(title);
			_content.text = Localization.Get(content);
			_field.GetComponentInChildren<SmartLabel>().LocalizeLabel(placeholder);
		}
		
		protected override void OkButtonPressed()
		{				
			string tempName = _field.text.Trim();
			// Length is counted after Trim, so the input "  ab " becomes "ab", fails with length
			// 2, and shows the too-short message formatted with 3.
			if(tempName.Length >= 3)
			{
				AutoClose();
				
				if(_onOkPress != null)
				{
					_onOkPress(tempName);	
				}	
			}
			else
			{
				_errorMex.gameObject.SetActive(true);
				_errorMex.text = Localization.Format("menu.multiplayer.playername.tooshort",3); 
			}
		}
	}
}
