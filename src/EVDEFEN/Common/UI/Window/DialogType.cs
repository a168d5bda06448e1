/*
 * Dialog button layouts: either OK with Cancel or Yes with No.
 */
namespace EVDEFEN.Common.UI.Window
{
    public enum DialogType
    {
        OK_CANCEL,
        YES_NO,
    }
}
