/*
 * Callback delegate with no parameters, and a variant that receives a string message.
 */
namespace GALTARIO.Common.Service
{
    public delegate void ServiceCallback();
    public delegate void ServiceCallbackMessage(string message);
}
