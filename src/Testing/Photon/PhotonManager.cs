/*
 * Sets up a networked player object when it is created and feeds its motion values to a
 * PhotonTransformView on each frame. Awake hides both representations and looks up the views.
 * Start runs only while connected: it renames and parents the object, logs its instantiation data,
 * picks a spawn point through PhotonSpawnPoints, moves the object there, and shows the local or
 * the remote representation. On remote copies it also turns off first-person control, cameras and
 * audio listeners. leaveGame and OnLeftRoom handle leaving the room and hand control back to
 * StartPhotonTest so that a new connection can be made.
 */
using UnityEngine;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Actor;
using GALTARIO.Util;
using Logger = GALTARIO.Util.Logger;

namespace Testing.Photon
{
    [RequireComponent(typeof (BaseActor))]
    public class PhotonManager : MonoBehaviour
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        public string parentName = "Photon";
        public GameObject localRepresentation;
        public GameObject remoteRepresentation;
        public GameObject weaponMount;
 
        
        /// <summary>
        /// Copied from the PhotonView in Start; true when this client controls the object.
        /// </summary>
        public bool isMine;
        private Rigidbody myRigidbody;
        public PhotonView photonView;
        public bool isLocal;
        /// <summary>
        /// Stays true while a LeaveRoom request is pending, so repeated leaveGame calls send it
        /// only once; OnLeftRoom clears it.
        /// </summary>
        public bool isLeavingRoom;
        public PhotonPlayer owner;

        public PhotonTransformView positionController;
        public float curAngularVelocityY;

        Vector3 curSpeed = Vector3.back;

        private Vector3 angularVelocity;
        float curAngle;
        Vector3 axis;
        Quaternion curRot;
        /// <summary>
        /// Rotation at the previous sample, used to get the rotation made since then.
        /// </summary>
        Quaternion prevRot;
        Quaternion deltaRot;

        void Awake()
        {
            photonView = GetComponent<PhotonView>();

            if (photonView == null)
            {
                // Disabling the component in Awake keeps Start and Update from running on an
                // object that has no view.
                enabled = false;
                Debug.LogError("photonView == null");
                return;
            }

            if (localRepresentation != null)
            {
                // Both representations start hidden; Start later shows at most one of them.
                localRepresentation.SetActive(false);
            }

            if (remoteRepresentation != null)
            {
                remoteRepresentation.SetActive(false);
            }

            positionController = GetComponent<PhotonTransformView>();
            if (positionController != null)
            {
                // The rigidbody is looked up only when there is a transform view to feed, because
                // only sendSynchronizedValues reads its velocity.
                myRigidbody = GetComponent<Rigidbody>();
            }
        }

        void Start()
        {
            if (!PhotonNetwork.connected)
            {
                // Without a connection the component turns itself off, so ownership is never read
                // and no spawn point is picked.
                enabled = false;
                return;
            }

            isMine = photonView.isMine;
            owner = photonView.owner;
            isLocal = owner.isLocal;

            // This must run after isMine and owner are set, since it uses them for the name and to
            // decide who records the spawn point.
            PreprocessInstantiation();

            if (isMine == true)
            {
                activateLocalPlayer();
            }
            else
            {
                activateRemotePlayer();
            }

            if (weaponMount != null)
            {
                weaponMount.SetActive(true);
            }

            // Children may handle PhotonStart, which receives this manager; a missing handler is
            // not an error.
            BroadcastMessage("PhotonStart", this, SendMessageOptions.DontRequireReceiver);
        }

        void OnDestroy()
        {
            // Children may handle PhotonDestroy before the status text is refreshed.
            BroadcastMessage("PhotonDestroy", this, SendMessageOptions.DontRequireReceiver);
            if (PhotonStatus.Instance != null)
            {
                PhotonStatus.Instance.updateStatus();
            }
        }

        void Update()
        {
            if (positionController != null)
            {
                sendSynchronizedValues();
            }
        }

        public void leaveGame()
        {
            logger.Log("leaveGame PLAYER {0} gameObject={1} owner={2} inRoom={3} leaving={4}",
                isMine ? "local" : "remote",
                gameObject.name, owner, PhotonNetwork.inRoom, isLeavingRoom);
            // Only the owner leaves, only while in a room, and only once until OnLeftRoom clears
            // the flag.
            if (isMine == true && PhotonNetwork.inRoom == true && isLeavingRoom == false)
            {
                isLeavingRoom = true;
                PhotonNetwork.LeaveRoom();
            }
        }

        public void OnLeftRoom()
        {
            logger.Log("OnLeftRoom: {0}", PhotonNetwork.player);
            isLeavingRoom = false;
            if (StartPhotonTest.Instance != null)
            {
                // StartPhotonTest is enabled again with auto-connect off, so its next Update turns
                // auto-connect back on.
                StartPhotonTest.Instance.restart();
            }
        }

        void sendSynchronizedValues()
        {
            curSpeed = myRigidbody.velocity;
            curAngularVelocityY = CalculateAngularVelocity();
            positionController.SetSynchronizedValues(curSpeed, curAngularVelocityY);
        }

        float CalculateAngularVelocity()
        {
            curRot = transform.rotation;
            // Inverse of the previous rotation times the current one gives the rotation made since
            // the last call.
            deltaRot = Quaternion.Inverse(prevRot)*curRot;
            prevRot = curRot;

            deltaRot.ToAngleAxis(out curAngle, out axis);

            // break here because sometimes we get a infinity value instead of the axis (-1.#INF, -1.#INF, -1.#INF)
            if (axis == Vector3.zero || float.IsInfinity(axis.x))
            {
                return 0;
            }
            // ToAngleAxis returns 0 to 360 degrees, so larger turns are mapped to the shorter
            // negative turn; for example, 350 becomes -10.
            if (curAngle > 180f)
            {
                curAngle -= 360f;
            }
            // Dividing by the frame time gives degrees per second: a 5 degree turn in a 0.02
            // second frame gives 250.
            curAngle = curAngle/Time.deltaTime;
            angularVelocity = axis.normalized*curAngle;
            // Only the size of the Y component is sent, so turning left or right gives the same
            // value.
            return Mathf.Abs(angularVelocity.y);
        }

        void activateLocalPlayer()
        {
            if (localRepresentation != null)
            {
                localRepresentation.SetActive(true);
            }
        }

        void activateRemotePlayer()
        {
            if (remoteRepresentation != null)
            {
                remoteRepresentation.SetActive(true);
            }

            // On remote copies, local input, cameras and audio listeners are turned off, so this
            // client's own camera and controls are the only ones active.
            setComponentState<Testing.FPS.FirstPersonController>(gameObject, false);
            disableComponentsInChildren<Camera>(gameObject);
            disableComponentsInChildren<AudioListener>(gameObject);
        }

        /// <summary>
        /// Example of the rename: a clone named Player(Clone) that this client owns, with view ID
        /// 1001, becomes Player:L1001, and a remote copy would be Player:R1001.
        /// </summary>
        private void PreprocessInstantiation()
        {
            // Update name with ViewID
            gameObject.name = string.Format("{0}:{1}{2}", gameObject.name.Replace("(Clone)", string.Empty),
                isMine ? "L" : "R", photonView.viewID);

            logger.Log("Created {0} PLAYER gameObject={1} owner={2}",
                isMine ? "local" : "remote",
                gameObject.name, owner);

            // Instances are grouped under the object named by parentName when one exists;
            // otherwise their parent is left unchanged.
            GameObject parentObject = GameObject.Find(parentName);
            if (parentObject != null)
            {
                gameObject.transform.SetParent(parentObject.transform);
            }

            // Move as last sibling (as backstop!)
            gameObject.transform.SetAsLastSibling();

            // instantiationData:
            object[] instantiationData = photonView.instantiationData;
            
            if (instantiationData != null && instantiationData.Length > 0)
            {
                logger.Log("instantiationData len={0}", instantiationData.Length);
                
                object key = null;
                // Each entry is logged in turn, and key holds the previous entry, so a pair such
                // as playerCount, 3 is seen as a key and then its value.
                for (int i = 0; i < instantiationData.Length; i++)
                {
                    object data = instantiationData[i];
                    logger.Log("data {0}={1} ({2})", i, data, data.GetType());
                    
                    if ("keyname".Equals(key))
                    {
                    }

                    key = data;
                }
            }


            int spawnPointIndex;
            object customProperty;
            
            // The room's last recorded spawn index is handed to PhotonSpawnPoints so that the next
            // random pick avoids it; -1, which matches no index, is used when none is recorded.
            if (PhotonNetwork.room.customProperties.TryGetValue(PhotonSpawnPoints.spawnPointKeyName, out customProperty))
            {
                logger.Log("customProperty: {0}={1}", PhotonSpawnPoints.spawnPointKeyName, customProperty);
                // The property is cast to int, which is how SetSpawnPosition writes it.
                spawnPointIndex = (int) customProperty;
            }
            else
            {
                spawnPointIndex = -1;
            }

            PhotonSpawnPoints.Instance.setCurrentSpawnPoint(spawnPointIndex);
            int newSpawnPointIndex;
            Transform spawnPointTransform = PhotonSpawnPoints.Instance.getNextSpawnPoint(out newSpawnPointIndex);
            // Every copy moves to the point it picked, but only the owner records that index in
            // the room and in its player name.
            if (isMine)
            {
                SetSpawnPosition(newSpawnPointIndex);
            }

            CapsuleCollider capsuleCollider = gameObject.GetComponent<CapsuleCollider>();
            // Half the capsule height is added to the spawn point's y value; for a capsule of
            // height 2, the object is placed 1 unit above the point, and with no capsule it is
            // placed on the point.
            float height = (capsuleCollider == null) ? 0 : capsuleCollider.height/2.0f;
            logger.Log("height={0:0.0}", height);

            logger.Log("OLD gameObject.transform.position={0}", gameObject.transform.position);

            gameObject.transform.position = new Vector3(spawnPointTransform.position.x,
                spawnPointTransform.position.y + height, spawnPointTransform.position.z);
            logger.Log("NEW gameObject.transform.position={0}", gameObject.transform.position);
        }

        private void SetSpawnPosition(int index)
        {
            logger.Log("SetSpawnPosition {0} index={1}", gameObject.name, index);

            PhotonSpawnPoints.Instance.setCurrentSpawnPoint(index);

            // Only the part of the player name before the first # is kept before the new index is
            // added: Bob#3 with index 1 becomes Bob#1, and Bob becomes Bob#1.
            string[] splitName = PhotonNetwork.playerName.Split(new char[] {'#'}, System.StringSplitOptions.RemoveEmptyEntries);
            string baseName = splitName.Length > 0 ? splitName[0] : string.Empty;

            PhotonNetwork.playerName = string.Format("{0}#{1}", baseName, index);

            ExitGames.Client.Photon.Hashtable roomData = new ExitGames.Client.Photon.Hashtable()
            {
                { PhotonSpawnPoints.spawnPointKeyName, index }
            };
            
            // Writing the index to the room properties lets the next object to spawn avoid this
            // point.
            PhotonNetwork.room.SetCustomProperties(roomData);
            
            if (PhotonStatus.Instance != null)
            {
                PhotonStatus.Instance.updateStatus();
            }
        }

        /// <summary>
        /// Disables every component of type T on parent and its children; without the
        /// include-inactive flag, those on inactive objects are not returned.
        /// </summary>
        public static void disableComponentsInChildren<T>(GameObject parent) where T : Behaviour
        {
            T[] allComponents = parent.GetComponentsInChildren<T>();
            for (int i = 0; i < allComponents.Length; i++)
            {
                allComponents[i].enabled = false;
            }
        }

        /// <summary>
        /// Only the component on parent itself is changed; a missing one is logged as a warning,
        /// not thrown.
        /// </summary>
        public static void setComponentState<T>(GameObject parent, bool enabled) where T : Behaviour
        {
            T component = parent.GetComponent<T>();
            if (component != null)
            {
                logger.Log("setComponentState {0} '{1}' {2}", component.GetType().Name, component.gameObject, enabled);
                component.enabled = enabled;
            }
            else
            {
                logger.LogWarning("setComponentState: type not found {0} enabled={1}", typeof(T).FullName, enabled);
            }
        }
    }
}
