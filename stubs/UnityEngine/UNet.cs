// Stand-in for UNET (UnityEngine.Networking): one process is one phone. StartHost makes it the
// server, StartClient a client; either clones playerPrefab as this phone's local player.
// [Command] and [ClientRpc] methods run as plain calls on this phone; OtherPlayer hands in the
// other phone's Command calls on the host and the host's ClientRpc calls on a client.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Networking.Match
{
}

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute { public string hook; }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class NetworkSettingsAttribute : Attribute { public int channel; public float sendInterval; }

    public class NetworkBehaviour : MonoBehaviour
    {
        [NonSerialized] internal bool localPlayer;

        /// <summary>This phone is the server: it started as host.</summary>
        public bool isServer { get { return NetworkManager.hosting; } }
        public bool isLocalPlayer { get { return localPlayer; } }
        public virtual void OnStartLocalPlayer() { }
    }

    /// <summary>Hook: the other phone's call reaches this phone: its [Command] on the host, the host's [ClientRpc] on a client.</summary>
    public static class OtherPlayer
    {
        public static void Calls(NetworkBehaviour target, string method, params object[] args)
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Type call = NetworkManager.hosting ? typeof(CommandAttribute) : typeof(ClientRpcAttribute);
            if (m.GetCustomAttribute(call) == null) throw new InvalidOperationException(method + " is no " + call.Name.Replace("Attribute", "") + " to this phone");
            EngineHost.Guard(target, method, () => m.Invoke(target, args));
        }
    }

    public class NetworkAnimator : Behaviour
    {
        [NonSerialized] public readonly List<int> autoSend = new List<int>();
        public void SetParameterAutoSend(int index, bool value) { if (value) autoSend.Add(index); }
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;
        internal static bool running, hosting;
        [NonSerialized] GameObject localPlayer;

        public string networkAddress = "localhost";
        public int networkPort = 7777;
        public GameObject playerPrefab;

        protected virtual void Awake()
        {
            if (singleton == null) singleton = this;
            DontDestroyOnLoad(gameObject);
        }

        public void StartHost() { Begin(true); }
        public void StartClient() { Begin(false); }
        public void StopHost()
        {
            running = hosting = false;
            if (localPlayer != null) Destroy(localPlayer);
        }

        void Begin(bool host)
        {
            running = true;
            hosting = host;
            SpawnPlayer();
        }

        /// <summary>Clones playerPrefab as this phone's local player.</summary>
        void SpawnPlayer()
        {
            if (playerPrefab == null || localPlayer != null) return;
            localPlayer = Instantiate(playerPrefab);
            foreach (NetworkBehaviour nb in localPlayer.GetComponentsInChildren<NetworkBehaviour>(true))
            {
                nb.localPlayer = true;
                EngineHost.Guard(nb, "OnStartLocalPlayer", nb.OnStartLocalPlayer);
            }
        }

        /// <summary>A new scene brings the local player back, as the server respawns it there.</summary>
        internal static void SceneLoaded()
        {
            if (running && singleton != null) singleton.SpawnPlayer();
        }

        internal static void Reset() { singleton = null; running = hosting = false; }
    }
}
