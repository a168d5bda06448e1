/*
 * Drives a start and cancel button pair from the Photon service's network game state, and once the
 * client is in a room it asks the service to load the scene of the configured level. Start
 * subscribes OnPhotonService to the IPhotonService topic. It starts the service if it is not
 * running, or takes the client out of any current room if it is. When the topic reports an enabled
 * service, OnPhotonService moves the game-state listener onto it. OnStateChanged then sets which
 * button can be pressed, and on IN_ROOM it hides both buttons and calls loadLevel. OnDestroy
 * removes both the listener and the topic subscription.
 */
using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Common.Core;
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;
using GALTARIO.Game.Service.PhotonPUN;
using GALTARIO.Util;
using Logger = GALTARIO.Util.Logger;

[RequireComponent(typeof(Button))]
public class PhotonStatusListenerButton : MonoBehaviour
{
    public Button buttonStart;
    public Button buttonCancel;
    public ID levelToLoad;
    /// <summary>
    /// Service whose game-state listener is currently registered; only OnPhotonService sets it, and
    /// OnDestroy uses it to remove that listener.
    /// </summary>
    private IPhotonService service;

    private static Logger logger = LogManager.GetCurrentClassLogger();
    void Start()
    {
        logger.Log("*");
        logger.Log("Start level={0} Photon={1} levelToLoad={2}", Application.loadedLevelName, GALTARIO.Common.Service.ServiceLocator.Photon, levelToLoad);
        if (GALTARIO.Common.Service.ServiceLocator.Photon != null)
        {
            if (GALTARIO.Common.Service.ServiceLocator.Photon.IsRunning != true)
            {
                // The subscription is made before the service is started, so a notification
                // published while it starts reaches OnPhotonService.
                TypeConnector<IPhotonService>.Instance.SubscribeToTopic(OnPhotonService, null);
                GALTARIO.Common.Service.ServiceLocator.Photon.Start();
            }
            else
            {
                if (GALTARIO.Common.Service.ServiceLocator.Photon.GetNetworkGameState() == NetworkGameState.IN_ROOM)
                {
                    // A client still in a room is taken out of it, so the buttons start again from
                    // outside a room instead of OnStateChanged loading the level at once.
                    GALTARIO.Common.Service.ServiceLocator.Photon.LeaveGame();
                }
                TypeConnector<IPhotonService>.Instance.SubscribeToTopic(OnPhotonService, null);
            }

            LevelModel levelModel = Storage.GetLevel(levelToLoad);
            if (levelModel != null)
            {
                // The start button's child Text shows the level's display name; if there is no
                // Text child, the label is left as it is.
                Text compText = buttonStart.GetComponentInChildren<Text>();
                if (compText != null)
                {
                    compText.text = levelModel.LevelName;
                }
            }
            else
            {
                logger.LogWarning("Level not found for ID={0}", levelToLoad);
            }
        }
        else
        {
            // Without a service, the whole object is hidden, so neither button can be pressed.
            gameObject.SetActive(false);
            logger.LogError("Photon service is not running - unable to start game");
        }
    }

    void OnDestroy()
    {
        if (service != null)
        {
            service.RemoveGameStateListener(OnStateChanged);
        }
        TypeConnector<IPhotonService>.Instance.UnsubscribeFromTopic(OnPhotonService, null);
    }

    private void OnPhotonService(IPhotonService service, bool enabled)
    {
        logger.Log("OnPhotonService this.service={0} service={1} enabled={2}", this.service, service, enabled);

        // Only an enabled notification is acted on; a disabled one leaves the current listener
        // where it is.
        if (enabled == true)
        {
            if (this.service != null)
            {
                // The listener is taken off any previous service first, so state changes never
                // arrive from two services.
                this.service.RemoveGameStateListener(OnStateChanged);
            }
            this.service = service;
            service.AddGameStateListener(OnStateChanged);
        }
    }

    void OnStateChanged(NetworkGameState networkGameState)
    {
        logger.Log("OnStateChanged networkGameState={0}", networkGameState);
        // Example: IDLE enables only Start, JOINING_GAME enables only Cancel, and every other
        // state, IN_ROOM included, disables both.
        switch (networkGameState)
        {
            case NetworkGameState.IDLE:
                buttonStart.interactable = true;
                buttonCancel.interactable = false;
                break;
            case NetworkGameState.JOINING_GAME:
                buttonStart.interactable = false;
                buttonCancel.interactable = true;
                break;
            default:
                buttonStart.interactable = false;
                buttonCancel.interactable = false;
                break;
        }

        if (networkGameState == NetworkGameState.IN_ROOM)
        {
            // Both buttons are hidden before the load request, so no further clicks happen while
            // the scene changes.
            buttonStart.gameObject.SetActive(false);
            buttonCancel.gameObject.SetActive(false);
            loadLevel(levelToLoad);
        }
    }

    private void loadLevel(ID levelId)
    {
        // An ID with no stored level is ignored here without a log, unlike in Start, which warns.
        LevelModel levelModel = Storage.GetLevel(levelId);
        if (levelModel != null)
        {
            loadLevel(levelModel.UnitySceneName);
        }
    }

    private void loadLevel(string levelName)
    {
        logger.Log("*");
        logger.Log("Photon.LoadLevel={0}", levelName);
        // The scene change goes through the Photon service rather than being made locally here.
        GALTARIO.Common.Service.ServiceLocator.Photon.LoadLevel(levelName);
    }
}
