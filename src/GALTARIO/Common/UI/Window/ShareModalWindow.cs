/*
 * Offers to share achievements on Facebook and reports the outcome. Static helpers walk the
 * unclaimed achievements one at a time, showing a share dialog for each. The instance posts
 * through FacebookHelper and then shows a follow-up modal with the result. The base class's OK
 * button is reused as the Facebook button. The caller's callback, carried in PostData, runs only
 * from that result modal's callback.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using GALTARIO.Common.Model;
using GALTARIO.Common.Service;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Model;
using GALTARIO.Game.Scene;

namespace GALTARIO.Common.UI.Window {
   public class ShareModalWindow : ModalWindow {

      /// <summary>
      /// Holds what a post needs plus the caller's callback. Each string is passed through
      /// Localization.Get when posting.
      /// </summary>
      [System.Serializable]
      public class PostData {
         public string PostTitle;
         public string PostDescription;
         public string PostPictureUrl;
         public string PostMessage;
         public System.Action<TriStateResult> PostCallback;

         public PostData (string title, string description, string pictureUrl, string message, System.Action<TriStateResult> callback) {
            PostTitle = title;
            PostDescription = description;
            PostPictureUrl = pictureUrl;
            PostMessage = message;
            PostCallback = callback;
         }
      }

      private Button _facebookBtn;
      private PostData _data;

      public static void ClaimAllAchievements(System.Action done = null)
      {
         ClaimAchievements(Storage.GameFlags.UnclaimedAchievements, done);
      }

      /// <summary>
      /// Recursive: it handles ids[0], and once that share flow reports any result, it unsets the
      /// id, saves, and re-reads the unclaimed list. An empty list ends the chain by calling done.
      /// Example: with two unclaimed ids, two dialogs appear in turn, and then done runs.
      /// </summary>
      private static void ClaimAchievements(List<string> ids, System.Action done)
      {
         if (ids.Count == 0)
         {
            if (done != null)
               done();
            return;
         }
         
         AskToShareAchievement(ids[0], (TriStateResult result) => {
            if (ids.Count > 0)
               Storage.GameFlags.UnsetUnclaimedAchievements(ids[0]);
            
            Storage.SaveGame();
            
            ClaimAchievements(Storage.GameFlags.UnclaimedAchievements, done);
         });
      }

      /// <summary>
      /// If no Facebook service exists, no dialog is shown and afterPost gets CANCEL at once, so a
      /// ClaimAchievements chain still advances.
      /// </summary>
      public static void AskToShareAchievement (string achievementId, System.Action<TriStateResult> afterPost = null)
      {
         // The title and picture URL stay as keys. The description is built as already-localized
         // text from the achievement's description followed by a generic message.
         var data = new PostData(
            "achievements." + achievementId + ".name", 
            $"{Localization.Get ("achievements." + achievementId + ".description")} {Localization.Get ("achievements.generic.message")}",
            $"achievements.share.facebook.pictureurl",
            string.Empty,
            afterPost
         );

         // Example: for id "x", the title is the localized complete title, then " - ", then the
         // localized achievements.x.name.
         string title = Localization.Get("achievements.mex.complete.title") + " - " + Localization.Get("achievements." + achievementId + ".name");
         string content = Localization.Get("achievements." + achievementId + ".description") + "\n\n" + Localization.Get("achievements.mex.complete.sharefacebook");

         if (ServiceLocator.Facebook == null)
         {
            if (afterPost != null)
               afterPost(TriStateResult.CANCEL);
         }
         else
         {
            // The trailing action is the dialog's cancel handler and reports CANCEL. The share
            // path reports through PostData's callback instead.
            Common.Unity.UnitySingleton<WindowManager>.Instance.ShowShareModal(title, content, data, 
               ()=>{
                  if (afterPost != null)
                     afterPost(TriStateResult.CANCEL);
               }
            );
         }
      }

      protected override void Awake () {
         base.Awake ();
         // This must follow base.Awake. It aliases the OK button rather than looking up a separate
         // one.
         _facebookBtn = _okButton;
      }

      /// <summary>
      /// Unlike the base Init, the share and cancel buttons are always shown even when no handler is given.
      /// </summary>
      public void Init (string title, string content, PostData data, System.Action cancelClickHandler = null)
      {
         // The base Init is not called, so each button's listeners are removed here before new
         // ones are added, keeping repeated calls from stacking handlers.
         _data = data;
         _onCancelPress = cancelClickHandler;

         Mode = ModalWindowMode.SHARE;

         _cancelButton.gameObject.SetActive (true);
         _cancelButton.onClick.RemoveAllListeners ();
         _cancelButton.onClick.AddListener (AutoClose);
         _cancelButton.onClick.AddListener (CancelButtonPressed);

         _title.text = Localization.Get (title);
         _content.text = Localization.Get (content);

         _facebookBtn.gameObject.SetActive (true);
         _facebookBtn.onClick.RemoveAllListeners();
         _facebookBtn.onClick.AddListener(AutoClose);
         _facebookBtn.onClick.AddListener(ShareOnFacebook);
      }

      /// <summary>
      /// Without a service it skips posting and goes straight to the ERROR result modal.
      /// </summary>
      private void ShareOnFacebook ()
      {
         if (ServiceLocator.Facebook == null)
         {
            Debug.LogWarning("ShareModalWindow ShareOnFacebook: service is null");
            PostCallback(TriStateResult.ERROR);
            return;
         }
         
         FacebookHelper.PostToMyFeed(
            Localization.Get(_data.PostMessage),
            Localization.Get (_data.PostPictureUrl),
            Localization.Get (_data.PostTitle),
            Localization.Get (_data.PostDescription),
            PostCallback
         );
      }

      /// <summary>
      /// Maps the post result to title and content keys for a follow-up modal; unknown values fall
      /// back to the error texts. The caller's callback is wrapped with the result and runs from
      /// that modal's callback, not immediately.
      /// </summary>
      private void PostCallback(TriStateResult result)
      {
         string title, content;
         System.Action callback = () => {
            if (_data.PostCallback != null)
               _data.PostCallback(result);
         };

         switch (result) {
         case TriStateResult.OK:
            title = "general.success";
            content = "achievements.share.success";
            break;
         case TriStateResult.CANCEL:
            title = "general.canceled";
            content = "achievements.share.cancel";
            break;
         case TriStateResult.ERROR:
            title = "general.error";
            content = "achievements.share.error";
               break;
         default:
            title = "general.error";
            content = "achievements.share.error";
            break;
         }

         Common.Unity.UnitySingleton<WindowManager>.Instance.ShowModal(title, content, callback);
      }
   }
}
