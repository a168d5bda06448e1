/*
 * Modal window layouts: single or paired buttons, share, tooltip or ad.
 */
namespace GALTARIO.Common.UI.Window
{
    public enum ModalWindowMode
    {
        OK,
        CANCEL,
        OK_CANCEL,
        SHARE,
        TOOLTIP,
        AD
    }
}
