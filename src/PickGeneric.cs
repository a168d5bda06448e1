/*
 * Serves as a reusable picker: rows come from the parent Window's multi-context, and each row
 * button, on click, hands its model to the callback set through OncePick and then closes the
 * window with GoBack. OncePick must be called before a row is clicked for the pick to reach the
 * caller.
 */
using System;
using UnityEngine;
using GALTARIO.Common.Audio;
using GALTARIO.Common.Model;
using GALTARIO.Common.UI;
using GALTARIO.Common.UI.SmartUI;
using GALTARIO.Common.UI.Window;
using GALTARIO.Common.Unity;

public class PickGeneric : ScrollerPage
{
    private Action<IModel> _onModelPick;
    
    #region public methods

    public void OncePick(Action<IModel> onModelPick)
    {
        Action<IModel> handle = null;
        // Assigning with = replaces any earlier callback; after one call the handler removes
        // itself, so a later click only goes back.
        handle = m =>
        {
            if(onModelPick != null)
            {
                onModelPick(m);
            }
            //sound a beep
            AudioManager.PlayAudioBeep();
            _onModelPick -= handle;
        };
        _onModelPick = handle;
    }
    
    #endregion

    #region CUControllerBase Overrides

    public override void SetContext(IModel context)
    {
    }

    protected override IModel[] GetContext()
    {
        return this.GetComponentInParent<Window>().GetWindowMultiContext();
    }

    protected override void SetupTemplate(UITemplate tmpl)
    {
        var tmplButton = tmpl.GetComponent<SmartButton>();
        tmplButton.PropagateContext = false; //our context is a model, not blob
        tmplButton.GotoWindow = ID.UNASSIGNED; //no switch please
        tmplButton.RegisterClickListener(context =>
        {
            if(_onModelPick != null)
            {
                _onModelPick(context);
            }
            WindowManager.Instance.GoBack();
        });
    }

    #endregion
}
