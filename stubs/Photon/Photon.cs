// Stand-in for Photon Unity Networking (PUN), the multiplayer service: a plain stand-in written from what the game's scripts call. Offline unless PhotonNetwork.connected is set; RPCs go to the other views of this process that share a viewID.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public enum PhotonTargets
{
    All,
    Others
}

public class PhotonPlayer
{
    public PhotonPlayer(int id)
    {
    }
}

public static class PhotonNetwork
{
    public static bool connected;
    public static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    static int lastViewID = 1000;

    public static void RegisterPrefab(string name, GameObject prefab)
    {
        prefabs[name] = prefab;
    }

    public static void Disconnect()
    {
        connected = false;
    }

    /// <summary>
    /// Unlike PUN, which loads the prefab from a Resources folder and needs a joined room, this
    /// takes it from prefabs in any state, throws on an unknown name and ignores group.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        GameObject copy = (GameObject)UnityEngine.Object.Instantiate(prefabs[prefabName], position, rotation);
        PhotonView view = copy.GetComponent<PhotonView>();
        if (view != null)
        {
            lastViewID++;
            view.viewID = lastViewID;
            view.isMine = true;
        }
        return copy;
    }

    // For tests: a new player joins, every active MonoBehaviour hears OnPhotonPlayerConnected.
    public static void Join(PhotonPlayer player)
    {
        Engine.SendMessageToAll("OnPhotonPlayerConnected", player);
    }
}

public class PhotonView : MonoBehaviour
{
    public int viewID;
    public bool isMine;

    public void RPC(string methodName, PhotonTargets target, params object[] args)
    {
        Send(methodName, target == PhotonTargets.All, args);
    }

    /// <summary>
    /// Ignores player and reaches every other view with this viewID; PUN sends only to that player.
    /// </summary>
    public void RPC(string methodName, PhotonPlayer player, params object[] args)
    {
        Send(methodName, false, args);
    }

    void Send(string methodName, bool includeSelf, object[] args)
    {
        foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType<PhotonView>())
        {
            if (view.viewID != viewID || !view.gameObject.activeInHierarchy)
                continue;
            if (view == this && !includeSelf)
                continue;
            foreach (MonoBehaviour behaviour in view.GetComponents<MonoBehaviour>())
                Call(behaviour, methodName, args);
        }
    }

    static void Call(MonoBehaviour behaviour, string methodName, object[] args)
    {
        BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type type = behaviour.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (MethodInfo method in type.GetMethods(flags))
            {
                if (method.Name == methodName && method.IsDefined(typeof(PunRPC), false) && method.GetParameters().Length == args.Length)
                {
                    method.Invoke(behaviour, args);
                    return;
                }
            }
        }
    }
}
