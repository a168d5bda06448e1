/*
 * Starts a multiplayer match from a button. A click shows a cancellable connecting modal,
 * registers for Photon game states and joins a game. Joining updates the modal text, entering a
 * room loads a random level a frame later, and an error shows a failure modal and disbands. The
 * registered flag lets Disband and OnDestroy remove the state listener only once; _isDestroyed is
 * static and so shared by every instance.
 */
using System;
using System.Collections;
using UnityEngine;
using GALTARIO.Common.Model;
using GALTARIO.Common.Service;
using GALTARIO.Common.UI.Window;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Model;
using GALTARIO.Game.Service.PhotonPUN;
using UnityEngine.UI;

public class StartBattleButton : MonoBehaviour
{
	private Button _startBattle;
	private ModalWindow _modal;
	private bool registered;

	private readonly string ConnectTitle = "menu.multiplayer.modal.connectingtitle";
	private readonly string Connecting = "menu.multiplayer.modal.connecting";
	private readonly string ErrorTitle = "menu.multiplayer.modal.errortitle";
	private readonly string NotAvailable = "menu.multiplayer.modal.notavailable";
	private readonly string Joining = "menu.multiplayer.modal.joining";
	private readonly string Starting = "menu.multiplayer.modal.starting";
	private readonly string Failed = "menu.multiplayer.modal.connectionfail";

	private static bool _isDestroyed = false;

	void Start()
	{
		_isDestroyed = false;
		this._startBattle = this.GetComponent<Button>();
		this._startBattle.onClick.RemoveAllListeners();
		this._startBattle.onClick.AddListener(this.StartBattle);
	}

	private void StartBattle()
	{
		if(ServiceLocator.Photon != null) {
			// Disband is the cancel callback, so cancelling removes the listener and leaves the
			// game.
			this._modal = UnitySingleton<WindowManager>.Instance.ShowModal(ModalWindowMode.CANCEL, this.ConnectTitle, this.Connecting, this.Disband);
			this.registered = true;
			ServiceLocator.Photon.AddGameStateListener(this.OnStateChange);
			ServiceLocator.Photon.JoinGame();
		} else {
			UnitySingleton<WindowManager>.Instance.ShowModal(this.ErrorTitle, this.NotAvailable);
		}
	}

	private void Disband() 
	{
		if(this.registered) {
			ServiceLocator.Photon.RemoveGameStateListener(this.OnStateChange);
			this.registered = false;
		}
		ServiceLocator.Photon.LeaveGame();
		this._modal = null;
	}

	private void OnStateChange(NetworkGameState state)
	{
		switch (state) {
		case NetworkGameState.JOINING_GAME:
			this._modal.ChangeContent(this.Joining);
			break;
		case NetworkGameState.IN_ROOM:
			// The coroutine yields before loading, so the modal text below changes first; if the
			// modal's object is already gone, the exception is only logged and the load goes on.
			this.StartNetworkLevel();
			try {
				this._modal.ChangeContent(this.Starting);
				this._modal.DisableInteractable();
			} catch(MissingReferenceException e) {
				Debug.LogException(e, this);
			}
			break;
		case NetworkGameState.ERROR:
			// The error modal is shown before Disband clears _modal and calls LeaveGame.
			UnitySingleton<WindowManager>.Instance.ShowModal(this.ErrorTitle, this.Failed);
			this.Disband();
			break;
		}
	}

	private void StartNetworkLevel()
	{
		this.StartCoroutine(this._startNetworkLevel());
	}

	private IEnumerator _startNetworkLevel()
	{
		if(!_isDestroyed) {
			yield return null;
			ID levelId = GetLevelId();
			LevelModel level = Storage.GetLevel(levelId);

			// Multiplayer levels load through the Photon service, others through
			// Application.LoadLevel.
			if (level.Type == LevelType.MULTIPLAYER) {
				ServiceLocator.Photon.LoadLevel(level.UnitySceneName);
			} else {
				Application.LoadLevel(level.UnitySceneName);
			}
		}
	}

	void OnDestroy()
	{
		_isDestroyed = true;
		if(this.registered) {
			ServiceLocator.Photon.RemoveGameStateListener(this.OnStateChange);
			this.registered = false;
		}
	}

	ID GetLevelId()
	{
		ID levelId = null;
		int availableLevelIds = ID_Helper.availableLevels.Length;
		// The int overload excludes the upper bound: with three entries the index is 0, 1 or 2.
		int levelIndex = UnityEngine.Random.Range(0, availableLevelIds);
		levelId = ID.StrToID(ID_Helper.availableLevels[levelIndex]);

		// An unresolved entry, or one with no level in the catalogue, falls back to the fixed default level.
		if(levelId.IsNullOrUnassinged() || Storage.GetLevel(levelId) == null) {
			levelId = ID.StrToID("Area01ThePassage");
		}

		return levelId;
	}
};
