/*
 * Shows the room's remaining play time as a countdown and forwards room changes to an optional
 * player counter and wait-for-players label. RoomManager events set the manager reference, and its
 * Playing state decides whether a polling coroutine runs. WindowManager events decide whether the
 * window first seen is still the one showing. The coroutine refreshes the text every _pollingTime
 * seconds through updateState, which also flashes the last seconds and reacts when time runs out.
 * Every start and stop path checks and updates timerRunning, so no second coroutine is started
 * while one is flagged as running.
 */
using GALTARIO.Common.UI;
using GALTARIO.Common.UI.Window;
using GALTARIO.Common.Model;
using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Common.Core;
using GALTARIO.Game.Scene;
using System.Collections;
using GALTARIO.Util;

[RequireComponent (typeof(Text))]
public class PhotonRoomListenerTimer : MonoBehaviour
{
    private static Logger logger = LogManager.GetCurrentClassLogger();

    public Text text;
    /// <summary>
    /// Seconds between countdown refreshes.
    /// </summary>
    public float _pollingTime = 0.5f;
    public bool windowVisible = false;
    /// <summary>
    /// Window the timer belongs to; when left unassigned, the first window reported active becomes
    /// it.
    /// </summary>
    public ID initialWindowId = ID.UNASSIGNED;
    public RoomManager manager;
    public bool registered = false;
    public bool timerRunning = false;
    [Header("Optional")]
    public PhotonRoomPlayerCounter playerCounter;
    public PhotonRoomWaitForPlayersLabel waitLabel;
    private string status;
    /// <summary>
    /// Set once the remaining time first falls below the room lock time, so the wait label is
    /// re-evaluated only at that moment.
    /// </summary>
    private bool bHit = false;
    /// <summary>
    /// Last second that produced a countdown flash, so each low second flashes once even though
    /// polling runs several times per second at the default interval.
    /// </summary>
    private int prevPlayTime = 0;
    void Start()
    {
        logger.Log("Start");
        
        if (text == null)
        {
            text = GetComponent<Text>();
        }

        text.text = "wait";

        if (!registered)
        {
            registered = true;
            TypeConnector<RoomManager>.Instance.SubscribeToTopic(OnRoomManager, OnRoomManagerChange);
            TypeConnector<WindowManager>.Instance.SubscribeToTopic(OnWindowManager, OnWindowChange);
        }
    }
    void OnDestroy()
    {
        logger.Log("OnDestroy registered={0} OnDestroy={1}", registered, timerRunning);
        if (registered)
        {
            registered = false;
            TypeConnector<RoomManager>.Instance.UnsubscribeFromTopic(OnRoomManager, OnRoomManagerChange);
            TypeConnector<WindowManager>.Instance.UnsubscribeFromTopic(OnWindowManager, OnWindowChange);
        }
    }

    void OnEnable()
    {
        logger.Log("OnEnable manager={0} timerRunning={1}", manager, timerRunning);
        // Re-enabling restarts the countdown when the room is playing; this path does not check
        // windowVisible.
        if (manager != null && manager._roomState == RoomState.Playing && !timerRunning)
        {
            timerRunning = true;
            logger.Log("StartCoroutine timerRunning=true");
            StartCoroutine(timer(_pollingTime));
        }
    }
    void OnDisable()
    {
        logger.Log("OnDisable manager={0} timerRunning={1}", manager, timerRunning);
        if (timerRunning)
        {
            timerRunning = false;
            logger.Log("StopAllCoroutines timerRunning=false");
            StopAllCoroutines();
        }
    }

    void OnWindowManager(WindowManager manager, bool active)
    {
        if (active)
        {
            if (initialWindowId.IsNullOrUnassinged())
            {
                initialWindowId = manager.CurrentWindow.WindowId;
            }
            // Visible only while the current window is the remembered one.
            windowVisible = initialWindowId == manager.CurrentWindow.WindowId;
        }
        else
        {
            windowVisible = false;
        }
        logger.Log("OnWindowManager active={0} initialWindowId={1} windowVisible={2}", active, initialWindowId == null ? string.Empty : initialWindowId.ToString(), windowVisible);
        StartTimerIfVisible();
    }

    private void StartTimerIfVisible()
    {
        if (windowVisible && manager != null && manager._roomState == RoomState.Playing && !timerRunning && enabled)
        {
            timerRunning = true;
            logger.Log("StartCoroutine timerRunning=true");
            StartCoroutine(timer(_pollingTime));
        }
    }

    void OnWindowChange(WindowManager manager, object data)
    {
        // Change payloads that are not windows are ignored.
        Window window = data as Window;
        if (window != null)
        {
            windowVisible = initialWindowId == window.WindowId;
            logger.Log("OnWindowChange window={0} WindowId={1} registered={2} timerRunning={3}, enabled={4}", window, window == null ? string.Empty : window.WindowId.ToString(), registered, timerRunning, enabled);
            StartTimerIfVisible();
        }
    }

    void OnRoomManager(RoomManager manager, bool active)
    {
        logger.Log("OnRoomManager manager={0} active={1} timerRunning={2}", manager, active, timerRunning);
        // Deactivation clears the reference, which stops the coroutine here and makes updateState
        // blank the text.
        this.manager = active ? manager : null;
        if (this.manager == null)
        {
            if (timerRunning)
            {
                timerRunning = false;
                logger.Log("StopAllCoroutines timerRunning=false");
                StopAllCoroutines();
            }
        }
        else
        {
            // A room that is already playing is handled as if it had just changed, so the timer
            // can start and the optional labels refresh.
            if (manager._roomState == RoomState.Playing)
            {
                OnRoomManagerChange(manager, null);
            }
        }
    }
    void OnRoomManagerChange(RoomManager manager, object data)
    {
        logger.Log("OnRoomManagerChange manager={0} timerRunning={1}, enabled={2}, windowVisible={3}", manager, timerRunning, enabled, windowVisible);
        if (manager._roomState == RoomState.Playing)
        {
            // timerRunning is set only when the coroutine starts, so OnEnable starts it later. Only
            // OnDisable or a state change clears the flag.
            if (!timerRunning && windowVisible)
            {
                timerRunning = enabled;
                logger.Log("StartCoroutine timerRunning={0}", timerRunning);
                if (enabled)
                {
                    StartCoroutine(timer(_pollingTime));
                }
            }
        }
        else
        {
            if (timerRunning)
            {
                timerRunning = false;
                logger.Log("StopAllCoroutines timerRunning=false");
                StopAllCoroutines();
            }
        }

        // The optional labels are refreshed on every room change, whatever the state.
        if (playerCounter != null)
        {
            playerCounter.OnRoomManagerChange(manager, data);
        }
        if (waitLabel != null)
        {
            waitLabel.OnRoomManagerChange(manager, data);
        }
    }

    IEnumerator timer(float pollingTime)
    {
        YieldInstruction waitTime = new WaitForSeconds(pollingTime);
        // The first refresh waits one frame; the WaitForSeconds is created once and reused for
        // every later wait.
        yield return null;
        while (true)
        {
            updateState();
            yield return waitTime;
        }
    }

    void updateState()
    {
        if (manager != null)
        {
            int time = manager.GetRemainingTime();
            int lockTime = manager.GetRoomLockTime();
            // Under a minute, 45 seconds reads 0:45; otherwise the text shows minutes and padded
            // seconds, so 125 gives 2:05.
            if(time < 60)
            {
                status = string.Format("0:{0:00}", time);
                // Seconds 5 down to 1 are each flashed once as numbers. Reaching 0 pushes the
                // time-is-up message instead and, if the local player is still playing or paused,
                // calls SpawnPlayerDisplayMech on its transform.
                if (time < 6 && prevPlayTime != time)
                {
                    prevPlayTime = time;
                    if (time == 0)
                    {
                        ScoreFlashProxy.PushLocal(Localization.Get("ingame.mex.timeisup"));
                        GALTARIO.Game.Actor.BaseActor player = RoomManager.getRoomManager().GetLocalPlayer();
                        if (player.IsPlaying || player.IsPaused)
                            CameraManager.SpawnPlayerDisplayMech(player.transform);
                    }
                    else
                    {
                        ScoreFlashProxy.PushLocal(string.Format("{0}", time));
                    }
                }
            }
            else
            {
                status = string.Format("{0}:{1:00}", time/60, time%60);
            }
            // The text is written only when it differs.
            if (text.text != status)
            {
                text.text = status;
            }
            if (time < lockTime && !bHit)
            {
                bHit = true;
                if (waitLabel != null)
                {
                    waitLabel.OnRoomManagerChange(manager, null);
                }
            }
        }
        else
        {
            // Without a room manager, the countdown text is cleared.
            if (text.text.Length > 0)
            {
                text.text = string.Empty;
            }
        }
    }
}
