// Stand-in for Photon PUN: PhotonView (network identity of a GameObject) and PhotonTransformView.
using System;
using System.Reflection;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
    int id;
    bool awake;
    internal int ownerId;

    // A view id is ownerActorNr * 1000 + a number; owner 0 is the scene.
    public int viewID
    {
        get => id;
        set { Unregister(); id = value; ownerId = value / 1000; if (awake) Register(); }
    }
    public object[] instantiationData { get; internal set; }
    public bool isSceneView => id / 1000 == 0;
    public PhotonPlayer owner => ownerId == PhotonNetwork.player.ID ? PhotonNetwork.player : null;
    // A view whose owner is not in the room (or the scene's) belongs to the master client.
    public bool isMine => owner != null || PhotonNetwork.isMasterClient;

    public static PhotonView Get(Component component) => component.GetComponent<PhotonView>();

    public static PhotonView Find(int viewID) =>
        PhotonNetwork.views.TryGetValue(viewID, out PhotonView v) && v != null ? v : null;

    public void RPC(string methodName, PhotonTargets target, params object[] parameters) =>
        PhotonNetwork.RPC(this, methodName, target, parameters ?? new object[0]);

    internal void Setup(int viewId, object[] data)
    {
        viewID = viewId;
        instantiationData = data;
        Register();
    }

    internal void Serialize()
    {
        var stream = new PhotonStream(isMine);
        var info = new PhotonMessageInfo(PhotonNetwork.player, PhotonNetwork.time, this);
        foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
        {
            MethodInfo m = PhotonNetwork.FindMethod(mb.GetType(), "OnPhotonSerializeView", new object[] { stream, info }, false, out _);
            if (m != null) PhotonNetwork.Invoke(m, mb, new object[] { stream, info });
        }
    }

    void Awake() { awake = true; Register(); }
    void OnDestroy() => Unregister();

    void Register() { if (id != 0) PhotonNetwork.views[id] = this; }
    void Unregister()
    {
        if (id != 0 && PhotonNetwork.views.TryGetValue(id, out PhotonView v) && ReferenceEquals(v, this)) PhotonNetwork.views.Remove(id);
    }

    public override string ToString() => $"View {id} on {(gameObject != null ? gameObject.name : "null")}{(isSceneView ? " (scene)" : "")}";
}

public class PhotonTransformView : MonoBehaviour
{
    // The values feed the remote copies' extrapolation; with no peers there are none to feed.
    public void SetSynchronizedValues(Vector3 speed, float turnSpeed)
    {
    }
}
