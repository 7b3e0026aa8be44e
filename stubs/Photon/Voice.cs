// Stand-in for Photon Voice and the ExitGames client types (not the real ones): the voice client's
// audio groups and state, the recorder's Transmit switch, a speaker that never plays (no remote
// voice here), the settings component, and Photon's Hashtable. No audio device is opened.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's Hashtable: a missing key reads as null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => TryGetValue(key, out var v) ? v : null;
            set => base[key] = value;
        }
    }
}

namespace ExitGames.Client.Photon.LoadBalancing
{
    public enum ClientState { ConnectedToMaster, Joined, Disconnected }
}

public class PhotonVoiceClient
{
    /// <summary>The groups this client listens to.</summary>
    public readonly HashSet<byte> Groups = new HashSet<byte>();
    byte globalGroup;

    /// <summary>Setting it also listens to that group, as Photon Voice does.</summary>
    public byte GlobalAudioGroup
    {
        get => globalGroup;
        set { globalGroup = value; Groups.Add(value); }
    }

    /// <summary>An empty array to remove leaves every group; null changes nothing.</summary>
    public bool ChangeAudioGroups(byte[] groupsToRemove, byte[] groupsToAdd)
    {
        if (groupsToRemove != null)
        {
            if (groupsToRemove.Length == 0) Groups.Clear();
            foreach (var g in groupsToRemove) Groups.Remove(g);
        }
        if (groupsToAdd != null) foreach (var g in groupsToAdd) Groups.Add(g);
        return true;
    }
}

public static class PhotonVoiceNetwork
{
    public static PhotonVoiceClient Client { get; private set; } = new PhotonVoiceClient();

    /// <summary>The voice client follows the room connection: joined while in a room.</summary>
    public static ExitGames.Client.Photon.LoadBalancing.ClientState ClientState =>
        PhotonNetwork.inRoom ? ExitGames.Client.Photon.LoadBalancing.ClientState.Joined
        : PhotonNetwork.connected ? ExitGames.Client.Photon.LoadBalancing.ClientState.ConnectedToMaster
        : ExitGames.Client.Photon.LoadBalancing.ClientState.Disconnected;

    internal static void Reset() => Client = new PhotonVoiceClient();
}

public class PhotonVoiceSettings : UnityEngine.MonoBehaviour
{
    public bool AutoConnect = true;
}

public class PhotonVoiceRecorder : UnityEngine.MonoBehaviour
{
    /// <summary>True while the player's voice is sent.</summary>
    public bool Transmit;
}

public class PhotonVoiceSpeaker : UnityEngine.MonoBehaviour
{
    /// <summary>No remote voice reaches this client, so nothing ever plays.</summary>
    public bool IsPlaying => false;
}
