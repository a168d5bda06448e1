/*
 * Error callback signature carrying an integer status and a map of string headers.
 */
using System.Collections.Generic;

namespace GALTARIO.Common.Service
{
    public delegate void ErrorCallback(int status, Dictionary<string, string> headers);
}
