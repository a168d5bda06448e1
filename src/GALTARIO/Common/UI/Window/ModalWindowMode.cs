/*
 * Modal window layouts: single or paired buttons, share, tooltip, ad or prompt.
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
        AD,
        PROMPT
    }
}
