/*
 * Static entry point for the game's cryptography. Certificate loading, RSA encryption, AES key
 * handling and string encryption are forwarded to CryptoHelperRSA, CryptoHelperAES and
 * StringCipher, and Clear resets the RSA and AES helpers. The remaining methods are
 * self-contained: URL-safe Base64, random strings, a reversible bit-and-position shift of strings,
 * and sorted query-string building.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace GALTARIO.Util.Encryption 
{
  public static class CryptoHelper
  {
      #region Specific Methods

      public static bool LoadCertificate(string certificateText)
      {
          return CryptoHelperRSA.LoadCertificate(certificateText);
      }

      public static string ExportCertificateToPEM()
      {
          throw new InvalidOperationException("not implemented");
      }

      #endregion

      #region AES

      public static byte[] CreateAesKey()
      {
          return CryptoHelperAES.CreateKey();
      }

      public static void SetAesKey(byte[] bytes)
      {
          CryptoHelperAES.SetKey(bytes);
      }

      #endregion

      public static void Clear()
      {
          CryptoHelperRSA.Clear();
          CryptoHelperAES.Clear();
      }

      #region Rsa

      public static string EncryptRSA(byte[] bytes)
      {
          return CryptoHelperRSA.Encrypt(bytes);
      }

      public static byte[] DecryptRSA(string base64String)
      {
          throw new InvalidOperationException("not implemented");
      }
      #endregion

      #region Crypto

      public static string EncryptAES(string plainText)
      {
          return CryptoHelperAES.Encrypt(plainText);
      }

      public static string DecryptAES(string base64String)
      {
          return CryptoHelperAES.Decrypt(base64String);
      }

      #endregion

      #region Other

      /// <summary>
      /// https://forum.unity3d.com/attachments/encryptionsample-cs.2988/
      /// </summary>
      public static string SimpleEncryption(string plaintext, string pass)
      {
          return StringCipher.Encrypt(plaintext, pass);
      }

      public static string SimpleDecryption(string cipher, string pass)
      {
          return StringCipher.Decrypt(cipher, pass);
      }

      public static string ToBase64String(byte[] input)
      {
          // Swaps + and / for - and _ so the output fits in URLs; = padding is kept, and
          // FromBase64String reverses the swap.
          return System.Convert.ToBase64String(input).Replace("+", "-").Replace("/", "_");
      }

      public static byte[] FromBase64String(string input)
      {
          return System.Convert.FromBase64String(input.Replace("-", "+").Replace("_", "/"));
      }

      public static string RandomString(int length)
      {
          var st = new char[length];
          var randomBytes = new byte[length];
          using (var random = new RNGCryptoServiceProvider())
          {
              random.GetBytes(randomBytes);
          }

          for (var i = 0; i < length; i++)
          {
              // Each char takes a random code from 0 to 255, so the string can hold control and
              // non-ASCII characters.
              var index = randomBytes[i];
              st[i] = System.Convert.ToChar(index);
          }

          return new string(st);
      }

      public static string ShiftString(string str, int positions)
      {
          var chars = str.ToCharArray();
          // An empty string throws here, since the modulo divides by zero.
          var bytePositions = positions % chars.Length;

          for (var i = 0; i < chars.Length; i++)
          {
              // Convert.ToByte throws OverflowException for chars above 255, so the input must
              // stay in that range.
              chars[i] = System.Convert.ToChar(RotateLeftByte(System.Convert.ToByte(chars[i]), positions));
          }

          // Then the characters rotate left one place per pass; with length 3 and positions 4 that
          // is one pass, moving the first char to the end.
          for (var i = 0; i < bytePositions; i++)
          {
              var ch = chars[0];
              Array.Copy(chars, 1, chars, 0, chars.Length - 1);
              chars[chars.Length - 1] = ch;
          }

          return new string(chars);
      }

      /// <summary>
      /// Undoes ShiftString when given the same positions: bits rotate right and characters rotate
      /// right, and since the two steps are independent their order does not matter.
      /// </summary>
      public static string UnShiftString(string str, int positions)
      {
          var chars = str.ToCharArray();
          var bytePositions = positions % chars.Length;

          for (var i = 0; i < chars.Length; i++)
          {
              chars[i] = System.Convert.ToChar(RotateRightByte(System.Convert.ToByte(chars[i]), positions));
          }

          for (var i = 0; i < bytePositions; i++)
          {
              var ch = chars[chars.Length - 1];
              Array.Copy(chars, 0, chars, 1, chars.Length - 1);
              chars[0] = ch;
          }

          return new string(chars);
      }

      public static byte RotateLeftByte(byte b, int positions)
      {
          // Shifts within a widened int, then folds the bits pushed past bit 7 back into the low
          // end, e.g. 129 by 1 gives 258, low byte 2 plus high part 1, result 3.
          var n = positions % 8;
          var x = b << n;
          var xl = x & 0xFF;
          var xh = x >> 8;
          var y = (byte)(xl | xh);
          return y;
      }

      public static byte RotateRightByte(byte b, int positions)
      {
          // Right by p equals left by 8 minus p mod 8, so p 1 turns 3 back into 129, and p 0 gives
          // a left shift of 8, which RotateLeftByte reduces to 0.
          var n = 8 - (positions % 8);
          return RotateLeftByte(b, n);
      }

      public static string UrlEncode(Dictionary<string, string> parameters)
      {
          var keys = new List<string>(parameters.Keys);
          // Sorting makes the output independent of the dictionary's order; only values are
          // escaped, keys are appended as they are.
          keys.Sort();
          var buffer = new StringBuilder();

          foreach (var key in keys)
          {
              var val = UrlEncode(parameters[key]);
              buffer.Append(key).Append('=').Append(val).Append('&');
          }

          if (buffer.Length > 0)
          {
              // Drops the trailing ampersand; an empty dictionary yields an empty string.
              --buffer.Length;
          }

          return buffer.ToString();
      }

      public static string UrlEncode(string dataString)
      {
          // Null or empty values pass through unchanged, so they append as key= with nothing
          // after.
          return string.IsNullOrEmpty(dataString) ? dataString : Uri.EscapeDataString(dataString);
      }
      #endregion

  }
}
