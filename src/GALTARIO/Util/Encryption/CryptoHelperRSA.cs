using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace GALTARIO.Util.Encryption
{
  /// <summary>
  /// The server's public key, taken from its PEM certificate; it encrypts the AES key (OAEP SHA-256).
  /// </summary>
  public static class CryptoHelperRSA
  {
      private static RSA _publicKey;

      /// <summary>
      /// False when the text is no certificate, holds no RSA key or is outside its validity period.
      /// </summary>
      public static bool LoadCertificate(string certificateText)
      {
          Clear();
          try
          {
              using (var cert = X509Certificate2.CreateFromPem(certificateText))
              {
                  if (DateTime.Now < cert.NotBefore || DateTime.Now > cert.NotAfter)
                  {
                      return false;
                  }
                  _publicKey = cert.GetRSAPublicKey();
              }
          }
          catch (Exception)
          {
              return false;
          }
          return _publicKey != null;
      }

      public static string Encrypt(byte[] bytes)
      {
          return CryptoHelper.ToBase64String(_publicKey.Encrypt(bytes, RSAEncryptionPadding.OaepSHA256));
      }

      public static void Clear()
      {
          if (_publicKey != null)
          {
              _publicKey.Dispose();
              _publicKey = null;
          }
      }
  }
}
