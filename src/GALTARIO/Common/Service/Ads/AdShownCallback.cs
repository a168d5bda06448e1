/*
 * Delegate type with no parameters and no return value, named for an ad being shown.
 */
namespace GALTARIO.Common.Service.Ads
{
    public delegate void AdShownCallback();
}
