using System;
using System.Security.Cryptography;
using System.Text;

namespace GALTARIO.Util.Encryption
{
  /// <summary>
  /// The session key of the secure HTTP channel. A message is the URL-safe Base64 of a random IV
  /// followed by the AES-CBC (PKCS7) cipher of the UTF-8 text.
  /// </summary>
  public static class CryptoHelperAES
  {
      private static byte[] _key;

      public static byte[] CreateKey()
      {
          return RandomNumberGenerator.GetBytes(32);
      }

      public static void SetKey(byte[] bytes)
      {
          _key = bytes;
      }

      public static void Clear()
      {
          _key = null;
      }

      public static string Encrypt(string plainText)
      {
          using (var aes = Aes.Create())
          {
              aes.Key = _key;
              var iv = RandomNumberGenerator.GetBytes(16);
              var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), iv);
              var all = new byte[iv.Length + cipher.Length];
              iv.CopyTo(all, 0);
              cipher.CopyTo(all, iv.Length);
              return CryptoHelper.ToBase64String(all);
          }
      }

      public static string Decrypt(string base64String)
      {
          var all = CryptoHelper.FromBase64String(base64String);
          using (var aes = Aes.Create())
          {
              aes.Key = _key;
              return Encoding.UTF8.GetString(aes.DecryptCbc(all.AsSpan(16), all.AsSpan(0, 16)));
          }
      }
  }
}
