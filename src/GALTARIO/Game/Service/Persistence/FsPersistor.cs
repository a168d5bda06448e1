/*
 * Keeps objects as text files. PersistObject serializes with BinaryFormatter, Base64-encodes the
 * bytes and hands the text to PersistString, which writes it at the path from BuildPath.
 * LoadObject asks LoadString for the text and reverses those steps. Failures are logged and
 * reported through the callback as false on saving or null on loading.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;
using GALTARIO.Common.Service;
using GALTARIO.Util.Encryption;

namespace GALTARIO.Game.Service.Persistence {
	/// <summary>
	/// Saves an object as the Base64 text of its BinaryFormatter bytes, one file per id under
	/// Application.persistentDataPath. A subclass keeps the text elsewhere by overriding BuildPath,
	/// PersistString and LoadString.
	/// </summary>
	public class FsPersistor : IPersistor {
		protected virtual string BuildPath (string fileId) {
			return Path.Combine(Application.persistentDataPath, fileId);
		}

		public virtual void PersistObject (object obj, string id, SaveCallback cb) {
			string str;
			try {
				MemoryStream mStream = new MemoryStream();
				BinaryFormatter bf = new BinaryFormatter();
				bf.Serialize(mStream, obj);
				// Base64 turns the binary bytes into text, which the string-based PersistString
				// and LoadString pair needs.
				str = CryptoHelper.ToBase64String(mStream.ToArray());
			}
			catch (Exception e) {
				Debug.LogError("FsPersistor PersistObject exception: " + e);
				if (cb != null) {
					cb(false, id);
				}
				// Returning here skips PersistString, so the callback is called once, with false.
				return;
			}
			PersistString(str, id, cb);
		}

		/// <summary>
		/// Nothing stored, or what cannot be read, gives null.
		/// </summary>
		public virtual void LoadObject (string id, LoadCallback cb) {
			LoadString(id, delegate(object objStr, string fileId) {
				object obj = null;
				// This cast sits outside the try, so an override of LoadString must hand over a
				// string or null.
				string str = (string)objStr;
				if (!String.IsNullOrEmpty(str)) {
					try {
						BinaryFormatter bf = new BinaryFormatter();
						obj = bf.Deserialize(new MemoryStream(CryptoHelper.FromBase64String(str)));
					}
					catch (Exception e) {
						Debug.LogError("FsPersistor LoadObject exception: " + e);
					}
				}
				if (cb != null) {
					// The id passed in is reported back, not the fileId given by LoadString.
					cb(obj, id);
				}
			});
		}

		protected virtual void PersistString (string str, string id, SaveCallback cb) {
			bool success;
			try {
				string path = BuildPath(id);
				// Creates any missing parent folders first, so an id holding a subfolder path can
				// still be written.
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllText(path, str);
				success = true;
			}
			catch (Exception e) {
				Debug.LogError("FsPersistor PersistString exception: " + e.Message);
				success = false;
			}
			if (cb != null) {
				cb(success, id);
			}
		}

		protected virtual void LoadString (string id, LoadCallback cb) {
			string path = BuildPath(id);
			string str;
			try {
				// A missing file gives null, which LoadObject treats as nothing stored.
				str = File.Exists(path) ? File.ReadAllText(path) : null;
			}
			catch (Exception e) {
				Debug.LogError("FsPersistor LoadString exception: " + e.Message);
				str = null;
			}
			if (cb != null) {
				cb(str, id);
			}
		}
	}
}
