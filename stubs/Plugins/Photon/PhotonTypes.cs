// Stand-in for Photon PUN: players, rooms, regions, states, codes, messages and the callback interface.
using DictionaryEntry = System.Collections.DictionaryEntry;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;

/// <summary>
/// PUN's PeerState has more states than this one, so a state here does not have the same number as
/// the PUN state of the same name; compare states by name, not by value.
/// </summary>
public enum PeerState { PeerCreated, ConnectingToNameServer, ConnectingToMasterserver, Authenticated, ConnectedToMaster, JoinedLobby, Joining, Joined, Leaving, Disconnecting, Disconnected }
public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting, InitializingApplication }
public enum ServerConnection { MasterServer, GameServer, NameServer }
public enum PhotonLogLevel { ErrorsOnly, Informational, Full }
/// <summary>
/// PUN's DisconnectCause has many causes, but this one has only InvalidRegion, so a switch over
/// causes meets no other value here.
/// </summary>
public enum DisconnectCause { InvalidRegion }
public enum CloudRegionCode { eu = 0, us = 1, asia = 2, jp = 3, none = 4, au = 5, usw = 6, sa = 7, cae = 8, kr = 9, @in = 10 }
public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

public static class ErrorCode
{
    public const int GameDoesNotExist = 32758;
    public const int NoRandomMatchFound = 32760;
    public const int GameClosed = 32764;
    public const int GameFull = 32765;
    public const int GameIdAlreadyExists = 32766;
}

public class PhotonPlayer
{
    public readonly bool isLocal;
    internal PhotonPlayer(bool isLocal) { this.isLocal = isLocal; }

    public int ID { get; internal set; } = -1;
    public string name { get; internal set; } = "";
    public bool isMasterClient => PhotonNetwork.room != null && PhotonNetwork.room.masterClientId == ID;

    public override string ToString() => $"player {ID} '{name}'{(isMasterClient ? " (master)" : "")}";
    public string ToStringFull() => $"{this} isLocal={isLocal}";
}

public class RoomInfo
{
    internal string roomName;
    internal bool isOpen = true, isVisible = true;
    internal int max, count;
    internal readonly Hashtable props = new Hashtable();

    public string name => roomName;
    public bool open => isOpen;
    public bool visible => isVisible;
    public int maxPlayers => max;
    public virtual int playerCount => count;
    public Hashtable customProperties => props;

    public override string ToString() => $"room '{name}' with {playerCount} of {maxPlayers} players, {(open ? "open" : "closed")}, {(visible ? "listed" : "unlisted")}";
    public string ToStringFull() => $"{this}, properties {props.ToStringFull()}";
}

public class Room : RoomInfo
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal int lastActor;

    internal Room(string name, RoomOptions options)
    {
        roomName = name;
        if (options != null) { max = options.maxPlayers; isOpen = options.isOpen; isVisible = options.isVisible; }
    }

    /// <summary>
    /// Setting open only changes the local flag. PUN's setter also sends the change to the server,
    /// which passes it to the other clients and to the room list.
    /// </summary>
    public new bool open { get => isOpen; set => isOpen = value; }
    public override int playerCount => players.Count;
    internal int masterClientId => players.Count == 0 ? 0 : players.Min(p => p.ID);
    internal bool full => max > 0 && players.Count >= max;

    internal RoomInfo Snapshot()
    {
        var info = new RoomInfo { roomName = roomName, isOpen = isOpen, isVisible = isVisible, max = max, count = playerCount };
        foreach (KeyValuePair<object, object> e in (Dictionary<object, object>)props) info.props[e.Key] = e.Value;
        return info;
    }

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        if (propertiesToSet == null) return;
        var changed = new Hashtable();
        foreach (DictionaryEntry e in propertiesToSet)
        {
            changed[e.Key] = e.Value;
            if (e.Value == null) props.Remove(e.Key); else props[e.Key] = e.Value;
        }
        // The server echoes the change to every client in the room.
        PhotonNetwork.Deliver(() => { if (PhotonNetwork.room == this) PhotonNetwork.Send("OnPhotonCustomRoomPropertiesChanged", changed); });
    }
}

public class RoomOptions
{
    public int maxPlayers;
    public bool isVisible = true;
    public bool isOpen = true;
}

public class TypedLobby { }

public class Region
{
    public CloudRegionCode Code;
    public string HostAndPort;
    public int Ping;

    public override string ToString() => $"{Code} at {HostAndPort}, ping {Ping} ms";
}

public class PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly double timestamp;
    public readonly PhotonView photonView;

    internal PhotonMessageInfo(PhotonPlayer sender, double timestamp, PhotonView view) { this.sender = sender; this.timestamp = timestamp; photonView = view; }

    public override string ToString() => $"message from {sender} at {timestamp}";
}

// What a view writes is kept in order and can be read back; no peer receives it.
public class PhotonStream
{
    readonly List<object> data = new List<object>();
    int readPos;

    internal PhotonStream(bool write) { isWriting = write; }

    public bool isWriting { get; }
    public void SendNext(object obj) => data.Add(obj);
    public object ReceiveNext() => readPos < data.Count ? data[readPos++] : null;
}

public interface IPunCallbacks
{
    void OnConnectedToPhoton();
    void OnLeftRoom();
    void OnMasterClientSwitched(PhotonPlayer newMasterClient);
    void OnPhotonCreateRoomFailed(object[] codeAndMsg);
    void OnPhotonJoinRoomFailed(object[] codeAndMsg);
    void OnCreatedRoom();
    void OnJoinedLobby();
    void OnLeftLobby();
    void OnFailedToConnectToPhoton(DisconnectCause cause);
    void OnConnectionFail(DisconnectCause cause);
    void OnDisconnectedFromPhoton();
    void OnPhotonInstantiate(PhotonMessageInfo info);
    void OnReceivedRoomListUpdate();
    void OnJoinedRoom();
    void OnPhotonPlayerConnected(PhotonPlayer newPlayer);
    void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer);
    void OnPhotonRandomJoinFailed(object[] codeAndMsg);
    void OnConnectedToMaster();
    void OnPhotonMaxCccuReached();
    void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged);
    void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps);
    void OnUpdatedFriendList();
    void OnCustomAuthenticationFailed(string debugMessage);
    void OnWebRpcResponse(OperationResponse response);
    void OnOwnershipRequest(object[] viewAndPlayer);
}
