/*
 * Moves a networked Photon object through a spawn cycle. It is parked at an offset start position,
 * given a spawn point node id, teleported onto that node, released, and marked playing once it
 * lands; after that it is finished or respawned. The master client gets node ids from the room
 * manager and sends them through a peer-to-peer messenger, while other clients ask for the id and
 * take whatever id a peer sends back. Incoming messages arrive through two dispatch overloads and
 * are checked against the current ClientState, so the same message is acted on or ignored
 * depending on where in the cycle the object is. Each teleport saves the rigidbody's kinematic
 * flag before the move and restores it after. The room and spawn point managers are told to drop
 * the object on removal, destruction, owner disconnect or leaving the room.
 */
using System.Collections;
using GALTARIO.Game.Actor;
using GALTARIO.Util;
using UnityEngine;
using Logger = GALTARIO.Util.Logger;
using GALTARIO.Game.Service.PhotonPUN;
using GALTARIO.Common.Unity;
using GALTARIO.Common.Service;
using GALTARIO.Game.Scene;
using static GALTARIO.Game.Model.Storage;
using GALTARIO.Common.UI;

namespace GALTARIO.Game.SpawnPoint
{
    /// <summary>
    /// The usual state order is Unkown, Staging, Staged, Releasing, Playing. Respawn re-enters the
    /// cycle at Respawning, and Finished or Removed end a run. SetStaging, SetStaged and
    /// CheckStaging check the state first and only log when called out of order.
    /// </summary>
    public class SpawnableObject : MonoBehaviour
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private const string RELEASE_COUNT_KEYNAME  = "rc";

        /// <summary>
        /// Photon calls this when the object is network-instantiated. Start also calls setup, and
        /// setup's photonView null check turns the second call into a no-op.
        /// </summary>
        private void OnPhotonInstantiate(PhotonMessageInfo info)
        {
            setup();
        }

        private void setup()
        {
            // photonView doubles as the run-once flag: it is null only before the first setup, so
            // this block runs once per object.
            if (photonView == null)
            {
                photonView = photonView = PhotonView.Get(this);
                // Scene objects have no owning player and get id 0; OnPhotonPlayerDisconnected
                // compares the departing player's ID against this value.
                playerId = photonView.isSceneView ? 0 : photonView.owner.ID;
                playRunCount = 0;

                string messengerId = string.Format("S:{0}", this.gameObject.name);
                // Both dispatchMessage overloads are registered, one for messages without a
                // payload and one for messages that carry an int.
                this.messenger = P2PMessenger.Create(
                    this.gameObject,
                    messengerId,
                    dispatchMessage,
                    dispatchMessage,
                    null,
                    null,
                    null,
                    null
                );

                setClientType();
                setClientState(ClientState.Unkown);
                // Spreads instances apart using the last two digits of the view id. For example,
                // viewID 2007 gives 7 times GameConfig.Room1.instantiationOffset, so ids 1007 and
                // 2007 get the same offset.
                Vector3 offset = GameConfig.Room1.instantiationOffset * (photonView.viewID % 100);
                Transform t = GetTransform();

                t.position += offset;
                // instantiationPosition is the parking spot that SetFinished and Respawn teleport
                // the object back to.
                instantiationPosition = t.position;

                logger.Log("--- setup {0} photonView=[{1}] {2}", this, photonView, XDebug.Format(t));
            }
        }

        void Start()
        {
            // If OnPhotonInstantiate already ran, this repeated setup does nothing. Registration
            // with the room manager happens only here.
            setup();
            RoomManager.getRoomManager().AddParticipant(this);
        }

        /// <summary>
        /// Handles messages without a payload: a peer asking for the node id, and the release
        /// broadcast. Any other id falls through the switch and is ignored.
        /// </summary>
        void dispatchMessage(short messageId)
        {
            switch ((P2PMSG)messageId)
            {
                case P2PMSG.REQUEST_NODE_ID:
                    _sendNodeIdRPC();
                    break;
                case P2PMSG.RELEASE_PEERS:
                    _recvReleasePeersRPC();
                    break;
            }
        }

        /// <summary>
        /// Handles messages that carry an int. Only SEND_NODE_ID is handled, and its parameter is
        /// the node id.
        /// </summary>
        void dispatchMessage(short messageId, int parameter)
        {
            switch ((P2PMSG)messageId)
            {
                case P2PMSG.SEND_NODE_ID:
                    _recvNodeIdRequestRPC(parameter);
                    break;
            }
        }

        /// <summary>
        /// Works out this client's role for the object. Scene objects are LocalMaster or
        /// RemoteMaster depending on isMine. Player objects combine the owner's isLocal and
        /// isMasterClient; for example, a remote owner who is master gives RemoteMaster.
        /// </summary>
        private void setClientType()
        {
            ClientType prevType = clientType;
            PhotonPlayer player = photonView.owner;
            bool isLocalClient;

            if (photonView.isSceneView)
            {
                isLocalClient = photonView.isMine;
                clientType = isLocalClient ? ClientType.LocalMaster : ClientType.RemoteMaster;
            }
            else
            {
                isLocalClient = player.isLocal;
                clientType = isLocalClient
                    ? player.isMasterClient ? ClientType.LocalMaster : ClientType.LocalPlayer
                    : player.isMasterClient ? ClientType.RemoteMaster : ClientType.RemotePlayer;
            }

            BaseActor actor = GetComponent<BaseActor>();
            // The label and the log line are rebuilt only when the type changed or the actor's
            // isLocal disagrees with the computed value. clientTypeText is what ToString prints
            // first.
            if (prevType != clientType || (actor != null && actor.isLocal != isLocalClient))
            {
                string playerName;
                if (photonView.isSceneView)
                {
                    if (actor != null)
                    {
                        playerName = actor.PlayerName;
                    }
                    else
                    {
                        playerName = "SCENEVIEW";
                    }
                }
                else
                {
                    playerName = IPhotonService.formatPlayerName(player);
                }

                clientTypeText = string.Format("{0}:{1}", playerName, this.clientType.ToString());
                logger.Log("ClientType for {0} changed {1} -> {2} player={3} isLocal {4} -> {5}",
                           this.gameObject.GetName(), prevType, clientType, playerName, actor != null && actor.isLocal, isLocalClient);
            }
        }

        private void setClientState(ClientState newState)
        {
            // The state is assigned and logged only on a real change, so repeated calls with the
            // same state do nothing.
            if (clientState != newState)
            {
                logger.Log("setClientState {0} newState={1} {2}", this, newState, XDebug.Format(this));
                clientState = newState;
            }
        }

        /// <summary>
        /// Restarts the node id handshake from the current state. Staging or Playing just resend a
        /// known id, and Unkown starts acquisition. Respawning with a known id both sends it and
        /// applies it locally, which moves this object to Staged.
        /// </summary>
        public void CheckStaging()
        {
            logger.Log("CheckStaging {0} {1}", this, XDebug.Format(this));
            if (clientState == ClientState.Staging || clientState == ClientState.Playing)
            {
                if (currentNodeId != INVALID_SPAWN_POINT_ID)
                {
                    sendNodeIdRPC(currentNodeId);
                }
            }
            else if (clientState == ClientState.Unkown)
            {
                acquireOrSetNodeId();
            }
            else if (clientState == ClientState.Respawning)
            {
                if (currentNodeId != INVALID_SPAWN_POINT_ID)
                {
                    sendNodeIdRPC(currentNodeId);
                    // The local apply is needed because sendNodeIdRPC targets only Others. While
                    // Respawning, the duplicate-id guard in _recvNodeIdRequestRPC lets this call
                    // through.
                    _recvNodeIdRequestRPC(currentNodeId);
                }
                else
                {
                    logger.LogWarning("CheckStaging {0} NO_SPAWN_POINT_ID", this);
                    acquireOrSetNodeId();
                }
            }
        }

        /// <summary>
        /// Ends a run: marks Finished, stops the actor, parks the object at its instantiation
        /// position and puts its rigidbody to sleep. Netbots are also removed and deactivated one
        /// frame later.
        /// </summary>
        public void SetFinished()
        {
            BaseActor actor = GetComponent<BaseActor>();
            logger.Log("SetFinished {0} {1} actor={2}", this, XDebug.Format(this), actor);

            setClientState(ClientState.Finished);

            if (actor != null)
            {
                actor.stopPlaying(false);

                if (!actor.isNetbot)
                {
                    if (ServiceLocator.Record != null)
                    {
                        Debug.Log("**** Everyplay pause @SpawnableObject");
                        ServiceLocator.Record.PauseRecording();
                    }
                    // Only the local player's own rewards are paid, once: the room may have paid
                    // them already.
                    if (actor.isLocal && !actor.rewards.Finished)
                    {
                        // GameplaySuccess is called only when rewards.Finished is still false.
                        actor.GameplaySuccess();
                    }
                }
            }

            Vector3 zero = Vector3.zero;
            // Teleport restores the saved kinematic flag in TeleportDone, so the makeSleep below
            // is what leaves a non-kinematic body frozen at the park spot.
            Teleport(this, instantiationPosition, zero);

            Rigidbody rigidbody = getRigidbody();
            if (rigidbody.isKinematic == false)
            {
                makeSleep(rigidbody);
            }

            // Only netbots move on to Removed; player objects stay Finished and can be respawned.
            if (actor != null && actor.isNetbot)
            {
                setClientState(ClientState.Removed);
                StartCoroutine(_onRemoved());
            }
        }

        /// <summary>
        /// The single yield pushes unregistering and deactivation to the next frame, after the rest
        /// of the current frame's work.
        /// </summary>
        private IEnumerator _onRemoved()
        {
            yield return null;

            logger.Log("_onRemoved {0} and DEACTIVATED photonView=[{1}]", this, photonView);
            if (RoomManager.isStarted())
            {
                RoomManager.getRoomManager().RemoveParticipant(this);
            }

            if (SpawnPointManager2.Instance != null)
            {
                SpawnPointManager2.Instance.RemoveSpawnable(this);
            }

            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Valid only from Unkown: moves to Staging and starts node id acquisition. Any other state
        /// logs an error and changes nothing.
        /// </summary>
        public void SetStaging()
        {
            logger.Log("SetStaging {0} {1}", this, XDebug.Format(this));

            if (clientState == ClientState.Unkown)
            {
                setClientState(ClientState.Staging);
                if (clientState == ClientState.Staging)
                {
                    acquireOrSetNodeId();
                }
            }
            else
            {
                logger.LogError("SetStaging {0} INVALID CLIENT STATE", this);
            }
        }

        /// <summary>
        /// Teleport calls this once a Staging object has been placed while holding its spawn point
        /// node.
        /// </summary>
        private void SetStaged()
        {
            logger.Log("SetStaged {0} {1}", this, XDebug.Format(this));

            if (clientState == ClientState.Staging)
            {
                setClientState(ClientState.Staged);
            }
            else
            {
                logger.LogError("SetStaged {0} INVALID CLIENT STATE", this);
            }
        }

        /// <summary>
        /// The _unloading guard means the managers are told only once, whichever of OnDestroy,
        /// owner disconnect or OnLeftRoom comes first. A second call logs an error and returns.
        /// </summary>
        private void _unloadMe()
        {
            if (_unloading) 
            {
                logger.LogError("_unloadMe {0}", gameObject.GetHierarchy());
                return;
            }
            _unloading = true;

            logger.Log("_unloadMe {0}", gameObject.GetHierarchy());
            // An object that never reached Finished is forced there with an unknown client type.
            // Being Finished also stops OnMasterClientSwitched from recomputing its type.
            if (clientState != ClientState.Finished)
            {
                this.clientType = ClientType.Unkown;
                clientState = ClientState.Finished;
            }

            if (RoomManager.isStarted())
            {
                RoomManager.getRoomManager().RemoveParticipant(this);
            }

            if (SpawnPointManager2.Instance != null)
            {
                SpawnPointManager2.Instance.RemoveSpawnable(this);
            }
        }

        private void OnDestroy()
        {
            logger.Log("OnDestroy {0} unloading={1}", this.gameObject.name, _unloading);
            // If _unloadMe already ran (owner disconnect or leaving the room), destruction only
            // logs.
            if (!_unloading)
            {
                _unloadMe();
            }
        }

        public void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
        {
            logger.LogWarning("OnPhotonPlayerDisconnected {0} playerId={1} otherPlayer={2} id={3}", this, playerId, otherPlayer, otherPlayer.ID);
            // Only an object owned by the departing player unloads; scene objects compare against
            // playerId 0.
            if (otherPlayer.ID == playerId)
            {
                logger.Log("*");
                _unloadMe();
            }
        }

        private void OnMasterClientSwitched(PhotonPlayer newMasterClient)
        {
            logger.Log("OnMasterClientSwitched {0} newMasterClient={1} id={2}", this, newMasterClient, newMasterClient.ID);
            // Finished objects keep their type. When the role does change, a netbot that is a
            // PhotonMechAuto is notified through _OnMasterClientSwitched.
            if (clientState != ClientState.Finished)
            {
                ClientType oldClientType = clientType;
                setClientType();

                if (oldClientType != clientType)
                {
                    BaseActor actor = GetComponent<BaseActor>();
                    if (actor != null && actor.isNetbot)
                    {
                        PhotonMechAuto pma = actor as PhotonMechAuto;
                        if (pma != null)
                        {
                            pma._OnMasterClientSwitched();
                        }
                    }
                }
            }
        }

        public void OnLeftRoom()
        {
            logger.Log("OnLeftRoom {0} PhotonNetwork.player={1}", this, PhotonNetwork.player);
            _unloadMe();
        }

        // tell the peers that it has released
        public void Release()
        {
            logger.Log("Release {0}", this);
            sendReleaseRPC();
        }

        private void sendReleaseRPC()
        {
            // Targets All, unlike sendNodeIdRPC, which targets Others.
            this.messenger.sendMessage((short)P2PMSG.RELEASE_PEERS, P2PTargets.All);
        }

        private void _recvReleasePeersRPC()
        {
            logger.Log("<--_recvReleasePeersRPC {0}", this);
            // Playing or Releasing copies ignore repeated release broadcasts.
            if (clientState == ClientState.Playing || clientState == ClientState.Releasing)
            {
                logger.Log("_recvReleasePeersRPC IGNORED {0}", this);
                return;
            }

            // A copy can hold a node id but no node. In that case the node is looked up and the
            // object is teleported onto it first; if the id matches no node, the release is
            // abandoned.
            if (GetSpawnPointNode() == null && currentNodeId != INVALID_SPAWN_POINT_ID)
            {
                SpawnPointNode node = SpawnPointManager2.Instance.GetSpawnPointNode(currentNodeId);
                if (node != null)
                {
                    SetSpawnPointNode(node);
                    GetSpawnPointNode().Teleport(this);
                }
                else
                {
                    logger.LogWarning("_recvReleasePeersRPC NO_SPAWN_POINT {0}", this);
                    return;
                }
            }

            if (spawnPointNode != null)
            {
                if (clientState == ClientState.Staging || clientState == ClientState.Respawning || clientState == ClientState.Staged)
                {
                    logger.Log("_recvReleasePeersRPC DO_RELEASE {0} {1}", this, XDebug.Format(this));
                    // After ReleaseSpawnable, the Releasing state makes the next collision in
                    // OnCollisionEnter finish the release through ReleaseDone.
                    spawnPointNode.ReleaseSpawnable();
                    setClientState(ClientState.Releasing);
                }
                else
                {
                    logger.LogWarning("_recvReleasePeersRPC INVALID_STATE {0}", this);
                }
            }
            else
            {
                logger.LogWarning("_recvReleasePeersRPC NO_SPAWN_POINT {0}", this);
            }
        }

/*** node id functions ***/

        private void sendNodeIdRPC(int nodeId)
        {
            logger.Log("sendNodeIdRPC {0} nodeId={1}", this, nodeId);
            // Sent to Others only, so a caller that also needs the id applied on this client must
            // do it itself, as CheckStaging does for Respawning.
            this.messenger.sendMessage((short)P2PMSG.SEND_NODE_ID, nodeId, P2PTargets.Others);
        }

        /// <summary>
        /// Applies a node id received from a peer. A repeat of the id already held is dropped
        /// unless the object is Respawning, and a Playing object with no id refuses a new one.
        /// Otherwise Unkown becomes Staging and Respawning becomes Staged, then the id is stored
        /// and registered. Example: a Staging object holding -1 that receives 4 stays Staging,
        /// stores 4 and calls AddSpawnable(4).
        /// </summary>
        private void _recvNodeIdRequestRPC(int nodeId)
        {
            // ignore unauthorized messages
            if (nodeId == currentNodeId && clientState != ClientState.Respawning)
            {
                logger.Log("<--_recvNodeIdRequestRPC {0} nodeId={1} IGNORED - not Respawning", this, nodeId);
                return;
            }

            if (nodeId != INVALID_SPAWN_POINT_ID && currentNodeId == INVALID_SPAWN_POINT_ID && clientState == ClientState.Playing)
            {
                logger.Log("<--_recvNodeIdRequestRPC {0} nodeId={1} IGNORED - is Playing", this, nodeId);
                return;
            }

            logger.Log("<--_recvNodeIdRequestRPC {0} nodeId={1} {2}", this, nodeId, XDebug.Format(this));

            if (clientState == ClientState.Unkown)
            {
                setClientState(ClientState.Staging);
            }
            else if (clientState == ClientState.Respawning)
            {
                setClientState(ClientState.Staged);
            }

            setNodeId(nodeId);
            AddSpawnable(nodeId);
        }

        private void send_requestNodeIdRPC()
        {
            // Sent to All; any copy that holds a valid id answers through _sendNodeIdRPC.
            this.messenger.sendMessage((short)P2PMSG.REQUEST_NODE_ID, P2PTargets.All);
        }

        private void _sendNodeIdRPC()
        {
            // Copies without an id stay silent, so the requester hears only from peers that know
            // the id.
            if (currentNodeId != INVALID_SPAWN_POINT_ID)
            {
                logger.Log("<--_sendNodeIdRPC {0} ACCEPTED", this);
                sendNodeIdRPC(currentNodeId);
            }
            else
            {
                logger.Log("<--_sendNodeIdRPC {0} IGNORED", this);
            }
        }

        /// <summary>
        /// There are three routes: resend an id already held, allocate one if this client is
        /// master, or ask the peers. The master registers locally with AddSpawnable before sending,
        /// because the send skips this client. If allocation yields the invalid id, nothing is
        /// sent.
        /// </summary>
        private void acquireOrSetNodeId()
        {
            if (currentNodeId != INVALID_SPAWN_POINT_ID)
            {
                // already allocated locally, call RPC to set others
                logger.Log("+++acquireOrSetNodeId ALREADY_SEND {0}", this);
                sendNodeIdRPC(currentNodeId);
            }
            else if (RoomManager.getRoomManager().isMasterClient)
            {
                int nodeId = GetFreeNodeId();
                logger.Log("+++acquireOrSetNodeId ALLOCATE_SEND {0} nodeId={1}", this, nodeId);
                if (nodeId != INVALID_SPAWN_POINT_ID)
                {
                    AddSpawnable(nodeId);
                    // allocate a node id and set it
                    sendNodeIdRPC(nodeId);
                 }
            }
            else
            {
                // hope the master has setup the node id.....
                logger.Log("+++acquireOrSetNodeId SEND_REQUEST {0} to '{1}'", this, ClientType.LocalMaster);
                send_requestNodeIdRPC();
            }
        }

/*** node id functions ***/

        public virtual Transform GetTransform()
        {
            // The transform is looked up once and cached. The method is virtual, so a subclass can
            // supply the transform that setup offsets and Teleport moves.
            if (spawnPointHandle == null)
            {
#pragma warning disable 0618
                spawnPointHandle = this.transform;
#pragma warning restore 0618
            }
            return spawnPointHandle;
        }

        public void SetSpawnPointNode(SpawnPointNode newSpawnPoint)
        {
            // Compares references and logs only on a change. Passing null detaches the object from
            // its node, as Respawn and ReleaseDone do.
            if (spawnPointNode != newSpawnPoint)
            {
                logger.Log("SetSpawnPointNode {0} newSpawnPoint={1}", this, newSpawnPoint);
                spawnPointNode = newSpawnPoint;
            }
        }
    
        public SpawnPointNode GetSpawnPointNode()
        {
            return spawnPointNode;
        }

        public void Respawn()
        {
            logger.Log("Respawn {0} START {1}", this, XDebug.Format(this));
            // move far away
            Vector3 zero = Vector3.zero;
            // While Respawning, CheckStaging is what reapplies or obtains a node id.
            Teleport(this, instantiationPosition, zero);
            // clear reference
            SetSpawnPointNode(null);
            
            StartCoroutine( _respawn());
        }

        IEnumerator _respawn()
        {
            logger.Log("_respawn START {0} {1}", this, XDebug.Format(this));

            BaseActor actor = GetComponent<BaseActor>();
            if (actor != null && actor.isNetbot)
            {
                // Netbots and players use separate delays from GameConfig.Room1.
                respawnDelay = GameConfig.Room1.respawnNetbotWaitTimeSecondsN;
            }
            else
            {
                respawnDelay = GameConfig.Room1.respawnPlayerWaitTimeSeconds;
            }

            // respawnTime is the absolute time the wait ends; for example, a delay of 3 at
            // Time.time 100 gives 103. Both fields are reset to 0 once the wait is over.
            respawnTime = Time.time + respawnDelay ;
            logger.Log("_respawn WAIT {0} respawnDelay={1} {2}", this, respawnDelay, XDebug.Format(this));
            YieldInstruction waitTime = new WaitForSeconds(respawnDelay);
            yield return waitTime;
            respawnDelay = 0;
            respawnTime = 0;
            logger.Log("_respawn DONE {0} {1}", this, XDebug.Format(this));

            setClientState(ClientState.Respawning);
            // The death camera is turned off only on the owner's client; scene objects without an
            // owner skip this.
            if (photonView.owner != null && photonView.owner.isLocal)
            {
                CameraManager.DisableDeathCam();
            }
        }

        // teleport related 

        public void PrepareForTeleport()
        {
            // Saves the kinematic flag for TeleportDone to restore, then freezes a moving body so
            // it does not keep its velocity through the jump.
            Rigidbody rigidbody = getRigidbody();

            logger.Log("PrepareForTeleport {0} {1} rigidbody.isKinematic={2}", this, XDebug.Format(this),
                       rigidbody == null ? "NULL" : rigidbody.isKinematic.ToString());

            isKinematic = rigidbody.isKinematic;
            if (!rigidbody.isKinematic)
            {
                makeSleep(rigidbody);
            }
        }

        /// <summary>
        /// Zeroes both velocities and sleeps the body before switching it to kinematic; a body that
        /// is already kinematic is left alone.
        /// </summary>
        private static void makeSleep(Rigidbody rigidbody)
        {
            if (rigidbody.isKinematic == false)
            {
                rigidbody.velocity = Vector3.zero;
                rigidbody.angularVelocity = Vector3.zero;
                rigidbody.Sleep();
                rigidbody.isKinematic = true;
            }
        }

        /// <summary>
        /// Static, so it can move any spawnable. The y offset is added to the target: position (10,
        /// 0, 5) with yOffsetTeleport 1.5 becomes (10, 1.5, 5).
        /// </summary>
        public static void Teleport(SpawnableObject spawnable, Vector3 position, Vector3 lookAt)
        {
            Transform t = spawnable.GetTransform();

            if (spawnable.yOffsetTeleport != 0)
            {
                position.y += spawnable.yOffsetTeleport;
            }

            if (logger.LogEnabled) logger.Log("=== Teleport {0} {1} to={2} lookAt={3}", spawnable, XDebug.Format(t), position, lookAt);

            spawnable.PrepareForTeleport();
            {
                t.position = position;

                // change our facing direction
                lookAt.y = t.position.y;
                // lookAt is set to the object's new height, so the object only turns around its
                // vertical axis and stays upright. With lookAt (0, 0, 0) and the example above, it
                // faces (0, 1.5, 0).
                t.LookAt(lookAt);
            }
            spawnable.TeleportDone();

            // This is the step that moves a Staging object to Staged, and it happens only if the
            // node was set before the teleport.
            if (spawnable.clientState == ClientState.Staging && spawnable.GetSpawnPointNode() != null)
            {
                spawnable.SetStaged();
            }
        }

        public void TeleportDone()
        {
            Rigidbody rigidbody = getRigidbody();
            if (logger.LogEnabled) logger.Log("TeleportDone {0} {1}", this, XDebug.Format(this));

            // Restores the flag saved by PrepareForTeleport and wakes the body if that makes it
            // dynamic again.
            if (rigidbody.isKinematic != isKinematic)
            {
                rigidbody.isKinematic = isKinematic;
                if (rigidbody.isKinematic == false)
                {
                    rigidbody.WakeUp();
                }
            }
        }

/****** release ***/

        public void PrepareForRelease()
        {
            if (logger.LogEnabled) logger.Log("PrepareForRelease {0} {1}", this, XDebug.Format(this));
            var actor = GetComponent<BaseActor>();

            // Only non-netbot actors start playing here. The resume message shows only on the
            // owner's or a scene-view client, and only after at least one release has completed,
            // because playRunCount counts ReleaseDone calls.
            if (actor != null && !actor.isNetbot)
            {
                actor.startPlaying();
                if (this.photonView.isSceneView || this.photonView.owner.isLocal)
                {
                    if (this.playRunCount > 0)
                    {
                        ScoreFlashProxy.PushLocal((Localization.Get("ingame.mex.resume")));
                    }
                }
            }
        }

        public void ReleaseDone()
        {
            BaseActor actor = GetComponent<BaseActor>();
            logger.Log("*** ReleaseDone {0} actor={1} {2}", this, actor, XDebug.Format(this));

            // Dead netbots stop here, so they neither count a run nor become Playing.
            if (actor != null && actor.isNetbot && actor.IsDead)
            {
                return;
            }

            playRunCount++;

            setClientState(ClientState.Playing);
            if (actor != null)
            {
                if (!actor.IsPlaying)
                {
                    actor.startPlaying();
                }

                // Recording starts only for a local human player with replay recording enabled in
                // local settings.
                if (actor.isLocal && !actor.isNetbot && ServiceLocator.Record != null && LocalSettings.GetInfo().RecordReplayEnabled == true)
                {
                    logger.Log("**** Everyplay Start @{0} actor={1}", this, actor);
                    ServiceLocator.Record.StartRecording();
                }
            }
            else
            {
                logger.LogError("actor NOT FOUND for {0}", this);
            }

            // The node is freed and the id set back to invalid, so a later respawn has to get a
            // fresh id instead of resending the old one.
            if (GetSpawnPointNode() != null)
            {
                GetSpawnPointNode().ClearSpawnable();
                SetSpawnPointNode(null);
            }
            setNodeId(INVALID_SPAWN_POINT_ID);

            if (logger.LogEnabled) logger.Log("ReleaseDone {0} {1}", this, XDebug.Format(this));
        }

        private void setNodeId(int nodeId)
        {
            if (currentNodeId != nodeId)
            {
                currentNodeId = nodeId;
                logger.Log("setNodeId {0}", this);
            }
        }

        /// <summary>
        /// Asks the room manager only when no id is held; otherwise it returns the current id.
        /// Whatever the room manager returns is stored, including the invalid id.
        /// </summary>
        private int GetFreeNodeId()
        {
            if (currentNodeId == INVALID_SPAWN_POINT_ID)
            {
                logger.Log("-> GetFreeNodeId {0}", this);
                int nodeId = RoomManager.getRoomManager().GetFreeNodeIdFor(this);
                logger.Log("<- GetFreeNodeId {0} nodeId={1}", this, nodeId);

                setNodeId(nodeId);
            }
            return currentNodeId;
        }

        private void AddSpawnable(int nodeId)
        {
            // If the manager accepts the registration, the node is set. Otherwise the node is
            // looked up by id if missing, and the object counts as placed only if that node
            // reports the same id.
            if (SpawnPointManager2.Instance.AddSpawnable(this, nodeId))
            {
                logger.Log("AddSpawnable SPAWN POINT SET for {0}", this);
            }
            else
            {
                if (GetSpawnPointNode() == null)
                {
                    SetSpawnPointNode(SpawnPointManager2.Instance.GetSpawnPointNode(nodeId));
                }

                if (GetSpawnPointNode() != null && GetSpawnPointNode().GetNodeId() == nodeId)
                {
                    logger.Log("AddSpawnable SPAWN POINT OK for {0} {1}", this, XDebug.Format(this));
                }
                else
                {
                    logger.LogError("AddSpawnable UNABLE TO GET FREE SPAWN POINT for {0}", this);
                }
            }
        }

        void OnCollisionEnter(Collision collision)
        {
            // The first collision while Releasing finishes the release through ReleaseDone;
            // collisions while Staged are only logged.
            if (clientState == ClientState.Releasing || clientState == ClientState.Staged)
            {
                logger.Log("*** {0} {1} COLLIDED WITH {2} {3}", this, transform.position, 
                           collision.collider.gameObject.name, collision.collider.gameObject.transform.position);

                if (clientState == ClientState.Releasing)
                {
                    ReleaseDone();
                }
            }
            else 
            {
                if (PhotonNetwork.offlineMode)
                {
                    // In offline mode this return also skips the actor check below for collisions
                    // outside Releasing and Staged.
                    return;
                }

                if (photonView.isSceneView)
                {
                    logger.Log("*** {0} {1} COLLIDED WITH {2} {3}", this, transform.position,
                               collision.collider.gameObject.name, collision.collider.gameObject.transform.position);
                }
            }

            // Collisions with other actors are logged; an actor without a SpawnableObject is
            // logged as an error.
            var actor = collision.collider.gameObject.GetComponent<BaseActor>();
            if (actor != null)
            {
                var other = actor.gameObject.GetComponent<SpawnableObject>();
                if (other != null)
                {
                    logger.LogWarning("*** {0} {1} COLLIDED WITH spawnable={2} {3}", this, transform.position, other, other.transform.position);
                }
                else
                {
                    logger.LogError("*** {0} baseActor={1} - no SpawnableObject found!", this, actor);
                }
            }
        }

        private Rigidbody getRigidbody()
        {
            // The Rigidbody is looked up once and cached.
            if (myRigidbody == null)
            {
                myRigidbody = gameObject.GetComponent<Rigidbody>();
            }
            return myRigidbody;
        }

        public override string ToString()
        {
            string spName;
            if (spawnPointNode != null)
            {
                // The bracketed number is the held node's own id and is left out when there is no
                // node. A result looks like "P1:LocalPlayer:Mech:sp=3(3):Playing".
                spName = string.Format("sp={0}({1})", currentNodeId, spawnPointNode.GetNodeId());
            }
            else
            {
                spName = string.Format("sp={0}", currentNodeId);
            }

            return string.Format("{0}:{1}:{2}:{3}", clientTypeText, gameObject.GetName(), spName, clientState);
        }

#pragma warning disable 0169, 0414

        /// <summary>
        /// yOffsetTeleport is added to the y of every Teleport target.
        /// </summary>
        [Header("Teleport config")]
        public float yOffsetTeleport = 0f;
        public Vector3 releaseForce = -Vector3.up;
        public bool useVelocity = false;

        /// <summary>
        /// Serialized so it shows in the inspector; it also acts as setup's run-once flag.
        /// </summary>
        [SerializeField]
        [Header("Live data")]
        private PhotonView photonView;

        /// <summary>
        /// The owner's Photon player ID, or 0 for scene objects.
        /// </summary>
        public int playerId;

        public ClientType clientType;
        public readonly string[] clientStates = { "Unk", "Staging", "Respawning", "Staged", "Releasing", "Playing", "6", "7", "8", "Fin" };
        public ClientState clientState;
        /// <summary>
        /// Set by _unloadMe and never cleared.
        /// </summary>
        public bool _unloading;

        private const int INVALID_SPAWN_POINT_ID = -1;
        /// <summary>
        /// -1 means no spawn point id is assigned.
        /// </summary>
        public int currentNodeId = INVALID_SPAWN_POINT_ID;
        public float respawnDelay = 0f;
        /// <summary>
        /// Both are non-zero only while _respawn is waiting.
        /// </summary>
        public float respawnTime = 0f;

        private SpawnPointNode spawnPointNode;

        /// <summary>
        /// Set once in setup after the view-id offset is applied.
        /// </summary>
        public Vector3 instantiationPosition;

        public Rigidbody myRigidbody;
        /// <summary>
        /// Holds the body's kinematic flag between PrepareForTeleport and TeleportDone.
        /// </summary>
        public bool isKinematic = false;

        private IP2PMessenger messenger;

        private Transform spawnPointHandle;

        /// <summary>
        /// Incremented by each ReleaseDone that is not skipped for a dead netbot.
        /// </summary>
        public int playRunCount = 0;

        private string clientTypeText;
    }
}
