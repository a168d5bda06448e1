/*
 * Interface for GET and POST requests that take string form data and report either success, with
 * raw data and response headers, or failure through an ErrorCallback.
 */
using System.Collections.Generic;

namespace GALTARIO.Common.Service
{
    public delegate void ProgressionCallback(float progress);
    public delegate void SuccessCallback(object rawData, Dictionary<string, string> headers);

    // IHttpService class provide restful GET/ POST method
    public interface IHttpService
    {
        void Get(string uri, Dictionary<string, string> data, SuccessCallback success, ErrorCallback fail);
        void Post(string uri, Dictionary<string, string> data, SuccessCallback success, ErrorCallback fail);
    }
}
