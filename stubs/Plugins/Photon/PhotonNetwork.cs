// Stand-in for Photon PUN: PhotonNetwork, an in-process server with one local client, the master of its room.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class PhotonNetwork
{
    internal const string ServerHost = "127.0.0.1";
    internal const string MasterAddress = ServerHost + ":5055";
    internal const CloudRegionCode LocalRegion = CloudRegionCode.eu;
    const float SerializeInterval = 0.1f;

    public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();
    public static bool autoJoinLobby = true;
    public static bool automaticallySyncScene;
    /// <summary>
    /// Nothing in this stub reads logLevel, whereas PUN uses it to filter its own log output.
    /// </summary>
    public static PhotonLogLevel logLevel = PhotonLogLevel.ErrorsOnly;

    internal static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
    static readonly List<Room> rooms = new List<Room>();
    static readonly List<GameObject> instantiated = new List<GameObject>();
    static readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();
    static readonly Dictionary<int, int> lastViewIds = new Dictionary<int, int>();
    static PhotonHandler handler;
    static PeerState state = PeerState.PeerCreated;
    static bool offline, lobby;
    static Room current;
    static float nextSerialize;

    public static PhotonPlayer player { get; private set; } = new PhotonPlayer(true);
    public static string gameVersion { get; internal set; }
    public static string playerName { get => player.name; set => player.name = value ?? ""; }

    public static bool offlineMode
    {
        get => offline;
        set
        {
            if (value == offline) return;
            if (value && !Idle) { Debug.LogError("offlineMode stays off: the client is connected (" + state + ")."); return; }
            EnsureHandler();
            offline = value;
            current = null;
            player.ID = -1;
            if (value) Send("OnConnectedToMaster");
        }
    }

    public static PeerState connectionStateDetailed => offline ? (current != null ? PeerState.Joined : PeerState.ConnectedToMaster) : state;
    public static ConnectionState connectionState
    {
        get
        {
            if (offline) return ConnectionState.Connected;
            switch (state)
            {
                case PeerState.PeerCreated: case PeerState.Disconnected: return ConnectionState.Disconnected;
                case PeerState.ConnectingToNameServer: case PeerState.ConnectingToMasterserver: return ConnectionState.Connecting;
                case PeerState.Disconnecting: return ConnectionState.Disconnecting;
                default: return ConnectionState.Connected;
            }
        }
    }
    public static bool connected => connectionState == ConnectionState.Connected;
    public static bool connectedAndReady => connected && (offline || state == PeerState.ConnectedToMaster || state == PeerState.JoinedLobby || state == PeerState.Joined);
    public static bool inRoom => connectionStateDetailed == PeerState.Joined;
    public static bool insideLobby => lobby && !offline;
    public static bool isMasterClient => offline || (inRoom && current.masterClientId == player.ID);
    public static Room room => current;
    public static PhotonPlayer[] playerList => current == null ? new PhotonPlayer[0] : current.players.ToArray();
    public static PhotonPlayer[] otherPlayers => current == null ? new PhotonPlayer[0] : current.players.Where(p => p != player).ToArray();
    public static int countOfRooms => rooms.Count;
    public static int countOfPlayers => rooms.Sum(r => r.playerCount) + (connected && !offline && current == null ? 1 : 0);
    public static string ServerAddress => networkingPeer.ServerAddress;
    public static ServerConnection Server =>
        state == PeerState.ConnectingToNameServer ? ServerConnection.NameServer : current != null ? ServerConnection.GameServer : ServerConnection.MasterServer;
    // Offline, PUN's clock is the game time; online it is the server's, here the engine's unscaled clock.
    public static double time => offline ? Time.time : Time.realtimeSinceStartup;

    static bool Idle => state == PeerState.PeerCreated || state == PeerState.Disconnected;

    // ---- connection ----

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (offline) { Debug.LogWarning("ConnectUsingSettings() ignored: offlineMode is on."); return false; }
        PhotonNetwork.gameVersion = gameVersion;
        // No PhotonServerSettings are read, unlike PUN: the connect always goes to the in-process
        // master at MasterAddress, and no app id or region comes from settings.
        return Connect(PeerState.ConnectingToMasterserver, null);
    }

    // Completes on the next frame: connected, then the lobby (autoJoinLobby) or OnConnectedToMaster.
    internal static bool Connect(PeerState via, CloudRegionCode? region)
    {
        if (offline || !Idle) { Debug.LogWarning("Connect failed: offlineMode is on or already connected (" + state + ")."); return false; }
        state = via;
        Later(() =>
        {
            if (state != via) return;
            // As PUN: a connect that fails is followed by the disconnect callback.
            if (region != null && region != LocalRegion) { Drop(); Send("OnFailedToConnectToPhoton", DisconnectCause.InvalidRegion); Send("OnDisconnectedFromPhoton"); return; }
            networkingPeer.AvailableRegions = new List<Region> { new Region { Code = LocalRegion, HostAndPort = MasterAddress } };
            networkingPeer.CloudRegion = LocalRegion;
            networkingPeer.ServerAddress = MasterAddress;
            state = PeerState.Authenticated;
            Send("OnConnectedToPhoton");
            if (state == PeerState.Authenticated) ToMaster();
        });
        return true;
    }

    static void ToMaster()
    {
        if (autoJoinLobby)
        {
            state = PeerState.JoinedLobby;
            lobby = true;
            Send("OnJoinedLobby");
            if (state == PeerState.JoinedLobby) Send("OnReceivedRoomListUpdate");
        }
        else
        {
            state = PeerState.ConnectedToMaster;
            Send("OnConnectedToMaster");
        }
    }

    public static void Disconnect()
    {
        if (offline)
        {
            offline = false;
            state = PeerState.Disconnecting;
            Disconnected();
            return;
        }
        if (Idle || state == PeerState.Disconnecting) return;
        state = PeerState.Disconnecting;
        Later(() => { if (state == PeerState.Disconnecting) Disconnected(); });
    }

    static void Disconnected()
    {
        if (current != null) Left();
        Drop();
        Send("OnDisconnectedFromPhoton");
    }

    static void Drop()
    {
        state = PeerState.PeerCreated;
        lobby = false;
        networkingPeer.ServerAddress = null;
    }

    // ---- rooms ----

    public static RoomInfo[] GetRoomList() => lobby ? rooms.Where(r => r.visible).Select(r => r.Snapshot()).ToArray() : new RoomInfo[0];

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (offline) return EnterOffline(roomName ?? "offline room", roomOptions);
        return RoomOp("CreateRoom", () =>
        {
            string name = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName;
            if (rooms.Any(r => r.name == name)) Fail("OnPhotonCreateRoomFailed", ErrorCode.GameIdAlreadyExists, "a room named " + name + " is open already");
            else { var r = new Room(name, roomOptions); rooms.Add(r); Enter(r, true); }
        });
    }

    public static bool JoinRoom(string roomName)
    {
        if (offline) return EnterOffline(roomName, null);
        return RoomOp("JoinRoom", () =>
        {
            Room r = rooms.Find(x => x.name == roomName);
            if (r == null) Fail("OnPhotonJoinRoomFailed", ErrorCode.GameDoesNotExist, "no room named " + roomName);
            else if (!r.open) Fail("OnPhotonJoinRoomFailed", ErrorCode.GameClosed, "the room is closed");
            else if (r.full) Fail("OnPhotonJoinRoomFailed", ErrorCode.GameFull, "the room has no free place");
            else Enter(r, false);
        });
    }

    public static bool JoinRandomRoom()
    {
        if (offline) return EnterOffline("offline room", null);
        return RoomOp("JoinRandomRoom", () =>
        {
            Room r = rooms.Find(x => x.open && x.visible && !x.full);
            if (r == null) Fail("OnPhotonRandomJoinFailed", ErrorCode.NoRandomMatchFound, "no open room to join");
            else Enter(r, false);
        });
    }

    // A room operation goes to the master server; its answer arrives on the next frame.
    static bool RoomOp(string op, Action complete)
    {
        if (state != PeerState.ConnectedToMaster && state != PeerState.JoinedLobby)
        {
            Debug.LogError(op + "() failed: the client is not on the master server (" + state + ").");
            return false;
        }
        state = PeerState.Joining;
        Later(() => { if (state == PeerState.Joining) complete(); });
        return true;
    }

    static void Fail(string callback, int code, string message)
    {
        state = lobby ? PeerState.JoinedLobby : PeerState.ConnectedToMaster;
        Send(callback, new object[] { (short)code, message });
    }

    static bool EnterOffline(string name, RoomOptions options)
    {
        if (current != null) { Debug.LogError("Offline mode: already in the room '" + current.name + "'."); return false; }
        Enter(new Room(name, options), true);
        return true;
    }

    static void Enter(Room r, bool created)
    {
        lobby = false;
        current = r;
        player.ID = ++r.lastActor;
        r.players.Add(player);
        if (!offline) state = PeerState.Joined;
        if (created) Send("OnCreatedRoom");
        if (current == r) Send("OnJoinedRoom");
    }

    public static bool LeaveRoom()
    {
        if (offline)
        {
            if (current == null) { Debug.LogWarning("LeaveRoom() failed: not in a room."); return false; }
            Left();
            return true;
        }
        if (!inRoom) { Debug.LogWarning("LeaveRoom() failed: not in a room (" + state + ")."); return false; }
        state = PeerState.Leaving;
        Later(() =>
        {
            if (state != PeerState.Leaving) return;
            state = PeerState.ConnectedToMaster;
            Left();
            if (state == PeerState.ConnectedToMaster) ToMaster();
        });
        return true;
    }

    // Leaving a room destroys what this client instantiated in it; an empty room closes.
    static void Left()
    {
        Room r = current;
        current = null;
        r.players.Remove(player);
        if (r.playerCount == 0) rooms.Remove(r);
        player.ID = -1;
        Send("OnLeftRoom");
        foreach (GameObject go in instantiated) if (go != null) UnityEngine.Object.Destroy(go);
        instantiated.Clear();
    }

    /// <summary>
    /// Loads the level on this client only and never reads automaticallySyncScene, whereas in PUN a
    /// master client with that flag set makes every client in the room load the level.
    /// </summary>
    public static void LoadLevel(string levelName) => Application.LoadLevel(levelName);

    // ---- objects ----

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group) => Instantiate(prefabName, position, rotation, group, null);

    /// <summary>
    /// The group argument is ignored here, while PUN assigns it to the instantiated views as their
    /// group.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        if (!inRoom) { Debug.LogError("Instantiate(" + prefabName + ") refused: not in a room (" + connectionStateDetailed + ")."); return null; }
        return Spawn(prefabName, position, rotation, data, player.ID);
    }

    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        if (!inRoom || !isMasterClient) { Debug.LogError("InstantiateSceneObject(" + prefabName + ") refused: only the master client in a room may."); return null; }
        return Spawn(prefabName, position, rotation, data, 0);
    }

    static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, object[] data, int ownerId)
    {
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null) { Debug.LogError("Instantiate(" + prefabName + ") refused: Resources holds no such prefab."); return null; }
        if (prefab.GetComponent<PhotonView>() == null) { Debug.LogError("Instantiate(" + prefabName + ") refused: the prefab has no PhotonView."); return null; }
        var go = UnityEngine.Object.Instantiate(prefab, position, rotation) as GameObject;
        PhotonView[] goViews = go.GetComponentsInChildren<PhotonView>(true);
        foreach (PhotonView v in goViews) v.Setup(AllocateViewID(ownerId), data);
        instantiated.Add(go);
        go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(player, time, goViews[0]), SendMessageOptions.DontRequireReceiver);
        return go;
    }

    static int AllocateViewID(int ownerId)
    {
        lastViewIds.TryGetValue(ownerId, out int last);
        for (int i = 1; i < 1000; i++)
        {
            int id = ownerId * 1000 + (last + i - 1) % 999 + 1;
            if (!views.ContainsKey(id)) { lastViewIds[ownerId] = id % 1000; return id; }
        }
        throw new InvalidOperationException("AllocateViewID() failed: all view ids of owner " + ownerId + " are in use.");
    }

    public static void Destroy(PhotonView targetView)
    {
        if (targetView == null) { Debug.LogError("Destroy(targetPhotonView) failed: targetPhotonView is null."); return; }
        if (!targetView.isMine) { Debug.LogError("Failed to network-remove " + targetView + ": the client is neither its owner nor the master client."); return; }
        instantiated.Remove(targetView.gameObject);
        UnityEngine.Object.Destroy(targetView.gameObject);
    }

    // ---- RPC and serialization ----

    internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
    {
        if (!inRoom) { Debug.LogWarning("RPC " + methodName + " dropped: not in a room."); return; }
        switch (target)
        {
            case PhotonTargets.Others: case PhotonTargets.OthersBuffered: return; // there are no other clients
            // The buffered targets run like the unbuffered ones. Unlike PUN, which buffers such
            // RPCs on the server for clients that join later, nothing is kept.
            case PhotonTargets.AllViaServer: case PhotonTargets.AllBufferedViaServer:
                Deliver(() => { if (view != null) ExecuteRpc(view, methodName, parameters); });
                return;
            default: ExecuteRpc(view, methodName, parameters); return;
        }
    }

    static void ExecuteRpc(PhotonView view, string methodName, object[] args)
    {
        var info = new PhotonMessageInfo(player, time, view);
        bool found = false;
        foreach (MonoBehaviour mb in view.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = FindMethod(mb.GetType(), methodName, args, true, out bool withInfo);
            if (m == null) continue;
            found = true;
            Invoke(m, mb, withInfo ? args.Append(info).ToArray() : args);
        }
        if (!found) Debug.LogError("RPC " + methodName + " on view " + view.viewID + ": no [RPC] method of that name takes these " + args.Length + " argument(s).");
    }

    // A method by name on the type or a base, whose parameters take args (plus a last PhotonMessageInfo when it declares one).
    internal static MethodInfo FindMethod(Type type, string name, object[] args, bool rpcOnly, out bool withInfo)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (MethodInfo m in t.GetMethods(flags))
            {
                if (m.Name != name || (rpcOnly && !m.GetCustomAttributes(true).Any(a => a is RPC))) continue;
                ParameterInfo[] p = m.GetParameters();
                withInfo = p.Length == args.Length + 1 && p[p.Length - 1].ParameterType == typeof(PhotonMessageInfo);
                if (p.Length != args.Length && !withInfo) continue;
                bool fits = true;
                for (int i = 0; i < args.Length; i++)
                    if (args[i] == null ? p[i].ParameterType.IsValueType : !p[i].ParameterType.IsInstanceOfType(args[i])) fits = false;
                if (fits) return m;
            }
        withInfo = false;
        return null;
    }

    internal static void Invoke(MethodInfo m, object target, object[] args) => m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);

    // The owner's views write their state at the serialization rate; the stream reaches no peer.
    static void SerializeViews()
    {
        if (offline || !inRoom || Time.realtimeSinceStartup < nextSerialize) return;
        nextSerialize = Time.realtimeSinceStartup + SerializeInterval;
        foreach (PhotonView v in views.Values.ToArray())
            if (v != null && v.isMine && v.gameObject.activeInHierarchy) v.Serialize();
    }

    // ---- callbacks and the frame driver ----

    // Every MonoBehaviour gets the callback by name, as a Unity message.
    internal static void Send(string method, object arg = null)
    {
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Select(m => m.gameObject).Distinct().ToArray())
            if (go != null) go.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
    }

    // Offline everything happens at once; online the answer comes on the next frame.
    internal static void Deliver(Action a)
    {
        if (offline) a(); else Later(a);
    }

    static void Later(Action a)
    {
        EnsureHandler();
        pending.Add(new KeyValuePair<int, Action>(Time.frameCount, a));
    }

    static void EnsureHandler()
    {
        if (handler != null) return;
        var go = new GameObject("PhotonMono");
        UnityEngine.Object.DontDestroyOnLoad(go);
        handler = go.AddComponent<PhotonHandler>();
    }

    internal static void Tick()
    {
        int frame = Time.frameCount;
        while (pending.Count > 0 && pending[0].Key < frame)
        {
            Action a = pending[0].Value;
            pending.RemoveAt(0);
            a();
        }
        SerializeViews();
    }

    // The driver lives as long as the application: when it goes (Host.Reset), the client starts afresh.
    internal static void HandlerDestroyed(PhotonHandler h)
    {
        if (!ReferenceEquals(h, handler)) return;
        handler = null;
        state = PeerState.PeerCreated;
        offline = lobby = false;
        current = null;
        rooms.Clear(); views.Clear(); instantiated.Clear(); pending.Clear(); lastViewIds.Clear();
        player = new PhotonPlayer(true);
        gameVersion = null;
        nextSerialize = 0;
        networkingPeer.ServerAddress = null;
        networkingPeer.AvailableRegions = null;
        networkingPeer.CloudRegion = CloudRegionCode.none;
    }
}

public class NetworkingPeer : ExitGames.Client.Photon.PhotonPeer
{
    public CloudRegionCode CloudRegion { get; internal set; } = CloudRegionCode.none;
    public List<Region> AvailableRegions { get; internal set; }
    public string NameServerAddress => PhotonNetwork.ServerHost;

    // The in-process server serves every app id.
    public void SetApp(string appId, string gameVersion)
    {
        PhotonNetwork.gameVersion = gameVersion;
    }

    /// <summary>
    /// PUN stays on the name server until a region is chosen, but this goes on through Connect to
    /// the master server and the lobby (or OnConnectedToMaster), just as ConnectUsingSettings does.
    /// </summary>
    public bool ConnectToNameServer() => PhotonNetwork.Connect(PeerState.ConnectingToNameServer, null);
    /// <summary>
    /// Only LocalRegion connects. Any other region ends in OnFailedToConnectToPhoton with
    /// DisconnectCause.InvalidRegion, where PUN would connect to that region's master server.
    /// </summary>
    public bool ConnectToRegionMaster(CloudRegionCode region) => PhotonNetwork.Connect(PeerState.ConnectingToMasterserver, region);
}

public class PhotonPingManager
{
    int running;
    public bool Done => running == 0;

    // The in-process server answers on the next frame; the ping is the time that took.
    public System.Collections.IEnumerator PingSocket(Region region)
    {
        running++;
        float start = Time.realtimeSinceStartup;
        yield return null;
        region.Ping = Math.Max(1, (int)Math.Round((Time.realtimeSinceStartup - start) * 1000));
        running--;
    }
}

internal sealed class PhotonHandler : MonoBehaviour
{
    void Update() => PhotonNetwork.Tick();
    void OnDestroy() => PhotonNetwork.HandlerDestroyed(this);
}
