// Stand-in for Unity's legacy networking (Network, NetworkView, RPC). One process is one phone: nothing is dialled. The
// other phone is put on the stand-in LAN by the host or a test (OtherPhone), and RPCs can be
// handed in as if they came from it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum NetworkPeerType { Disconnected, Server, Client, Connecting }
    public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }
    public enum NetworkConnectionError { NoError, ConnectionFailed }

    public struct NetworkPlayer
    {
        public string ipAddress;
        public NetworkPlayer(string ipAddress) { this.ipAddress = ipAddress; }
    }

    /// <summary>The other phone on the stand-in LAN, as the host or a test puts it there.</summary>
    public static class OtherPhone
    {
        internal static int hostingPort = -1;
        internal static string network;
        internal static string[] hostedObjects = new string[0];
        internal static bool joined;

        /// <summary>What this phone sent to the other phone: "method(arg, ...)".</summary>
        public static readonly List<string> Received = new List<string>();

        /// <summary>The other phone, on its Wi-Fi network, runs a server on the port, having instantiated these Resources over the network.</summary>
        public static void Hosts(string wifiNetwork, int port, params string[] networkInstantiated)
        {
            network = wifiNetwork;
            hostingPort = port;
            hostedObjects = networkInstantiated;
        }

        /// <summary>The other phone connects to this phone's server.</summary>
        public static void Joins() { joined = true; }

        /// <summary>The other phone calls an RPC on this phone's networked object with that view id.</summary>
        public static void SendsRPC(int viewID, string method, params object[] args)
        {
            NetworkView view = EngineHost.SceneObjects().SelectMany(g => g.GetComponents<NetworkView>()).First(v => v.viewID == viewID);
            view.CallHere(method, args);
        }

        internal static void Reset()
        {
            hostingPort = -1; network = null; hostedObjects = new string[0]; joined = false; Received.Clear();
            Network.peerTypeField = NetworkPeerType.Disconnected;
            Network.nextViewID = 1;
        }
    }

    public static class Network
    {
        internal static NetworkPeerType peerTypeField;
        internal static int nextViewID = 1;

        public static NetworkPeerType peerType { get { return peerTypeField; } }

        /// <summary>The other phones connected to this one.</summary>
        public static NetworkPlayer[] connections
        {
            get
            {
                if (peerTypeField == NetworkPeerType.Client) return new[] { new NetworkPlayer("server") };
                if (peerTypeField == NetworkPeerType.Server && OtherPhone.joined) return new[] { new NetworkPlayer("client") };
                return new NetworkPlayer[0];
            }
        }

        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            peerTypeField = NetworkPeerType.Server;
            return NetworkConnectionError.NoError;
        }

        /// <summary>Joins the other phone's server when this phone has joined its network and it serves that port; its networked objects then arrive here.</summary>
        public static NetworkConnectionError Connect(string[] IPs, int remotePort)
        {
            if (peerTypeField != NetworkPeerType.Disconnected) return NetworkConnectionError.NoError;
            if (OtherPhone.hostingPort != remotePort || com.pgbrain.easylan.HotSpotSection.Joined != OtherPhone.network) return NetworkConnectionError.ConnectionFailed;
            peerTypeField = NetworkPeerType.Client;
            foreach (string path in OtherPhone.hostedObjects)
            {
                var prefab = (GameObject)Resources.Load(path);
                GameObject go = Object.Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
                foreach (NetworkView v in go.GetComponentsInChildren<NetworkView>(true)) v.viewID = nextViewID++;
            }
            return NetworkConnectionError.NoError;
        }

        public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
        {
            Object copy = Object.Instantiate(prefab, position, rotation);
            GameObject go = copy is Component c ? c.gameObject : (GameObject)copy;
            foreach (NetworkView v in go.GetComponentsInChildren<NetworkView>(true)) v.viewID = nextViewID++;
            OtherPhone.Received.Add("Instantiate(" + prefab.name + ")");
            return copy;
        }
    }

    public class NetworkView : Behaviour
    {
        public int viewID { get; internal set; }

        public void RPC(string name, RPCMode mode, params object[] args)
        {
            bool here = mode == RPCMode.All || mode == RPCMode.AllBuffered || (mode == RPCMode.Server && Network.peerType == NetworkPeerType.Server);
            bool there = mode != RPCMode.Server || Network.peerType != NetworkPeerType.Server;
            if (there && Network.connections.Length > 0) OtherPhone.Received.Add(name + "(" + string.Join(", ", args) + ")");
            if (here) CallHere(name, args);
        }

        internal void CallHere(string name, object[] args)
        {
            foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = mb.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m != null && m.GetCustomAttribute<RPC>() != null) EngineHost.Guard(mb, name, () => m.Invoke(mb, args));
            }
        }
    }
}
