/*
 * Stores game data as encrypted strings in Unity PlayerPrefs and rebuilds objects from them.
 * PersistString encrypts the text with a password loaded through TLoader and saves it under a key
 * built from the id. LoadString reads and decrypts that entry with the same password. LoadObject
 * runs LoadString, treats the resulting text as Base64 and deserializes it with BinaryFormatter.
 * Errors caught inside the try blocks are logged and reported through the callback as null or
 * false, not rethrown.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;
using GALTARIO.Common;
using GALTARIO.Common.Service;
using GALTARIO.Util.Encryption;

namespace GALTARIO.Game.Service.Persistence {
	public class PlayerPrefsPersistor : FsPersistor {
		public PlayerPrefsPersistor () : base() {
		}

		protected override string BuildPath (string fileId) {
			// Example: fileId "save1" gives the key "data_save1"; PersistString and LoadString
			// both build keys here, so they always address the same entry.
			return "data_" + fileId;
		}



		public override void LoadObject (string id, LoadCallback cb) {
			LoadString(id, delegate(object objStr, string fileId) {
				object obj = null;
				string charsStr = (string)objStr;
				// LoadString passes null when it fails, and an empty result is treated the same
				// way, so the callback gets null and no decoding is attempted.
				if (charsStr == null || charsStr == String.Empty) {
					// nothing stored
					if (cb != null) {
						cb(null, id);
					}
					return;
				}
				try {
					// The decrypted text must be Base64 of BinaryFormatter output; any failure in
					// decoding or deserializing goes to the catch and yields a null object.
					byte[] chars = CryptoHelper.FromBase64String(charsStr);
					MemoryStream mStream = new MemoryStream(chars);
					BinaryFormatter bf = new BinaryFormatter();
					obj = bf.Deserialize(mStream);
					mStream.Close();
				}
				catch (System.Exception e) {
					Debug.LogError("PlayerPrefsPersistor LoadObject load game exception: " + e);
					if (cb != null) {
						cb(null, id);
					}
					return;
				}

				if (cb != null) {
					cb(obj, id);
				}
			});
		}

		protected override void PersistString (string str, string id, SaveCallback cb) {
			string fileName = BuildPath(id);

			bool success;
			try {
				// LoadString decrypts with the password from the same resource key, which lets it
				// read back what is written here.
				var encrypted = CryptoHelper.SimpleEncryption(str, TLoader.instance.LoadString(ResKey.SavePasswd));
				PlayerPrefs.SetString(fileName, encrypted);
				// Save writes the preferences to disk now instead of waiting for the application
				// to quit.
				PlayerPrefs.Save();
				success = true;
			}
			catch (System.Exception e) {
				Debug.LogError("PlayerPrefsPersistor PersistString save game exception: " + e.Message);
				success = false;
			}

			if (cb != null) {
				cb(success, id);
			}
		}

		protected override void LoadString(string id, LoadCallback cb) {
			string fileName = BuildPath(id);
			string str;
			try {
				// A missing key reads as String.Empty, which is passed to decryption as is.
				var encrypted = PlayerPrefs.GetString(fileName, String.Empty);
				str = CryptoHelper.SimpleDecryption(encrypted, TLoader.instance.LoadString(ResKey.SavePasswd));
			}
			catch (System.Exception e) {
				Debug.LogError("PlayerPrefsPersistor LoadString save game exception: " + e.Message);
				str = null;
			}
				
			if (cb != null) {
				cb(str, id);
			}
		}
	}
}
