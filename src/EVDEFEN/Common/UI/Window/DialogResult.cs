/*
 * Lists the answers a dialog can return, one per button kind.
 */
namespace EVDEFEN.Common.UI.Window
{
    public enum DialogResult
    {
        YES,
        NO,
        OK,
        CANCEL,
    }
}
