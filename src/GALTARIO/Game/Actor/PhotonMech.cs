/*
 * Runs one networked mech, either the local player's, a remote player's copy or a patrol bot, and
 * keeps every copy in step over Photon and a per-object P2P messenger. Setup runs once from
 * whichever of OnPhotonInstantiate or Start comes first. Start then reads a MechConfig, either
 * from the offline player selection or from the instantiation data built by GetInstantiationData,
 * and activates the object as local or remote. The owner streams position, rotation, move
 * direction and turret pitch, which remote copies interpolate each frame. Health, death, respawn,
 * ammo and text messages are applied on the owning client and then broadcast as P2P messages.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using System.IO;
using Testing.FPS;
using UnityEngine;
using GALTARIO.Common.Controller;
using GALTARIO.Common.Core;
using GALTARIO.Common.Model;
using GALTARIO.Common.UI;
using GALTARIO.Common.UI.Radar;
using GALTARIO.Common.UI.Window;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Animation;
using GALTARIO.Game.Model;
using GALTARIO.Game.Navigation;
using GALTARIO.Game.Scene;
using GALTARIO.Game.Service;
using GALTARIO.Game.Skill;
using GALTARIO.Game.SpawnPoint;
using GALTARIO.Game.UI.InGame;
using GALTARIO.Game.Weapon;
using GALTARIO.Game.Weapon.Shooting;
using GALTARIO.Util;

namespace GALTARIO.Game.Actor
{
	/// <summary>
	/// Local copies drive movement through the navigator and character controller, while remote
	/// copies are moved by updatePosition from streamed data. Health and death changes always pass
	/// through the owning copy before they are broadcast to the others.
	/// </summary>
	public class PhotonMech : WeaponActor
	{
		/// <summary>
		/// Once an actor drops below this height, Update logs a single warning.
		/// </summary>
		public const float FALL_OUT_LIMIT1 = -2000f;

		/// <summary>
		/// Below this height, Update destroys the actor by shooting it with ten times its current
		/// health.
		/// </summary>
		public const float FALL_OUT_LIMIT2 = -2500f;

		private static GALTARIO.Util.Logger logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Makes sure the first-limit warning is logged only once per fall.
		/// </summary>
		private bool fallingTooFar;

		/// <summary>
		/// Update's fall check runs only while this is set, and the check clears it after the fatal
		/// shot so it fires once.
		/// </summary>
		private Transform _transform;

		[Header("Navigation")]
		public AbstractNavigator navigator;

		public EnemyAnimatorController animatorController;

		[Header("Local Weapons")]
		public Transform _rotatingTurretLocal;

		public GameObject localWeaponMount;

		[Header("Remote Weapons")]
		public Transform _rotatingTurretRemote;

		public GameObject[] remoteWeaponMount;

		[Header("Networking")]
		public SpawnableObject spawnable;

		public GameObject remoteRepresentation;

		[Header("Live data")]
		public Canvas3DPlayerInfo playerInfo;

		public PhotonView photonView;

		private PhotonPlayer photonPlayer;

		private Rigidbody _rigidbody;

		public bool isLeavingRoom;

		private IP2PMessenger messenger;

		private string _name;

		/// <summary>
		/// Set only on the local player's copy in Start, so OnDisable unsubscribes only what was
		/// actually subscribed.
		/// </summary>
		private bool isWindowManagerRegistered;

		/// <summary>
		/// Set in internalSetup for local non-bot players, so only those copies fetch the
		/// AchievementManager singleton.
		/// </summary>
		private bool needsAchievementManager;

		private AchievementManager achievementManager;

		/// <summary>
		/// lastSynchronizationTime, syncDelay and syncTime together time the interpolation between
		/// two received stream updates.
		/// </summary>
		private float lastSynchronizationTime;

		private float syncDelay;

		private float syncTime;

		private float syncAmount;

		private Vector3 rigidbodyStartPosition = Vector3.zero;

		private Vector3 rigidbodyEndPosition = Vector3.zero;

		private Quaternion rigidbodyStartRotation = Quaternion.identity;

		private Quaternion rigidbodyEndRotation = Quaternion.identity;

		private float sqrMagnitudePosition;

		/// <summary>
		/// The owner's move direction as received from the stream; remote copies feed it to their
		/// navigator each frame.
		/// </summary>
		private int masterMoveDirection;

		/// <summary>
		/// Turret pitch. The local copy records it each LateUpdate. On remote copies, -1 means the
		/// last received value has already been applied.
		/// </summary>
		private float lateEulerAnglesX;

		private Vector3 tempAngles;

		/// <summary>
		/// A one-entry cache for getActorFromView. lastViewId is 0 only when lastActor is null.
		/// </summary>
		private int lastViewId;

		private BaseActor lastActor;

		/// <summary>
		/// The singleton is fetched on first call and only for copies flagged in internalSetup. For
		/// every other copy the field stays null, and _recvOnDeadRPC uses that null to skip kill
		/// achievements.
		/// </summary>
		public override AchievementManager getAchievementManager()
		{
			if (needsAchievementManager)
			{
				needsAchievementManager = false;
				achievementManager = UnitySingleton<AchievementManager>.Instance;
			}
			return achievementManager;
		}

		/// <summary>
		/// Photon calls this when the object is network-instantiated. It runs setup early and hides
		/// both the local weapon mount and the remote body until Start decides which of them this
		/// copy uses.
		/// </summary>
		private void OnPhotonInstantiate(PhotonMessageInfo info)
		{
			internalSetup();

			if (localWeaponMount != null)
			{
				localWeaponMount.SetActive(false);
			}
			if (remoteRepresentation != null)
			{
				remoteRepresentation.SetActive(false);
			}
			if (spawnable != null && !spawnable.enabled)
			{
				spawnable.enabled = true;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			_rigidbody = GetComponent<Rigidbody>();
		}

		/// <summary>
		/// The photonView null check makes this run once even though both OnPhotonInstantiate and
		/// Start call it. It resolves the owning player: the local player when offline, none for a
		/// scene view, and the view's owner otherwise. It also renames the object and wires up the
		/// messenger.
		/// </summary>
		protected override void internalSetup()
		{
			if (photonView == null)
			{
				this.photonView = PhotonView.Get(this);
				// Offline, every mech belongs to the local player. A scene-owned view has no
				// player, so PlayerName and isLocal are left unchanged below.
				this.photonPlayer = (!PhotonNetwork.offlineMode) ? ((!this.photonView.isSceneView) ? this.photonView.owner : null) : PhotonNetwork.player;
				// Example: "Mechs.Titan(Clone)" becomes "Titan" and then "Titan:L1001" for a local
				// non-bot copy with view 1001, or "Titan:RB2002" for a remote bot copy with view
				// 2002.
				string baseName = this.gameObject.name.Replace("(Clone)", string.Empty);
				int dotIndex = baseName.LastIndexOf('.');
				if (dotIndex > 0)
				{
					baseName = baseName.Substring(dotIndex + 1);
				}
				this.gameObject.name = $"{baseName}:{((!this.photonView.isMine) ? "R" : "L")}{((!this.isNetbot) ? string.Empty : "B")}{this.photonView.viewID}";
				this._name = this.gameObject.name;
				logger.Log("=== setup {0} viewID={1} photonPlayer={2} offline={3} connection={4}", this, this.photonView.viewID, this.photonPlayer, PhotonNetwork.offlineMode, PhotonNetwork.connectionState);
				// Each payload type gets its own dispatchMessage overload, and the string callback
				// is wrapped in a lambda.
				this.messenger = P2PMessenger.Create(this.gameObject, $"M:{this._name}", new Action<short>(this.dispatchMessage), new Action<short, int>(this.dispatchMessage), new Action<short, long>(this.dispatchMessage), null, delegate(short messageId, string message)
				{
					this.dispatchMessage(messageId, message);
				}, new Action<short, byte[]>(this.dispatchMessage));
				// The actor id equals the Photon view id, which is what getActorFromView relies on
				// when it resolves ids carried in messages.
				this.setActorId(this.photonView.viewID);
				if (this.isNetbot)
				{
					// A bot is local on the client that owns its view, so that client alone runs
					// its navigator and health authority.
					this.PlayerName = (ObscuredString)($"Patrol" + this.actorId);
					this.isLocal = this.photonView.isMine;
				}
				else if (this.photonPlayer != null)
				{
					this.PlayerName = (ObscuredString)this.photonPlayer.name;
					this.isLocal = this.photonPlayer.isLocal;
					if (this.isLocal)
					{
						this.needsAchievementManager = true;
					}
				}
				// Offline, the spawnable component is removed, so _recvOnResurrectRPC resurrects
				// without calling Respawn.
				if (PhotonNetwork.offlineMode && this.spawnable != null)
				{
					UnityEngine.Object.DestroyImmediate(this.spawnable);
					this.spawnable = null;
				}
				base.internalSetup();
			}
		}

		/// <summary>
		/// Setup has to be in place before preActivate, because preActivate reads photonView. Only
		/// the local non-bot copy subscribes to window changes, which drive startPlaying and
		/// stopPlaying.
		/// </summary>
		protected override void Start()
		{
			base.Start();
			this.internalSetup();
			MechConfig mechConfig = this.preActivate();
			if (this.isNetbot)
			{
				this.activateRemotePlayer(mechConfig);
			}
			else if (this.photonView.isMine)
			{
				this.activateLocalPlayer(mechConfig);
				this.isWindowManagerRegistered = true;
				TypeConnector<WindowManager>.Instance.SubscribeToTopic(null, new OnChanged<WindowManager>(this.OnWindowChange));
			}
			else
			{
				this.activateRemotePlayer(mechConfig);
			}
			if (RoomManager.isPlaying())
			{
				if (this.isNetbot)
				{
					ScoreFlashProxy.PushLocal(Localization.Format("ingame.mex.isactivated", this.PlayerName));
				}
				else if (!this.isLocal && !string.IsNullOrEmpty(PhotonNetwork.playerName) && this.PlayerName != (ObscuredString)PhotonNetwork.playerName)
				{
					ScoreFlashProxy.PushLocal(Localization.Format("ingame.mex.joined", this.PlayerName));
				}
			}
			MechModel mech = Storage.GetMech(mechConfig.Mech);
			// The multiplier is applied to every RaycastShooter under each weapon manager,
			// inactive ones included, and only when the mech model gives a positive value.
			if (this.HasWeapons && mech != null && mech.MechDamageMultiplier > 0f)
			{
				logger.Log("Start {0} MechDamageMultiplier={1}", this, mech.MechDamageMultiplier);
				for (int i = 0; i < this.weaponManagers.Length; i++)
				{
					RaycastShooter[] componentsInChildren = this.weaponManagers[i].GetComponentsInChildren<RaycastShooter>(true);
					for (int j = 0; j < componentsInChildren.Length; j++)
					{
						componentsInChildren[j].weapon.adjustDamage(mech.MechDamageMultiplier);
					}
				}
			}
		}

		protected virtual void OnDisable()
		{
			logger.Log("OnDisable {0} isWindowManagerRegistered={1}", this, this.isWindowManagerRegistered);
			if (this.isWindowManagerRegistered)
			{
				TypeConnector<WindowManager>.Instance.UnsubscribeFromTopic(null, new OnChanged<WindowManager>(this.OnWindowChange));
			}
		}

		/// <summary>
		/// Switching to the in-game UI window starts play if the mech is alive and not already
		/// playing. Any other window stops play, and stopPlaying is passed true (paused) when the
		/// mech is still alive.
		/// </summary>
		private void OnWindowChange(WindowManager manager, object data)
		{
			if (data != null)
			{
				ID inGameUI = ID.Windows.GetInGameUI();
				Window window = data as Window;
				if (logger.LogEnabled)
				{
					logger.Log("OnWindowChange {0} window={1} id={2} playWIndowId={3} isWindowManagerRegistered={4}", this, window, (!(window == null)) ? window.WindowId.ToString() : string.Empty, inGameUI.ToString(), this.isWindowManagerRegistered);
				}
				if (window != null)
				{
					if (window.WindowId == inGameUI)
					{
						if (!this.IsDead && !this.IsPlaying)
						{
							this.startPlaying();
						}
					}
					else
					{
						this.stopPlaying(!this.IsDead);
					}
				}
			}
		}

		/// <summary>
		/// This overload and the ones below each handle the message ids for one payload type and
		/// silently ignore every other id.
		/// </summary>
		private void dispatchMessage(short messageId)
		{
			if ((P2PMSG)messageId != P2PMSG.ON_RESURRECT)
			{
				return;
			}
			this._recvOnResurrectRPC();
		}

		private void dispatchMessage(short messageId, int parameter)
		{
			switch ((P2PMSG)messageId)
			{
			case P2PMSG.SET_HEALTH:
				this._recvSetHealthRPC(parameter);
				break;
			case P2PMSG.ON_DEAD:
				this._recvOnDeadRPC(parameter);
				break;
			}
		}

		private void dispatchMessage(short messageId, long parameter)
		{
			if ((P2PMSG)messageId != P2PMSG.UPDATE_HEALTH)
			{
				return;
			}
			this._recvUpdateHealthRPC(parameter);
		}

		private void dispatchMessage(short messageId, string parameter)
		{
			if ((P2PMSG)messageId != P2PMSG.SEND_TEXT)
			{
				return;
			}
			this._helpSendTextMessageRPC(parameter);
		}

		private void dispatchMessage(short messageId, byte[] parameter)
		{
			if ((P2PMSG)messageId != P2PMSG.UPDATE_SHOOTER)
			{
				return;
			}
			this.message_update_shooter(parameter);
		}

		/// <summary>
		/// Offline, the config comes directly from the stored player selection. Online, it is
		/// parsed from the view's instantiation data. A parse error is logged and leaves any fields
		/// not yet set at their defaults, rather than failing Start.
		/// </summary>
		private MechConfig preActivate()
		{
			logger.Log("preActivate {0}", this);
			MechConfig result = new MechConfig();
			if (PhotonNetwork.offlineMode)
			{
				PlayerSelection playerSelection = Storage.PlayerSelection;
				if (!playerSelection.Pilot.IsNullOrUnassinged())
				{
					result.Pilot = playerSelection.Pilot.Id;
				}
				if (!playerSelection.PilotWeapon.IsNullOrUnassinged())
				{
					result.PilotWeapon = playerSelection.PilotWeapon.Id;
				}
				if (!playerSelection.Mech.IsNullOrUnassinged())
				{
					result.Mech = playerSelection.Mech.Id;
				}
				if (!playerSelection.MechWeaponRight.IsNullOrUnassinged())
				{
					result.MechWeaponRight = playerSelection.MechWeaponRight.Id;
				}
				if (!playerSelection.MechWeaponLeft.IsNullOrUnassinged())
				{
					result.MechWeaponLeft = playerSelection.MechWeaponLeft.Id;
				}
			}
			else if (this.photonView.instantiationData != null)
			{
				try
				{
					this.applyInstantiationData(this.photonView.instantiationData, ref result);
				}
				catch (Exception ex)
				{
					logger.LogError("Failed to process instantiation data because: {0}", ex.Message);
				}
			}
			logger.Log("preActivate {0} config={1}", this, result);
			return result;
		}

		/// <summary>
		/// Builds the prefab file name from the mech's NET resource path, plus a flat opcode list
		/// that applyInstantiationData reads back. Each entry is an OP tag followed by its ints:
		/// one id for a pilot or mech, or a mount position and an id for a weapon.
		/// </summary>
		public static InstantiationData GetInstantiationData(PlayerSelection playerSelection)
		{
			string prefabName = null;
			if (!playerSelection.Mech.IsNullOrUnassinged())
			{
				IModel model = Storage.GetModel(playerSelection.Mech.Id);
				string resourcePath = ResourceResolver.ResolvePath<GameObject>(model, ResourceResolver.Suffix.NET);
				prefabName = Path.GetFileName(resourcePath);
				logger.Log("GetInstantiationData model={0} resourcePath={1} prefabName={2}", model, resourcePath, prefabName);
			}
			List<object> list = new List<object>();
			if (!playerSelection.Pilot.IsNullOrUnassinged())
			{
				list.Add(OP.PILOT_ID);
				list.Add(playerSelection.Pilot.Id.ToInt());
				logger.Log("GetInstantiationData Pilot={0}", playerSelection.Pilot);
			}
			if (!playerSelection.PilotWeapon.IsNullOrUnassinged())
			{
				list.Add(OP.WEAPON_MOUNT_POSITION_PLAYER);
				// The pilot weapon is always tagged Right. The reader ignores the position for
				// player weapons.
				list.Add((int)WeaponMountPosition.Right);
				list.Add(playerSelection.PilotWeapon.Id.ToInt());
				logger.Log("GetInstantiationData PilotWeapon={0}", playerSelection.PilotWeapon);
			}
			if (!playerSelection.Mech.IsNullOrUnassinged())
			{
				list.Add(OP.MECH_ID);
				list.Add(playerSelection.Mech.Id.ToInt());
				logger.Log("GetInstantiationData Mech={0}", playerSelection.Mech);
			}
			if (!playerSelection.MechWeaponRight.IsNullOrUnassinged())
			{
				list.Add(OP.WEAPON_MOUNT_POSITION_MECH);
				list.Add((int)WeaponMountPosition.Right);
				list.Add(playerSelection.MechWeaponRight.Id.ToInt());
				logger.Log("GetInstantiationData MechWeaponRight={0}", playerSelection.MechWeaponRight);
			}
			if (!playerSelection.MechWeaponLeft.IsNullOrUnassinged())
			{
				list.Add(OP.WEAPON_MOUNT_POSITION_MECH);
				list.Add((int)WeaponMountPosition.Left);
				list.Add(playerSelection.MechWeaponLeft.Id.ToInt());
				logger.Log("GetInstantiationData MechWeaponLeft={0}", playerSelection.MechWeaponLeft);
			}
			object[] data = list.ToArray();
			return new InstantiationData(prefabName, data);
		}

		/// <summary>
		/// Walks the flat list one tag at a time and consumes as many following entries as that tag
		/// needs. Unknown entries are skipped one by one. Example: [PILOT_ID, 5,
		/// WEAPON_MOUNT_POSITION_MECH, (int)Left, 12] sets Pilot to 5 and MechWeaponLeft to 12. A
		/// truncated list or a non-int value throws, and preActivate catches it.
		/// </summary>
		private void applyInstantiationData(object[] data, ref MechConfig mechConfig)
		{
			logger.Log("applyInstantiationData len={0}", data.Length);
			// Starting at -1 lets each pre-increment read the next entry. The loop stops once the
			// last index has been consumed.
			int i = -1;
			while (i < data.Length - 1)
			{
				object obj = data[++i];
				if (obj.Equals(OP.PILOT_ID))
				{
					ID pilotId = ID.IntToID((int)data[++i]);
					logger.Log("applyInstantiationData Pilot={0}", pilotId);
					mechConfig.Pilot = pilotId;
				}
				else if (obj.Equals(OP.MECH_ID))
				{
					ID mechId = ID.IntToID((int)data[++i]);
					logger.Log("applyInstantiationData Mech={0}", mechId);
					mechConfig.Mech = mechId;
				}
				else if (obj.Equals(OP.WEAPON_MOUNT_POSITION_PLAYER) || obj.Equals(OP.WEAPON_MOUNT_POSITION_MECH))
				{
					WeaponMountPosition weaponMountPosition = (WeaponMountPosition)(int)data[++i];
					ID weaponId = ID.IntToID((int)data[++i]);
					logger.Log("applyInstantiationData mountPosition={0} id={1}", weaponMountPosition, weaponId);
					if (obj.Equals(OP.WEAPON_MOUNT_POSITION_PLAYER))
					{
						mechConfig.PilotWeapon = weaponId;
					}
					else
					{
						switch (weaponMountPosition)
						{
						case WeaponMountPosition.Right:
							mechConfig.MechWeaponRight = weaponId;
							break;
						case WeaponMountPosition.Left:
							mechConfig.MechWeaponLeft = weaponId;
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Picks the configured weapon for the manager's mount side. If the side is neither Right
		/// nor Left, or the lookup counts as null or unassigned, the first model in the weapons
		/// collection is used instead.
		/// </summary>
		private WeaponModel getWeaponModel(AbstractWeaponManager playerWeaponManager, MechConfig config)
		{
			WeaponModel weaponModel = null;
			if (playerWeaponManager.GetWeaponMountPosition() == WeaponMountPosition.Right)
			{
				weaponModel = Storage.GetWeapon(config.MechWeaponRight);
			}
			else if (playerWeaponManager.GetWeaponMountPosition() == WeaponMountPosition.Left)
			{
				weaponModel = Storage.GetWeapon(config.MechWeaponLeft);
			}
			if (weaponModel.IsNullOrUnassinged())
			{
				IModel[] models = Storage.Instance.GetCollection(ModelCollectionType.WEAPONS).GetModels();
				weaponModel = (models[0] as WeaponModel);
			}
			return weaponModel;
		}

		private void activateBaseActor(MechModel mech)
		{
			// Clamps health to the range 500 to 1570. For example, 2000 becomes 1570, 300 becomes
			// 500 and 900 stays 900.
			this.InitialHealth = Math.Max(500, Math.Min(1570, (int)mech.Health));
			this.CurrentHealth = this.InitialHealth;
			this.IsDead = (this.CurrentHealth <= 0);
		}

		/// <summary>
		/// Removes the remote body and the animator, which are used only by remote copies. It
		/// copies the mech's speeds into the movement settings, loads first-person weapons and
		/// marks the radar entry as the player. The character controller stays disabled until
		/// _startPlaying enables it.
		/// </summary>
		private void activateLocalPlayer(MechConfig config)
		{
			logger.Log("activateLocalPlayer {0}", this._name);
			if (this.remoteRepresentation != null)
			{
				this.remoteRepresentation.SetActive(false);
				UnityEngine.Object.Destroy(this.remoteRepresentation);
				this.remoteRepresentation = null;
				this.remoteWeaponMount = null;
				this._rotatingTurretRemote = null;
			}
			MechModel mech = Storage.GetMech(config.Mech);
			if (mech != null)
			{
				MechCharacterController characterController = base.GetComponent<MechCharacterController>();
				characterController.enabled = false;
				MovementSettings moveSettings = characterController.MoveSettings;
				moveSettings.ForwardSpeed = mech.Speed;
				moveSettings.BackwardSpeed = mech.ReverseSpeed;
				moveSettings.StrafeSpeed = mech.StrafeSpeed;
				moveSettings.SprintSpeed = mech.SprintSpeed;
				moveSettings.JumpForce = mech.JumpForce;
				logger.Log("activateLocalPlayer {0} movement={1}", this._name, moveSettings);
			}
			PhotonMech.setComponentState<FirstPersonHeadBobber>(base.gameObject, true, true);
			this.altSensorPos = null;
			this.navigator.initNavigator();
			UnityEngine.Object.Destroy(this.animatorController);
			this.animatorController = null;
			this.loadLocalWeapons(config);
			RadarTrackable radarTrackable = base.GetComponent<RadarTrackable>();
			if (radarTrackable != null)
			{
				Radar.Untrack(radarTrackable);
				radarTrackable.Type = RadarObjectType.PLAYER;
				Radar.Track(radarTrackable);
			}
			if (mech != null)
			{
				this.activateBaseActor(mech);
			}
			this.RegisterTopicMe();
			if (PhotonNetwork.offlineMode)
			{
				return;
			}
			// The skill manager is enabled only in online play.
			PhotonMech.setComponentState<SkillManager>(base.gameObject, true, true);
		}

		/// <summary>
		/// Disables the character controller on this object, and every active camera and audio
		/// listener underneath it, so a remote copy never takes over the local view or input. It
		/// also shows the remote body, hooks the animator to the navigator and loads networked
		/// weapons.
		/// </summary>
		private void activateRemotePlayer(MechConfig config)
		{
			logger.Log("activateRemotePlayer {0}", this._name);
			PhotonMech.setComponentState<MechCharacterController>(base.gameObject, false, true);
			PhotonMech.disableComponentsInChildren<Camera>(base.gameObject);
			PhotonMech.disableComponentsInChildren<AudioListener>(base.gameObject);
			if (this.remoteRepresentation != null)
			{
				this.remoteRepresentation.SetActive(true);
			}
			MechModel mech = Storage.GetMech(config.Mech);
			Rigidbody body = base.GetComponent<Rigidbody>();
			// Only the bot copy owned by this client keeps physics running. Every other remote
			// copy is kinematic and is placed by updatePosition.
			if (this.isNetbot)
			{
				if (this.isLocal)
				{
					body.isKinematic = false;
				}
				else
				{
					body.isKinematic = true;
				}
			}
			else
			{
				body.isKinematic = true;
			}
			this.navigator.initNavigator();
			this.animatorController.navigator = this.navigator;
			this.animatorController.initComponents();
			if (this.altSensorPos != null)
			{
				this.sensor.transform.SetParent(this.altSensorPos.transform);
				this.sensor.transform.localPosition = Vector3.zero;
			}
			this.loadRemoteWeapons(config);
			if (mech != null)
			{
				this.activateBaseActor(mech);
			}
			// The first Canvas3DPlayerInfo found, inactive ones included, is activated and
			// supplies playerInfo. Every found component is then destroyed.
			Canvas3DPlayerInfo[] componentsInChildren = base.GetComponentsInChildren<Canvas3DPlayerInfo>(true);
			if (componentsInChildren.Length > 0)
			{
				for (int i = 0; i < componentsInChildren.Length; i++)
				{
					if (this.playerInfo == null)
					{
						componentsInChildren[i].gameObject.SetActive(true);
						this.playerInfo = componentsInChildren[i].Setup3DCanvas(this, componentsInChildren[i].gameObject.GetComponent<Transform>());
					}
					UnityEngine.Object.Destroy(componentsInChildren[i]);
				}
			}
		}

		/// <summary>
		/// Adds each manager's configured weapon to it, then sets up each shooter's 3D canvas for
		/// that manager's mount side.
		/// </summary>
		private void loadLocalWeapons(MechConfig config)
		{
			logger.Log("loadLocalWeapons {0} weaponManagers={1}", this, this.weaponManagers.Length);
			if (this.localWeaponMount != null)
			{
				this.localWeaponMount.SetActive(true);
			}
			for (int i = 0; i < this.weaponManagers.Length; i++)
			{
				WeaponModel weaponModel = this.getWeaponModel(this.weaponManagers[i], config);
				if (logger.LogEnabled)
				{
					logger.Log("loadLocalWeapons manager{0}={1} weaponModel={2}", i, this.weaponManagers[i].gameObject.GetName(), weaponModel);
				}
				if (weaponModel != null)
				{
					this.weaponManagers[i].AddWeapon(weaponModel);
				}
			}
			for (int j = 0; j < this.weaponManagers.Length; j++)
			{
				BaseShooter[] componentsInChildren = this.weaponManagers[j].GetComponentsInChildren<BaseShooter>(true);
				for (int k = 0; k < componentsInChildren.Length; k++)
				{
					componentsInChildren[k].Setup3DCanvas(this.weaponManagers[j].GetWeaponMountPosition());
				}
			}
		}

		/// <summary>
		/// Moves each weapon manager under the remote mount with the same index, ignoring managers
		/// beyond the mount count, and destroys the local mount. It then loads the REMOTE_WEAPON
		/// prefab when one exists and otherwise falls back to the plain model. Finally it puts
		/// every shooter into Network mode on the Default layer.
		/// </summary>
		private void loadRemoteWeapons(MechConfig config)
		{
			if (logger.LogEnabled)
			{
				logger.Log("loadRemoteWeapons {0} weaponManagers={1}", this, this.weaponManagers.Length);
			}
			for (int i = 0; i < this.weaponManagers.Length; i++)
			{
				if (i < this.remoteWeaponMount.Length)
				{
					this.weaponManagers[i].transform.SetParent(this.remoteWeaponMount[i].transform, false);
				}
			}
			UnityEngine.Object.Destroy(this.localWeaponMount);
			this.localWeaponMount = null;
			for (int j = 0; j < this.weaponManagers.Length; j++)
			{
				WeaponModel weaponModel = this.getWeaponModel(this.weaponManagers[j], config);
				if (logger.LogEnabled)
				{
					logger.Log("loadRemoteWeapons manager{0}={1} weaponModel={2}", j, this.weaponManagers[j].gameObject.GetName(), weaponModel);
				}
				if (weaponModel != null)
				{
					string weaponPrefabPath = ResourceResolver.ResolvePath<GameObject>(weaponModel, ResourceResolver.Suffix.REMOTE_WEAPON);
					GameObject weaponPrefab = Resources.Load(weaponPrefabPath, typeof(GameObject)) as GameObject;
					if (weaponPrefab != null)
					{
						logger.Log("loadRemoteWeapons weaponPrefabName={0}", weaponPrefabPath);
						this.weaponManagers[j].AddWeapon(weaponPrefabPath, weaponModel);
					}
					else
					{
						logger.LogWarning("loadRemoteWeapons weaponPrefabName={0} NOT_FOUND!", weaponPrefabPath);
						this.weaponManagers[j].AddWeapon(weaponModel);
					}
				}
			}
			int layer = LayerMask.NameToLayer("Default");
			for (int k = 0; k < this.weaponManagers.Length; k++)
			{
				BaseShooter[] componentsInChildren = this.weaponManagers[k].GetComponentsInChildren<BaseShooter>(true);
				for (int l = 0; l < componentsInChildren.Length; l++)
				{
					componentsInChildren[l].SetShootingMode(ShootingMode.Network);
					if (logger.LogEnabled)
					{
						logger.Log("loadRemoteWeapons {0} ChangeLayer shooter={1} layer={2} ({3}) -> {4} ({5})", this, componentsInChildren[l], componentsInChildren[l].gameObject.layer, LayerMask.LayerToName(componentsInChildren[l].gameObject.layer), layer, LayerMask.LayerToName(layer));
					}
					PhotonMech.ChangeLayersRecursively(componentsInChildren[l].transform, layer);
				}
			}
		}

		/// <summary>
		/// Sets the layer on the transform and on its whole subtree, depth first.
		/// </summary>
		private static void ChangeLayersRecursively(Transform transform, int layer)
		{
			transform.gameObject.layer = layer;
			for (int i = 0; i < transform.childCount; i++)
			{
				Transform child = transform.GetChild(i);
				child.gameObject.layer = layer;
				PhotonMech.ChangeLayersRecursively(child, layer);
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			logger.Log("OnDestroy {0} connected={1} isWindowManagerRegistered={2}", this, PhotonNetwork.connected, this.isWindowManagerRegistered);
		}

		protected override bool canRegister()
		{
			return false;
		}

		/// <summary>
		/// Local copies drive their navigator. Remote copies replay the owner's move direction,
		/// animate, and interpolate toward the last streamed pose, whether playing or paused. A
		/// paused or dead local copy is forced to stop moving if it has not already stopped.
		/// </summary>
		protected virtual void Update()
		{
			if (this._transform != null)
			{
				if (this._transform.position.y < FALL_OUT_LIMIT2)
				{
					logger.LogError("FALLING TOO FAR last time {0} position={1}", this, this._transform.position);
					// Ten times current health is enough to kill, and clearing _transform keeps
					// the shot from repeating on later frames.
					this.ShootAt(this, 10 * this.CurrentHealth, base.transform.position);
					this._transform = null;
				}
				else if (this._transform.position.y < FALL_OUT_LIMIT1 && !this.fallingTooFar)
				{
					this.fallingTooFar = true;
					logger.LogWarning("FALLING TOO FAR first time {0} position={1}", this, this._transform.position);
				}
			}
			if (this.IsPlaying)
			{
				if (this.isLocal)
				{
					this.navigator.updateNavigatorState();
				}
				else
				{
					this.navigator.setNavigatorState(this.masterMoveDirection);
					this.animatorController.updateAnimatorState();
					this.updatePosition();
				}
			}
			else if (this.IsPaused)
			{
				if (this.isLocal)
				{
					if (this.navigator.getMoveState() != MoveState.Stopped)
					{
						this.navigator.setNavigatorState(AbstractNavigator.STOPPED);
					}
				}
				else
				{
					this.navigator.setNavigatorState(this.masterMoveDirection);
					this.animatorController.updateAnimatorState();
					this.updatePosition();
				}
			}
			else if (this.IsDead && this.isLocal && this.navigator.getMoveState() != MoveState.Stopped)
			{
				this.navigator.setNavigatorState(AbstractNavigator.STOPPED);
			}
			if (this.playerInfo != null)
			{
				this.playerInfo.UpdateState();
			}
		}

		public override void startPlaying()
		{
			base.startPlaying();
			this._startPlaying(true);
		}

		/// <summary>
		/// Bots are skipped entirely. The local player toggles the character controller and re-runs
		/// Init in both directions. Remote copies toggle the RadarTrackable on their own object.
		/// </summary>
		private void _startPlaying(bool start)
		{
			if (this.isNetbot)
			{
				return;
			}
			else if (this.isLocal)
			{
				MechCharacterController characterController = base.GetComponent<MechCharacterController>();
				if (start)
				{
					logger.Log("_startPlaying {0} START {1} spawnable={2}", this, XDebug.Format(this, false), this.spawnable);
					characterController.enabled = true;
					characterController.Init();
				}
				else
				{
					logger.Log("_startPlaying {0} STOP {1} spawnable={2}", this, XDebug.Format(this, false), this.spawnable);
					characterController.enabled = false;
					characterController.Init();
				}
			}
			else
			{
				PhotonMech.setComponentState<RadarTrackable>(base.gameObject, start, true);
			}
		}

		public override void stopPlaying(bool paused)
		{
			base.stopPlaying(paused);
			this._startPlaying(false);
		}

		private void sendTextMessage(string message)
		{
			this.messenger.sendMessage((short)P2PMSG.SEND_TEXT, message, P2PTargets.All);
		}

		private void _helpSendTextMessageRPC(string message)
		{
			ScoreFlashProxy.PushLocal(message);
		}

		/// <summary>
		/// Photon calls this on the owner to write and on the other clients to read, so the four
		/// values must be read in the same order they are written. A read captures the current pose
		/// as the start of interpolation, resets syncTime, and measures syncDelay as the gap since
		/// the previous update.
		/// </summary>
		public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
		{
			if (stream.isWriting)
			{
				stream.SendNext(this._rigidbody.position);
				stream.SendNext(this._rigidbody.rotation);
				stream.SendNext(this.navigator.getMoveDirection());
				stream.SendNext(this.lateEulerAnglesX);
			}
			else
			{
				this.rigidbodyStartPosition = this._rigidbody.position;
				this.rigidbodyEndPosition = (Vector3)stream.ReceiveNext();
				this.rigidbodyStartRotation = this._rigidbody.rotation;
				this.rigidbodyEndRotation = (Quaternion)stream.ReceiveNext();
				this.masterMoveDirection = (int)stream.ReceiveNext();
				this.lateEulerAnglesX = (float)stream.ReceiveNext();
				this.syncTime = 0f;
				this.syncDelay = Time.time - this.lastSynchronizationTime;
				this.lastSynchronizationTime = Time.time;
			}
		}

		/// <summary>
		/// Runs only on the local copy. While playing it records turret pitch for the stream and
		/// aims the weapons. While paused it updates the weapons with a zero aim point.
		/// </summary>
		private void LateUpdate()
		{
			if (this.isLocal)
			{
				if (this.IsPlaying)
				{
					this.lateEulerAnglesX = this._rotatingTurretLocal.eulerAngles.x;
					this.lateUpdate();
				}
				else if (this.IsPaused)
				{
					this.updateWeaponSystem(Vector3.zero);
				}
			}
		}

		/// <summary>
		/// Aims at the sensor's hit point only when the ray hits an actor. Otherwise the aim point
		/// is reset to zero.
		/// </summary>
		private void lateUpdate()
		{
			if (this.sensor != null)
			{
				this.sensor.updateState();
				if (this.sensor.IsRrayHit && this.sensor.CurrentActor != null)
				{
					this.lookAtPoint = this.sensor.HitInfo.point;
				}
				else if (this.lookAtPoint != Vector3.zero)
				{
					this.lookAtPoint = Vector3.zero;
				}
			}
			this.updateWeaponSystem(this.lookAtPoint);
		}

		/// <summary>
		/// syncAmount is elapsed time over the last update gap, scaled by 1.2. For example, with
		/// syncDelay 0.1 s, after 0.05 s it is 0.6. Lerp clamps values above 1, so the end pose is
		/// reached at about 83% of the gap.
		/// </summary>
		private void updatePosition()
		{
			this.syncTime += Time.deltaTime;
			this.syncAmount = this.syncTime / this.syncDelay * 1.2f;
			this.sqrMagnitudePosition = (this._rigidbody.position - this.rigidbodyEndPosition).sqrMagnitude;
			// A squared distance above 90 (about 9.5 units) snaps straight to the target pose and
			// restarts interpolation from there.
			if (this.sqrMagnitudePosition > 90f)
			{
				this._rigidbody.position = this.rigidbodyEndPosition;
				this.rigidbodyStartPosition = this._rigidbody.position;
				this._rigidbody.rotation = this.rigidbodyEndRotation;
				this.rigidbodyStartRotation = this._rigidbody.rotation;
			}
			else
			{
				// Within 0.1 units (squared distance 0.01), the position snaps to the target.
				if (this.sqrMagnitudePosition > 0.01f)
				{
					this._rigidbody.position = Vector3.Lerp(this.rigidbodyStartPosition, this.rigidbodyEndPosition, this.syncAmount);
				}
				else
				{
					this._rigidbody.position = this.rigidbodyEndPosition;
				}
				this._rigidbody.rotation = Quaternion.Lerp(this.rigidbodyStartRotation, this.rigidbodyEndRotation, this.syncAmount);
			}
			// Each received pitch value is applied once and then marked used with -1, which stops
			// later frames from reapplying it.
			if (this.lateEulerAnglesX != -1f)
			{
				this.tempAngles = this._rotatingTurretRemote.eulerAngles;
				this.tempAngles.x = this.lateEulerAnglesX;
				this._rotatingTurretRemote.eulerAngles = this.tempAngles;
				this.lateEulerAnglesX = -1f;
			}
		}

		/// <summary>
		/// Sends every weapon manager's state to the other clients as 6 bytes per manager: three
		/// shorts for index, clip count and ammo count. A manager with no shooter, or with no
		/// change since the last send, gets the marker 99 in its index slot and zeros after it. For
		/// example, two managers where only the second changed give 12 bytes: 99,0,0 followed by
		/// 1,clip,ammo.
		/// </summary>
		protected override void UpdateShooters()
		{
			if (this.isLocal)
			{
				byte[] payload = new byte[6 * this.weaponManagers.Length];
				int offset = 0;
				for (int i = 0; i < this.weaponManagers.Length; i++)
				{
					BaseShooter shooter = this.weaponManagers[i].GetShooter();
					if (shooter != null)
					{
						if (shooter.StateChanged())
						{
							ShooterState shooterState = shooter.shooterState;
							short weaponIndex = (short)i;
							// Counts are narrowed to shorts to fit the fixed 2-byte slots.
							short clipCount = (short)shooterState.currentClipCount;
							short ammoCount = (short)shooterState.currentAmmoCount;
							Array.Copy(BitConverter.GetBytes(weaponIndex), 0, payload, offset, 2);
							offset += 2;
							Array.Copy(BitConverter.GetBytes(clipCount), 0, payload, offset, 2);
							offset += 2;
							Array.Copy(BitConverter.GetBytes(ammoCount), 0, payload, offset, 2);
							offset += 2;
							// Clearing the flag means the next call marks this shooter as
							// unchanged unless its state changes again.
							shooter.ResetStateChanged();
						}
						else
						{
							Array.Copy(BitConverter.GetBytes(99), 0, payload, offset, 2);
							offset += 2;
							Array.Copy(BitConverter.GetBytes(0), 0, payload, offset, 2);
							offset += 2;
							Array.Copy(BitConverter.GetBytes(0), 0, payload, offset, 2);
							offset += 2;
						}
					}
					else
					{
						Array.Copy(BitConverter.GetBytes(99), 0, payload, offset, 2);
						offset += 6;
					}
				}
				if (offset > 0)
				{
					this.messenger.sendMessage((short)P2PMSG.UPDATE_SHOOTER, payload, P2PTargets.Others);
				}
			}
		}

		/// <summary>
		/// Only non-local copies apply the data. The marker 99 skips the four count bytes, and an
		/// index outside the manager array is read but ignored.
		/// </summary>
		private void message_update_shooter(byte[] bytes)
		{
			if (!this.isLocal)
			{
				int offset = 0;
				while (offset < bytes.Length)
				{
					int weaponIndex = BitConverter.ToInt16(bytes, offset);
					offset += 2;
					if (weaponIndex == 99)
					{
						offset += 4;
					}
					else
					{
						int newClipCount = BitConverter.ToInt16(bytes, offset);
						offset += 2;
						int newAmmoCount = BitConverter.ToInt16(bytes, offset);
						offset += 2;
						if (weaponIndex >= 0 && weaponIndex < this.weaponManagers.Length)
						{
							BaseShooter shooter = this.weaponManagers[weaponIndex].GetShooter();
							if (shooter != null)
							{
								shooter.UpdateShooter(newClipCount, newAmmoCount);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// On the owning copy, the base class applies the change and the new absolute health goes
		/// to the others as SET_HEALTH. On any other copy, the change and the opponent's actor id
		/// are packed into a long and sent as UPDATE_HEALTH, so the owner decides the result. Calls
		/// outside playing or paused are ignored.
		/// </summary>
		protected override void UpdateHealth(int healthChange, BaseActor opponent)
		{
			logger.Log("UpdateHealth {0} healthChange={1} transform.position={2}", this, healthChange, base.transform.position);
			if (this.IsPlaying || this.IsPaused)
			{
				if (this.isLocal)
				{
					base.UpdateHealth(healthChange, opponent);
					this.messenger.sendMessage((short)P2PMSG.SET_HEALTH, this.CurrentHealth, P2PTargets.Others);
				}
				else
				{
					this.messenger.sendMessage((short)P2PMSG.UPDATE_HEALTH, P2PMessenger.convert(healthChange, opponent.actorId), P2PTargets.Others);
				}
			}
			else
			{
				logger.LogWarning("UpdateHealth {0} IGNORED", this);
			}
		}

		/// <summary>
		/// Runs on the owning copy. It unpacks the change and the attacker id, then re-enters
		/// UpdateHealth, which applies the change and broadcasts the new total.
		/// </summary>
		public void _recvUpdateHealthRPC(long parameter1)
		{
			if (this.isLocal)
			{
				if (this.IsPlaying || this.IsPaused)
				{
					P2PMessenger.convert(parameter1, out int healthChange, out int actorId);
					BaseActor actorFromView = this.getActorFromView(actorId);
					logger.Log("_recvUpdateHealthRPC {0} healthChange={1} opponentId={2} opponent={3}", this, healthChange, actorId, actorFromView);
					this.UpdateHealth(healthChange, actorFromView);
				}
			}
		}

		/// <summary>
		/// Turns the owner's absolute health into a delta for the base class. For example, current
		/// 800 and new 650 give -150.
		/// </summary>
		public void _recvSetHealthRPC(int newHealth)
		{
			int healthChange = newHealth - this.CurrentHealth;
			logger.Log("_recvSetHealthRPC {0} newHealth={1} deltaHealth={2}", this, newHealth, healthChange);
			base.UpdateHealth(healthChange, null);
		}

		/// <summary>
		/// Only the owning copy reports a death. It broadcasts a text message and ON_DEAD, with the
		/// killer's actor id or 0, to every client including itself. A locally owned bot killed
		/// with no opponent goes straight to the base handler and sends nothing.
		/// </summary>
		protected override void OnDead(BaseActor opponent)
		{
			logger.Log("OnDead {0} by {1}", this, opponent);
			if (this.isLocal)
			{
				if (this.isNetbot && opponent == null)
				{
					base.OnDead(opponent);
				}
				else
				{
					string message = Localization.Format("ingame.mex.playerdestroyed", this.PlayerName, (opponent != null) ? (string)opponent.PlayerName : string.Empty);
					this.sendTextMessage(message);
					this.messenger.sendMessage((short)P2PMSG.ON_DEAD, (opponent != null) ? opponent.actorId : 0, P2PTargets.All);
				}
			}
			else
			{
				logger.Log("OnDead {0} IGNORED", this);
			}
		}

		/// <summary>
		/// Each client resets the shooters and, if the killer resolves to another actor with an
		/// achievement manager, counts a bot or player kill. It then runs the base death handling,
		/// and the owner alone broadcasts ON_RESURRECT. An id of 0 resolves to null through
		/// getActorFromView.
		/// </summary>
		public void _recvOnDeadRPC(int opponentActorId)
		{
			BaseActor actorFromView = this.getActorFromView(opponentActorId);
			if (logger.LogEnabled)
			{
				logger.Log("_recvOnDeadRPC {0} by {1} weapons={2}", this, actorFromView, (this.weaponManagers != null) ? this.weaponManagers.Length.ToString() : "<NULL>");
			}
			for (int i = 0; i < this.weaponManagers.Length; i++)
			{
				BaseShooter shooter = this.weaponManagers[i].GetShooter();
				if (logger.LogEnabled)
				{
					logger.Log("_recvOnDeadRPC {0} shooter={1}", this, shooter);
				}
				if (shooter != null)
				{
					shooter.ResetWeapon();
				}
			}
			// Of PhotonMech killers, only the local player's copy returns an achievement manager,
			// so the kill is counted only on the killer's own client. Self-kills are excluded by
			// the id check.
			if (actorFromView != null && actorFromView.getAchievementManager() != null && actorFromView.actorId != this.actorId)
			{
				if (this.isNetbot)
				{
					logger.Log("_recvOnDeadRPC {0} AchievementManager.Increment KILL_BOTS_", actorFromView);
					AchievementManager.Increment(1, new GCA[]
					{
						GCAID.KILL_BOTS_1,
						GCAID.KILL_BOTS_2,
						GCAID.KILL_BOTS_3,
						GCAID.KILL_BOTS_4
					});
				}
				else
				{
					logger.Log("_recvOnDeadRPC {0} AchievementManager.Increment KILL_PLAYERS_", actorFromView);
					AchievementManager.Increment(1, new GCA[]
					{
						GCAID.KILL_PLAYERS_1,
						GCAID.KILL_PLAYERS_2,
						GCAID.KILL_PLAYERS_3,
						GCAID.KILL_PLAYERS_4
					});
				}
			}
			base.OnDead(actorFromView);
			if (this.isLocal)
			{
				this.messenger.sendMessage((short)P2PMSG.ON_RESURRECT, P2PTargets.All);
			}
		}

		/// <summary>
		/// Every client receives this after a death, moves the mech through the spawnable if one
		/// remains, and resurrects it.
		/// </summary>
		public void _recvOnResurrectRPC()
		{
			logger.Log("_recvOnResurrectRPC {0}", this);
			if (this.spawnable != null)
			{
				this.spawnable.Respawn();
			}
			this.Resurrect();
		}

		/// <summary>
		/// Restarts movement or radar tracking through _startPlaying and resurrects each weapon
		/// manager.
		/// </summary>
		public override void Resurrect()
		{
			base.Resurrect();
			this._startPlaying(true);
			for (int i = 0; i < this.weaponManagers.Length; i++)
			{
				this.weaponManagers[i].Resurrect();
			}
		}

		public void leaveRoom()
		{
			// The flag limits this to one LeaveRoom request per object.
			if (PhotonNetwork.inRoom && !this.isLeavingRoom)
			{
				this.isLeavingRoom = true;
				PhotonNetwork.LeaveRoom();
			}
		}

		/// <summary>
		/// Unity's GetComponentsInChildren without true returns only active components, so inactive
		/// ones stay untouched.
		/// </summary>
		private static void disableComponentsInChildren<T>(GameObject parent) where T : Behaviour
		{
			T[] componentsInChildren = parent.GetComponentsInChildren<T>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				componentsInChildren[i].enabled = false;
			}
		}

		/// <summary>
		/// Searches the whole hierarchy, inactive objects included, but changes only components on
		/// the parent object itself. A type found only in children is left alone without a warning.
		/// The warning appears only when the type is missing everywhere and ignoreMissing is false.
		/// </summary>
		private static void setComponentState<T>(GameObject parent, bool enabled, bool ignoreMissing = false) where T : Behaviour
		{
			T[] componentsInChildren = parent.GetComponentsInChildren<T>(true);
			if (componentsInChildren.Length > 0)
			{
				for (int i = 0; i < componentsInChildren.Length; i++)
				{
					if (componentsInChildren[i].gameObject == parent)
					{
						logger.Log("setComponentState {0} '{1}' {2}", componentsInChildren[i].GetType().Name, componentsInChildren[i].gameObject, enabled);
						componentsInChildren[i].enabled = enabled;
					}
				}
			}
			else if (!ignoreMissing)
			{
				logger.LogWarning("setComponentState: type not found {0} enabled={1}", typeof(T).FullName, enabled);
			}
		}

		/// <summary>
		/// Resolves a Photon view id to its actor, checking its own id first and then the cached
		/// entry. A failed lookup resets the cache to 0/null, so an id of 0 returns null without
		/// searching.
		/// </summary>
		private BaseActor getActorFromView(int viewId)
		{
			if (viewId == this.photonView.viewID)
			{
				return this;
			}
			if (viewId == this.lastViewId)
			{
				return this.lastActor;
			}
			PhotonView view = PhotonView.Find(viewId);
			if (view != null)
			{
				BaseActor actor = view.GetComponent<BaseActor>();
				this.lastViewId = viewId;
				this.lastActor = actor;
			}
			else
			{
				this.lastViewId = 0;
				this.lastActor = null;
			}
			return this.lastActor;
		}

		public override string ToString()
		{
			return string.Format("{0}:{1}", base.ToString(), this._name);
		}
	}
}
