/*
 * A window mediator that redraws the attached DemoView each time the window is shown, after the
 * base Show.
 */
using EVDEFEN.Common.UI.Window;
using UnityEngine;
using EVDEFEN.Common.Game;

public class DemoViewMediator : WindowMediator
{
    public override void Show ()
    {
        base.Show ();
        GetComponent<DemoView>().Render();
    }
}
