// Stand-in for PUN classic (Photon Unity Networking) and its room server (not the real ones):
// one in-process client. Connection, lobby and room callbacks are sent by name to every active
// MonoBehaviour on the next frame, as PUN sends them; rooms live in PhotonServer below; RPCs run at
// once on this client for All and MasterClient (when master) and reach nobody for Others, since no
// remote client runs here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// Imitates PUN classic for one in-process client: PhotonNetwork keeps the connection, lobby and
/// room state, the rooms live in PhotonServer's list, and most callbacks reach scripts by name
/// through Engine one frame after the call. Entering a room gives the local player that room's next
/// actor number, and the master client is the player with the lowest number. RPCs are found by
/// reflection on the view's components and invoked at once, with enum parameters filled from their
/// numbers. A raised event reaches only the room's plug-ins, and GameRoomPlugin posts event 0 as a
/// match record. PhotonTargets here lacks PUN's buffered and via-server targets.
/// </summary>
public enum PhotonTargets { All, Others, MasterClient }

public enum DisconnectCause { DisconnectByServerTimeout }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class PhotonPlayer
{
    public int ID { get; internal set; } = -1;
    public string NickName { get; set; } = "";
    public string UserId { get; set; }
    public bool IsLocal { get; internal set; }
    public bool IsMasterClient => PhotonNetwork.room != null && PhotonNetwork.room.MasterId == ID;
    public override string ToString() => "#" + ID + " '" + NickName + "'";
}

public class PhotonMessageInfo
{
    public PhotonMessageInfo(PhotonPlayer sender, PhotonView view) { this.sender = sender; photonView = view; }
    public PhotonPlayer sender { get; }
    public PhotonView photonView { get; }
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class RoomOptions
{
    public bool IsOpen { get; set; } = true;
    public bool IsVisible { get; set; } = true;
    public byte MaxPlayers { get; set; }
    public string[] Plugins { get; set; }
    public Hashtable CustomRoomProperties { get; set; }
    public string[] CustomRoomPropertiesForLobby { get; set; }
}

public class RaiseEventOptions { }

/// <summary>A room as listed in the lobby: only the properties the room lists for the lobby.</summary>
public class RoomInfo
{
    public string Name { get; protected set; }
    public virtual Hashtable CustomProperties { get; protected set; } = new Hashtable();
    public bool IsOpen { get; set; }
    public virtual int PlayerCount { get; protected set; }
    public virtual int MaxPlayers { get; protected set; }
    internal RoomInfo() { }
    internal static RoomInfo ListedFrom(Room room)
    {
        var info = new RoomInfo { Name = room.Name, IsOpen = room.IsOpen, PlayerCount = room.PlayerCount, MaxPlayers = room.MaxPlayers };
        foreach (var key in room.LobbyProperties)
            if (room.CustomProperties.ContainsKey(key)) info.CustomProperties[key] = room.CustomProperties[key];
        return info;
    }
}

/// <summary>A room on the server stand-in; PhotonNetwork.room is the one this client is in.</summary>
public class Room : RoomInfo
{
    internal readonly List<PhotonPlayer> Players = new List<PhotonPlayer>();
    internal string[] LobbyProperties = new string[0];
    internal string[] Plugins = new string[0];
    internal int nextActor = 1;
    public bool IsVisible { get; set; } = true;
    public override int PlayerCount => Players.Count;
    public new int MaxPlayers { get; internal set; }
    internal int MasterId => Players.Count == 0 ? -1 : Players.Min(p => p.ID);

    internal Room(string name, RoomOptions options)
    {
        Name = name;
        IsOpen = options.IsOpen;
        IsVisible = options.IsVisible;
        MaxPlayers = options.MaxPlayers;
        Plugins = options.Plugins ?? new string[0];
        LobbyProperties = options.CustomRoomPropertiesForLobby ?? new string[0];
        if (options.CustomRoomProperties != null)
            foreach (var pair in options.CustomRoomProperties)
                CustomProperties[pair.Key] = pair.Value is Enum e ? Convert.ToInt32(e) : pair.Value; // sent as numbers
    }
}

public static class PhotonNetwork
{
    public delegate void EventCallback(byte eventCode, object content, int senderId);

    public static event EventCallback OnEventCall;
    public static PhotonPlayer player { get; private set; } = new PhotonPlayer { IsLocal = true };
    public static Room room { get; private set; }
    public static bool connected { get; private set; }
    public static bool insideLobby { get; private set; }
    /// <summary>False from LeaveRoom on; room itself stays until the server has answered (OnLeftRoom).</summary>
    public static bool inRoom => room != null && !leaving;
    public static bool isMasterClient => player.IsMasterClient;
    public static PhotonPlayer masterClient => room?.Players.FirstOrDefault(p => p.ID == room.MasterId);
    public static bool automaticallySyncScene { get; set; }
    /// <summary>
    /// A fixed text in this stub, where PUN gives the address of the server it is connected to.
    /// </summary>
    public static string ServerAddress => connected ? "127.0.0.1:5055 (stand-in)" : "";

    static readonly List<GameObject> instantiated = new List<GameObject>();
    static int lastViewId;
    static bool leaving;

    internal static void Reset()
    {
        player = new PhotonPlayer { IsLocal = true };
        room = null; connected = false; insideLobby = false; leaving = false; OnEventCall = null;
        instantiated.Clear(); lastViewId = 0;
    }

    static void Callback(string name, object arg = null) => Engine.NextFrame(() => Engine.Broadcast(name, arg));

    /// <summary>
    /// The game version is ignored here, where PUN uses it to keep clients of different versions
    /// apart; the stub always succeeds and joins the lobby on the next frame.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        Engine.NextFrame(() =>
        {
            connected = true;
            Engine.Broadcast("OnConnectedToPhoton");
            insideLobby = true;
            Engine.Broadcast("OnJoinedLobby");
        });
        return true;
    }

    public static bool Reconnect() => ConnectUsingSettings("");

    internal static void ConnectionLost(DisconnectCause cause)
    {
        if (!connected) return;
        bool wasInRoom = room != null;
        LeaveRoomState();
        connected = false;
        insideLobby = false;
        Engine.Broadcast("OnConnectionFail", cause);
        if (wasInRoom) Engine.Broadcast("OnLeftRoom");
        Engine.Broadcast("OnDisconnectedFromPhoton");
    }

    public static RoomInfo[] GetRoomList() =>
        insideLobby ? PhotonServer.Rooms.Where(r => r.IsVisible && r != room).Select(RoomInfo.ListedFrom).ToArray() : new RoomInfo[0];

    public static bool JoinRoom(string roomName)
    {
        var target = PhotonServer.Rooms.FirstOrDefault(r => r.Name == roomName);
        if (!connected || room != null) return false;
        if (target == null || !target.IsOpen || target.PlayerCount >= target.MaxPlayers && target.MaxPlayers > 0)
        {
            Callback("OnPhotonJoinRoomFailed", new object[] { (short)32758, "Game does not exist or is full" });
            return true;
        }
        Enter(target, false);
        return true;
    }

    /// <summary>
    /// The lobby argument is ignored here, where PUN creates the new room in that lobby.
    /// </summary>
    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!connected || room != null) return false;
        var target = PhotonServer.Rooms.FirstOrDefault(r => r.Name == roomName);
        bool created = target == null;
        if (created) PhotonServer.Rooms.Add(target = new Room(roomName, roomOptions ?? new RoomOptions()));
        Enter(target, created);
        return true;
    }

    static void Enter(Room target, bool created)
    {
        insideLobby = false;
        player.ID = target.nextActor++;
        target.Players.Add(player);
        room = target;
        Engine.NextFrame(() =>
        {
            if (created) Engine.Broadcast("OnCreatedRoom");
            Engine.Broadcast("OnJoinedRoom");
        });
    }

    public static bool LeaveRoom()
    {
        if (!inRoom) return false;
        leaving = true;
        Engine.NextFrame(() =>
        {
            LeaveRoomState();
            Engine.Broadcast("OnLeftRoom");
            if (!connected) return;
            insideLobby = true;
            Engine.Broadcast("OnJoinedLobby");
        });
        return true;
    }

    static void LeaveRoomState()
    {
        if (room == null) return;
        foreach (var go in instantiated) if (go) UnityEngine.Object.Destroy(go);
        instantiated.Clear();
        room.Players.Remove(player);
        if (room.PlayerCount == 0) PhotonServer.Rooms.Remove(room);
        room = null;
        leaving = false;
        player.ID = -1;
    }

    /// <summary>Goes through SceneManager, as PUN does.</summary>
    public static void LoadLevel(string levelName) => UnityEngine.SceneManagement.SceneManager.LoadScene(levelName);

    /// <summary>
    /// The group argument is ignored here, where PUN uses it as the interest group for the object's
    /// messages.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        if (room == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + (connected ? "JoinedLobby" : "Disconnected"));
            return null;
        }
        var prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
            return null;
        }
        var go = UnityEngine.Object.Instantiate(prefab, position, rotation);
        var view = go.GetComponent<PhotonView>();
        if (view != null) { view.viewID = player.ID * 1000 + ++lastViewId; view.ownerId = player.ID; }
        instantiated.Add(go);
        go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(player, view));
        return go;
    }

    public static void DestroyPlayerObjects(PhotonPlayer targetPlayer)
    {
        foreach (var go in instantiated.ToList())
            if (go && go.GetComponent<PhotonView>()?.ownerId == targetPlayer.ID) { UnityEngine.Object.Destroy(go); instantiated.Remove(go); }
    }

    /// <summary>Sends to the other clients (none here) and to the room's server plug-ins.</summary>
    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        if (room == null) return false;
        if (room.Plugins.Contains("GameRoomPlugin")) GameRoomPlugin.OnRaiseEvent(room, eventCode, eventContent);
        return true;
    }

    internal static void ExecuteRpc(PhotonView view, string methodName, object[] args)
    {
        var info = new PhotonMessageInfo(player, view);
        bool foundName = false;
        foreach (var mb in view.GetComponents<MonoBehaviour>())
            foreach (var m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (m.Name != methodName || m.GetCustomAttribute<PunRPC>() == null) continue;
                foundName = true;
                var ps = m.GetParameters();
                bool withInfo = ps.Length > 0 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo);
                int count = withInfo ? ps.Length - 1 : ps.Length;
                if (count != args.Length || !TypesMatch(ps, args)) continue;
                var call = new object[ps.Length];
                for (int i = 0; i < args.Length; i++)
                    call[i] = ps[i].ParameterType.IsEnum && args[i] != null && !(args[i] is Enum) ? Enum.ToObject(ps[i].ParameterType, args[i]) : args[i];
                if (withInfo) call[ps.Length - 1] = info;
                try { m.Invoke(mb, call); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                return;
            }
        Debug.LogError(foundName
            ? "PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" that takes " + args.Length + " argument(s): " + string.Join(", ", args.Select(a => a?.GetType().Name ?? "null"))
            : "PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" marked with the [PunRPC](C#) or @PunRPC(JS) property! Args: " + string.Join(", ", args.Select(a => a?.GetType().Name ?? "null")));
    }

    /// <summary>As PUN checks: each argument fits its parameter, or is the underlying number of an enum parameter.</summary>
    static bool TypesMatch(ParameterInfo[] ps, object[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == null) continue;
            var type = ps[i].ParameterType;
            var argType = args[i].GetType();
            if (!type.IsAssignableFrom(argType) && !(type.IsEnum && Enum.GetUnderlyingType(type).IsAssignableFrom(argType))) return false;
        }
        return true;
    }
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    public int viewID;
    public int ownerId;
    public PhotonPlayer owner => PhotonNetwork.room?.Players.FirstOrDefault(p => p.ID == ownerId);
    public bool isMine => ownerId == 0 ? PhotonNetwork.isMasterClient || !PhotonNetwork.inRoom : ownerId == PhotonNetwork.player.ID;

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!PhotonNetwork.inRoom)
        {
            Debug.LogWarning("RPC method '" + methodName + "' not sent. Client is not in a room.");
            return;
        }
        bool local = target == PhotonTargets.All || target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient;
        if (local) PhotonNetwork.ExecuteRpc(this, methodName, parameters ?? new object[0]);
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    /// <summary>PUN's callbacks, all empty and virtual; the stand-in sends them by name.</summary>
    public class PunBehaviour : MonoBehaviour
    {
        /// <summary>
        /// PUN's PunBehaviour also declares OnPhotonJoinRoomFailed, which is missing here, so a
        /// script must declare that method itself to receive the failure that JoinRoom broadcasts
        /// by name.
        /// </summary>
        public virtual void OnConnectedToPhoton() { }
        public virtual void OnConnectionFail(DisconnectCause cause) { }
        public virtual void OnFailedToConnectToPhoton(DisconnectCause cause) { }
        public virtual void OnDisconnectedFromPhoton() { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnLeftLobby() { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
        public virtual void OnPhotonMaxCccuReached() { }
    }
}

/// <summary>
/// Stand-in for the Photon room server (not the real one). It keeps the rooms, and takes a test's
/// own calls: a room made by another client, a remote player joining or leaving, a lost connection.
/// </summary>
public static class PhotonServer
{
    internal static readonly List<Room> Rooms = new List<Room>();

    public static void Reset()
    {
        Rooms.Clear();
        PhotonNetwork.Reset();
        PhotonVoiceNetwork.Reset();
    }

    /// <summary>A room another client created and is waiting in, listed in the lobby with the given properties.</summary>
    public static void AddRoom(string name, RoomOptions options, int remotePlayers = 1)
    {
        var room = new Room(name, options);
        for (int i = 0; i < remotePlayers; i++) room.Players.Add(new PhotonPlayer { ID = room.nextActor++, NickName = "Remote" + (i + 1) });
        Rooms.Add(room);
    }

    /// <summary>A remote player joins the room this client is in.</summary>
    public static PhotonPlayer AddRemotePlayer(string nickName)
    {
        var room = PhotonNetwork.room;
        var p = new PhotonPlayer { ID = room.nextActor++, NickName = nickName };
        room.Players.Add(p);
        Engine.NextFrame(() => Engine.Broadcast("OnPhotonPlayerConnected", p));
        return p;
    }

    /// <summary>A remote player leaves the room this client is in.</summary>
    public static void DropRemotePlayer(int id)
    {
        var p = PhotonNetwork.room.Players.First(x => x.ID == id && !x.IsLocal);
        PhotonNetwork.room.Players.Remove(p);
        Engine.NextFrame(() => Engine.Broadcast("OnPhotonPlayerDisconnected", p));
    }

    /// <summary>The connection to the server drops.</summary>
    public static void DropConnection() => Engine.NextFrame(() => PhotonNetwork.ConnectionLost(DisconnectCause.DisconnectByServerTimeout));
}

/// <summary>
/// Stand-in for the game's room plug-in on the Photon server: a match record raised as event 0
/// (JSON bytes) is posted to the game server's record route (GAME_API_URL + "api/serv/record").
/// </summary>
public static class GameRoomPlugin
{
    internal static void OnRaiseEvent(Room room, byte code, object content)
    {
        if (code != 0 || !(content is byte[] json)) return;
        var url = Environment.GetEnvironmentVariable("GAME_API_URL");
        if (string.IsNullOrEmpty(url)) { Debug.LogError("GameRoomPlugin: GAME_API_URL is not set; match record of " + room.Name + " dropped"); return; }
        var request = new UnityEngine.Networking.UnityWebRequest
        {
            url = url.TrimEnd('/') + "/api/serv/record",
            method = "POST",
            uploadHandler = new UnityEngine.Networking.UploadHandlerRaw(json),
            downloadHandler = new UnityEngine.Networking.DownloadHandlerBuffer()
        };
        request.SetRequestHeader("Content-Type", "application/json");
        request.SendWebRequest();
    }
}
