/*
 * Adds an encrypted session on top of HttpImpl. The handshake first posts device details to
 * get_certificate and loads the returned certificate. It then sends a fresh AES key under RSA,
 * with a shifted random challenge, to set_aeskey. Finalize marks the session secured only if the
 * decrypted reply unshifts back to that challenge. After that, Get and Post send their fields
 * AES-encrypted as one message parameter and decrypt each reply into JSON. Calls made before the
 * session exists queue on the two multicast callbacks and rerun once the handshake completes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static GALTARIO.Game.Model.Storage;
using GALTARIO.Util;
using GALTARIO.Util.Encryption;

namespace GALTARIO.Common.Service.Http
{
	public class SecureHttpImpl : HttpImpl
	{
		/// <summary>
		/// Each request waiting for the handshake adds one handler to each delegate, and both are
		/// cleared when the handshake ends either way.
		/// </summary>
		private Action _onHandshakeCompleted;
		private ErrorCallback _onHandshakeFail;

		private int _randomRotation;
		private string _randomString;

		/// <summary>
		/// _initialized means a handshake was started or done, _isSecured means the last one
		/// succeeded, and _handshaking means handshake requests are in flight.
		/// </summary>
		private bool _initialized;
		private bool _isSecured;
		private bool _handshaking;

		public SecureHttpImpl() : base()
		{
		}

		public void Handshake(Action success, ErrorCallback fail)
		{
			if (_initialized && _isSecured)
			{
				success();
			}
			else
			{
				_onHandshakeCompleted += new Action(() => 
				                                    {
						// Clearing the fields inside the handler does not stop the invocation list
						// already running, so every queued handler still fires once.
						_onHandshakeCompleted = null;
						_onHandshakeFail = null;
						
						_isSecured = true;
						
						success();
					}
				);
				
				_onHandshakeFail += fail;
				
				// Only the call that sets _initialized starts the exchange; any others just queue.
				if (!_initialized)
				{
					_initialized = true;
					BeginHandshake();
				}
			}
		}

		public override void Get(string uri, Dictionary<string, string> data, SuccessCallback success, ErrorCallback fail)
		{
			if (!_initialized)
			{
				// The request is wrapped in a handler that reruns Get with the same arguments,
				// which then takes the secured branch.
				_onHandshakeCompleted += new Action(() => {
					_onHandshakeCompleted = null;
					_onHandshakeFail = null;
					
					_isSecured = true;
					_initialized = true;
					
					Get(uri, data, success, fail);
				});
				
				_onHandshakeFail += fail;
				
				// BeginHandshake returns early when one is already running, so this request just
				// waits for it.
				BeginHandshake();
			}
			else
			{
				if (_isSecured)
				{
					if (data != null)
					{
						String encryptedData = EncryptData(data);
						
						// The encrypted fields replace the query, so base.Get below receives null
						// data and appends nothing more.
						uri += "?message=" + encryptedData;
					}
					
					// The reply is cast to string, decrypted and parsed as JSON before the
					// caller's success runs; an empty body reaches it as null.
					SuccessCallback decryptSuccessCallback = new SuccessCallback((object rawData, Dictionary<string , string> headers) =>
					{
						success(DecryptData((string)rawData), headers);
					});
					
					base.Get(uri, null, decryptSuccessCallback, fail);
				}
				else
				{
					// No secure session yet. A previous handshake may have failed. Start a new handshake before sending.
					
					Debug.LogWarning("SecureHTTP has no secured session for GET request. A previous handshake failed, starting a new one.");
					
					// Resetting _initialized sends the retry through the first branch, which
					// queues this request and starts a fresh handshake.
					_initialized = false;
					Get(uri, data, success, fail);
				}
				
			}
		}
		
		public override void Post(string uri, Dictionary<string, string> data, SuccessCallback success, ErrorCallback fail)
		{
			if (!_initialized)
			{
				_onHandshakeCompleted += new Action(() => {
					_onHandshakeCompleted = null;
					_onHandshakeFail = null;
					
					_isSecured = true;
					_initialized = true;
					
					Post(uri, data, success, fail);
				});
				
				_onHandshakeFail += fail;
				
				BeginHandshake();
			}
			else
			{
				if (_isSecured)
				{
					Dictionary<string, string> encryptedPostData = new Dictionary<string, string>();
					if (data != null)
					{
						String encryptedData = EncryptData(data);
						encryptedPostData.Add("message", encryptedData);
					}
						
					SuccessCallback decryptSuccessCallback = new SuccessCallback((object rawData, Dictionary<string , string> headers) =>
					{
						success(DecryptData((string)rawData), headers);
					});	
						
					base.Post(uri, encryptedPostData, decryptSuccessCallback, fail);
				}
				else
				{
					// No secure session yet. A previous handshake may have failed. Start a new handshake before sending.

					Debug.LogWarning("SecureHTTP has no secured session for POST request. A previous handshake failed, starting a new one.");

					_initialized = false;
					Post(uri, data, success, fail);
				}
				
			}
		}
		
		private string EncryptData(Dictionary<string, string> data)
		{
			if (data == null)
			{
				return null;
			}
			
			// Fields are URL-encoded into one string before AES, so the server receives a single
			// ciphertext.
			String encodedString = HTTPHelper.UrlEncode(data);
			return CryptoHelper.EncryptAES(encodedString);
		}
		
		private object DecryptData(String crypt)
		{
			if (crypt == null || crypt.Length == 0)
			{
				return null;
			}
			
			String decryptedResponse = CryptoHelper.DecryptAES(crypt);
			return Json.Deserialize(decryptedResponse);
		}
		
		private void BeginHandshake()
		{
			// Requests made while a handshake is under way wait for it instead of starting another.
			if (_handshaking)
			{
				return;
			}
			_handshaking = true;

			// This first request goes through base.Post unencrypted, since no key exists yet.
			String getCertificateUri = GameConfig.ApiServerAddress + "get_certificate";
			
			Dictionary<string , string> postData = new Dictionary<string , string> ();
			postData.Add ("save_id", SystemInfo.deviceUniqueIdentifier);
			postData.Add ("package", GameConfig.BundleIdentifier);
			postData.Add ("version", GameConfig.GameVersion);
			
			base.Post(getCertificateUri, postData, GotCertificate, FailHandshake);
		}
		
		private void GotCertificate(object rawData, Dictionary<string , string> headers)
		{
			String responseText = (string) rawData;
			// The reply text is the certificate; if it fails to load, the handshake ends with
			// status -1.
			bool validCertificate = CryptoHelper.LoadCertificate(responseText);
			
			if (validCertificate)
			{
				MakeKey();
			}
			else
			{
				Debug.LogError("CryptoHelper.LoadCertificate didn't load correctly");
				
				FailHandshake(-1, null);
			}
		}
		
		private void MakeKey()
		{
			// The new key is set locally before it is sent, so Finalize can decrypt the server's
			// reply with it.
			byte[] aesKey = CryptoHelper.CreateAesKey();
			CryptoHelper.SetAesKey(aesKey);
			
			string encryptedAESKey = CryptoHelper.EncryptRSA(aesKey);
			
			// Random.Range with ints excludes the upper bound, so the rotation is 0 to 7 and the
			// challenge is 10 to 19 characters long.
			_randomRotation = UnityEngine.Random.Range(0, 8);
			_randomString = CryptoHelper.RandomString(UnityEngine.Random.Range(10, 20));
			
			string shiftedRspInfo = CryptoHelper.ShiftString(_randomString, _randomRotation);
			
			string setAesKeyUri = GameConfig.ApiServerAddress + "set_aeskey";
			
			Dictionary<string , string > postData = new Dictionary<string , string> ();
			postData.Add ("message", encryptedAESKey);
			postData.Add ("response_text", shiftedRspInfo);
			postData.Add ("save_id", SystemInfo.deviceUniqueIdentifier);
			postData.Add ("package", GameConfig.BundleIdentifier);
			postData.Add ("version", GameConfig.GameVersion);
			
			base.Post(setAesKeyUri, postData, Finalize, FailHandshake);
		}
		
		private void Finalize(object rawData, Dictionary<string , string> headers)
		{
			String encryptedRspInfo = (string)rawData;
			
			string decryptedRspInfo = CryptoHelper.DecryptAES(encryptedRspInfo);
			string receivedHash = CryptoHelper.UnShiftString(decryptedRspInfo, _randomRotation);
			
			// Cleared before the outcome so the handlers, and any retry they trigger, can start a
			// new handshake.
			_handshaking = false;
			if (receivedHash.Equals(_randomString))
			{
				_isSecured = true;
				
				if (_onHandshakeCompleted != null)
				{
					_onHandshakeCompleted();
				}
			}
			else
			{
				_isSecured = false;
				
				FailHandshake(-1, null);
			}
		}

		// Every request waiting on the handshake hears the failure once; the next request starts anew.
		private void FailHandshake(int status, Dictionary<string, string> headers)
		{
			// The delegate is taken and the fields cleared before calling it, so a request issued
			// from a fail handler queues on fresh delegates.
			ErrorCallback fail = _onHandshakeFail;
			_onHandshakeCompleted = null;
			_onHandshakeFail = null;
			_handshaking = false;
			
			if (fail != null)
			{
				fail(status, headers);
			}
		}
	}
}
