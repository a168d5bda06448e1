/*
 * Passes a parameter dictionary unchanged to CryptoHelper.UrlEncode and returns its URL-encoded
 * text.
 */
using System.Collections.Generic;
using GALTARIO.Util.Encryption;

namespace GALTARIO.Util
{
  public static class HTTPHelper
  {
      public static string UrlEncode(Dictionary<string, string> parameters)
      {
          return CryptoHelper.UrlEncode(parameters);
      }
  }
}
