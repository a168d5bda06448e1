using System;
using System.Security.Cryptography;
using System.Text;

namespace GALTARIO.Util.Encryption
{
  /// <summary>
  /// Password encryption of a string: Base64 of a random salt and IV followed by the AES-CBC
  /// cipher, under a key derived from the password with PBKDF2 (SHA-256).
  /// </summary>
  public static class StringCipher
  {
      private const int SaltSize = 16;
      private const int Iterations = 10000;

      public static string Encrypt(string plainText, string passPhrase)
      {
          var salt = RandomNumberGenerator.GetBytes(SaltSize);
          using (var aes = Aes.Create())
          {
              aes.Key = DeriveKey(passPhrase, salt);
              var iv = RandomNumberGenerator.GetBytes(16);
              var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), iv);
              var all = new byte[SaltSize + 16 + cipher.Length];
              salt.CopyTo(all, 0);
              iv.CopyTo(all, SaltSize);
              cipher.CopyTo(all, SaltSize + 16);
              return Convert.ToBase64String(all);
          }
      }

      /// <summary>
      /// An empty text (nothing stored) stays empty; a wrong password or damaged text throws.
      /// </summary>
      public static string Decrypt(string cipherText, string passPhrase)
      {
          if (string.IsNullOrEmpty(cipherText))
          {
              return cipherText;
          }
          var all = Convert.FromBase64String(cipherText);
          using (var aes = Aes.Create())
          {
              aes.Key = DeriveKey(passPhrase, all.AsSpan(0, SaltSize).ToArray());
              return Encoding.UTF8.GetString(aes.DecryptCbc(all.AsSpan(SaltSize + 16), all.AsSpan(SaltSize, 16)));
          }
      }

      private static byte[] DeriveKey(string passPhrase, byte[] salt)
      {
          return Rfc2898DeriveBytes.Pbkdf2(passPhrase, salt, Iterations, HashAlgorithmName.SHA256, 32);
      }
  }
}
