/*
 * Drives Facebook service calls from inspector checkboxes or an IMGUI panel, and logs each result
 * to the console and to an on-screen Text. Buttons and checkboxes only set request flags. Update
 * picks up each set flag, clears it through testAction and calls the matching test function.
 * Callbacks write lastOpStatus and set resfreshData, and the next Update copies login state and
 * user id from the service into the inspector fields. Start must find the service in
 * ServiceLocator, or the component disables itself.
 */
using System;
using UnityEngine;
using GALTARIO.Common.Service;
using GALTARIO.Game.Scene;
using GALTARIO.Common.Service.Facebook;
using GALTARIO.Util;
using GALTARIO.Game.Model;
using UnityEngine.UI;
using GALTARIO.Common.UI.Window;
using GALTARIO.Game.Service;


namespace Testing
{
	/// <summary>
	/// Writes each message to the named logger and, when a Text is given, prepends it so the newest
	/// line shows at the top.
	/// </summary>
	public class TextLogger {
		Text debText;
		GALTARIO.Util.Logger logger = LogManager.GetLoggerForName(typeof(FacebookTester).FullName);

		public TextLogger(Text deb) {
			this.debText = deb;
		}

		public void Log(String text) {
			logger.Log(text);
			if(debText!=null)
			debText.text = text+"\n"+debText.text;
		}

		/// <summary>
		/// The message is built with String.Format first, so placeholders in the template must
		/// match the arguments given.
		/// </summary>
		public void Log(String text, params object[] par){
			Log(String.Format(text,par));
		}

		public void LogWarning(String text) {
			Log("!!Warning: "+text);
		}
	}
	public class FacebookTester : MonoBehaviour {
		/// <summary>
		/// This field is static, so every tester shares the logger built by the most recent Start,
		/// and it stays null until some Start has run.
		/// </summary>
		static TextLogger logger;
		const int BUTTON_WIDTH = 200;
      
		[Header("Test Functions")]
		public bool testLogin = false;
		public bool testLogout = false;
		public bool testLike = false;
		public bool testPost = false;
		public bool testQueryLikes = false;
		/// <summary>
		/// This is not a test action: when set, the next Update reads IsLoggedIn and UserId from
		/// the service and then clears it.
		/// </summary>
		public bool resfreshData = false;

		[Header("GUI")]
		public bool showGUI = false;

		public String objectId;
		public String pageId;

		public Text DebugText;


		[Header("Live data")]
		public bool loggedIn = false;
		public String userId;
		public String lastOpStatus;
    
		IFacebook facebook;


		void Start () {
			logger = new TextLogger(DebugText);

			this.facebook = ServiceLocator.Facebook;
			if (this.facebook != null) {
				resfreshData = true; // request refresh of data
				objectId = Storage.GameConfig.GameFacebookPageId ;
				pageId = Storage.GameConfig.GameFacebookPageId;
			} else {
				logger.LogWarning("Facebook service is NULL");
				// Disabling the component stops Unity from calling Update and OnGUI, which would
				// otherwise use the null service.
				this.enabled = false;
			}
		}

		void OnGUI() {
			if (showGUI) {
				onGUI();
			}
		}

		// Update is called once per frame
		void Update () {

			if (testLogin) {
				testAction("testLogin", ref testLogin, new Action(testLoginFunc));
			}
			if (testLogout) {
				testAction("testLogout", ref testLogout, new Action(testLogoutFunc));
			}
			if (testLike) {
				testAction("testLike", ref testLike, new Action(testLikeFunc));
			}
			if (testPost) {
				testAction("testPost", ref testPost, new Action(testPostFunc));
			}
			if (testQueryLikes) {
				testAction("testQueryLikes", ref testQueryLikes, new Action(testQueryLikesFunc));
			}
			// This check comes after the action checks, so a refresh requested by testAction is
			// applied in the same frame; a callback that reports later sets the flag again.
			if (resfreshData) {
				resfreshData = false;
				loggedIn = facebook.IsLoggedIn;
				userId = facebook.UserId;
			}
		}

		private void testAction(String actionName, ref bool actionFlag, Action actionFunction) {
			lastOpStatus = String.Format("EXECUTE {0}",actionName);
			logger.Log(lastOpStatus);
			// The flag is cleared before the call, so each request runs only once, even if the
			// function throws.
			actionFlag = false; 
			resfreshData = true;

			actionFunction();  // Call test function 
		}

		public void testLoginFunc(){
			facebook.FbLogin(onLogin); 
		}

		private void onLogin(bool success) {
			logger.Log("onLogin success={0}", success);
			lastOpStatus = success ? "OK" : "Failed";
			resfreshData = true;
			// Calling Update directly applies the refresh at once instead of waiting for the next
			// frame, and any other flags still set run then too.
			this.Update();
		}


		public void testLogoutFunc(){
			facebook.FbLogout(onLogout); 
		}

		private void onLogout(bool success) {
			logger.Log("onLogout success={0}", success);
			lastOpStatus = success ? "OK" : "Failed";
			resfreshData = true;
			this.Update();
		}



		public void testLikeFunc() {
			FacebookHelper.Like(objectId, onLike);
		}

		private void onLike(TriStateResult result) {
			logger.Log("onLike result={0}", result);
			// There is no direct Update call here, so the refresh waits for the next frame.
			lastOpStatus = result.ToString();
			resfreshData = true;
		}


		public void testPostFunc() {
			FacebookHelper.PostToMyFeed("Hello World, All Heroes! I did something important thing right now and here.",
				"http://www.game.example/img/home/game.jpg",
				"Something important!",
				"Sorry, the picture is \"stolen\" from our website. " +
				"Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua. Ut enim ad minim veniam, quis nostrud exercitation ullamco laboris nisi ut aliquip ex ea commodo consequat.",
				onPost);
		}

		private void onPost(TriStateResult result) {
			logger.Log("onPost result={0}", result);
			lastOpStatus = result.ToString();
			resfreshData = true;
		}


		public void testQueryLikesFunc() {
			facebook.QueryLikes(pageId, onQueryLikesFunc);
		}

		private void onQueryLikesFunc(bool success) {
			logger.Log("onQueryLikesFunc result={0}", success);
			lastOpStatus = success.ToString();
			resfreshData = true;
		}

		public void TestShareAchievement() {

			// The callback captures this array, so only buttons that exist now are re-enabled, and
			// if the callback never runs they stay disabled.
			var allButtons = GameObject.FindObjectsOfType<Button>();
			foreach (var b in allButtons) {
				b.interactable = false;
			}
			ShareModalWindow.AskToShareAchievement(GCAID.TUTORIAL_DONE.id, (result) => {
				logger.Log("Share achievement result: "+result);
				foreach (var b in allButtons) {
					b.interactable = true;
				}
			});

		}


		/// <summary>
		/// Runs only while showGUI is set. Buttons just set request flags, and the text fields edit
		/// objectId and pageId in place.
		/// </summary>
		void onGUI() {
			GUILayout.Space(60);

			GUILayout.BeginHorizontal();// Horizontal
			GUILayout.BeginVertical(GUILayout.Width(20));// SPACE
			GUILayout.Label(" ");
			GUILayout.EndVertical();

			GUILayout.BeginVertical();// Vertical

			if (GUILayout.Button(" - - - Login - - - ", GUILayout.Width(BUTTON_WIDTH)))
				testLogin = true;

			GUILayout.Space(10);

			GUILayout.BeginHorizontal();
			if (GUILayout.Button(" - - - Like Test - - - ", GUILayout.Width(BUTTON_WIDTH)))
				testLike = true;
			GUILayout.Label("objectId", GUILayout.Width(60));
			objectId = GUILayout.TextField(objectId, GUILayout.Width(200));
			GUILayout.EndHorizontal();

			GUILayout.Space(10);

			if (GUILayout.Button(" - - - Post Test - - - ", GUILayout.Width(BUTTON_WIDTH)))
				testPost = true;

			GUILayout.Space(10);

			GUILayout.BeginHorizontal();
			if (GUILayout.Button(" - - - Query Likes - - - ", GUILayout.Width(BUTTON_WIDTH)))
				testQueryLikes = true;
			GUILayout.Label("pageId", GUILayout.Width(60));
			pageId = GUILayout.TextField(pageId, GUILayout.Width(200));
			GUILayout.EndHorizontal();

			GUILayout.Space(10);

			if (GUILayout.Button(" - - - Logout - - - ", GUILayout.Width(BUTTON_WIDTH)))
				testLogout = true;

			GUILayout.Space(10);
			GUILayout.Label(String.Format("userId {0}",userId));
			GUILayout.Label(lastOpStatus);


			GUILayout.EndVertical();

			GUILayout.EndHorizontal();
		}

	}

}
