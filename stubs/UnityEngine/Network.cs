// Stand-in for the engine's legacy networking (Network, NetworkView RPCs, MasterServer): the devices
// of one process are the machines of one network and nothing leaves the process; a message sent to
// another device is delivered at the start of that device's next frame. No engine code.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum RPCMode { Server, Others, All }

    public enum NetworkDisconnection { LostConnection, Disconnected }

    public struct NetworkPlayer
    {
        readonly int id;
        internal NetworkPlayer(int id) { this.id = id; }
        /// <summary>
        /// A fixed loopback address and a port built from the player number, unlike Unity, which
        /// reports the player's real address and port.
        /// </summary>
        public string ipAddress { get { return "127.0.0.1"; } }
        public int port { get { return 25000 + id; } }
        public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.id == b.id; }
        public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.id != b.id; }
        public override bool Equals(object other) { return other is NetworkPlayer p && p.id == id; }
        public override int GetHashCode() { return id; }
        public override string ToString() { return id.ToString(); }
    }

    public class HostData
    {
        public string gameName;
        public int connectedPlayers, playerLimit;
        internal string type;
        internal Device server;
    }

    // One device's side of the network.
    class Peer
    {
        public Device server;
        public bool isServer;
        public int maxConnections, nextPlayer;
        public NetworkPlayer player;
        public readonly List<Device> clients = new List<Device>();
        public readonly List<Spawned> kept = new List<Spawned>();
        public HostData[] hostList = new HostData[0];

        public void Reset()
        {
            server = null;
            isServer = false;
            clients.Clear();
            kept.Clear();
        }
    }

    class Spawned
    {
        public Object prefab;
        public Vector3 position;
        public Quaternion rotation;
        public int viewID;
        public Device owner;
        public NetworkPlayer player;
    }

    public class NetworkView : Behaviour
    {
        internal int viewID;
        internal Device owner;
        internal NetworkPlayer? ownerPlayer;

        public NetworkView()
        {
            Device d = Device.Current;
            if (d != null && d.building) viewID = ++d.sceneViews;
        }

        // Scene views belong to the server; not connected, every view is mine.
        public bool isMine
        {
            get
            {
                Device d = gameObject.device;
                if (d.peer.server == null) return true;
                return owner == null ? d.peer.isServer : owner == d;
            }
        }

        public void RPC(string name, RPCMode mode, params object[] args)
        {
            Device me = gameObject.device;
            bool connected = me.peer.server != null;
            if (mode == RPCMode.All || mode == RPCMode.Server && (me.peer.isServer || !connected)) Network.Call(gameObject, name, args);
            if (!connected) return;
            if (mode != RPCMode.Server) foreach (Device d in Network.Others(me)) Network.Send(d, viewID, name, args);
            else if (!me.peer.isServer) Network.Send(me.peer.server, viewID, name, args);
        }

        public void RPC(string name, NetworkPlayer target, params object[] args)
        {
            foreach (Device d in Network.Others(gameObject.device))
                if (d.peer.player == target) Network.Send(d, viewID, name, args);
        }
    }

    public static class Network
    {
        static int lastViewID = 1000;

        static Peer Me { get { return Device.Current.peer; } }
        public static bool isServer { get { return Me.isServer; } }
        public static bool isClient { get { return Me.server != null && !Me.isServer; } }
        public static NetworkPlayer player { get { return Me.player; } }
        public static int maxConnections { get { return Me.maxConnections; } set { Me.maxConnections = value; } }

        public static NetworkPlayer[] connections
        {
            get
            {
                if (isServer) return Me.clients.ConvertAll(c => c.peer.player).ToArray();
                return isClient ? new[] { Me.server.peer.player } : new NetworkPlayer[0];
            }
        }

        /// <summary>
        /// Always false in this stub, whereas Unity reports whether the machine has a public IP
        /// address.
        /// </summary>
        public static bool HavePublicAddress() { return false; }

        /// <summary>
        /// The port and NAT flag are ignored here, while Unity opens a listening socket on
        /// listenPort.
        /// </summary>
        public static void InitializeServer(int connections, int listenPort, bool useNat)
        {
            Device me = Device.Current;
            me.peer.Reset();
            me.peer.server = me;
            me.peer.isServer = true;
            me.peer.maxConnections = connections;
            me.peer.player = new NetworkPlayer(0);
            me.peer.nextPlayer = 1;
            me.Broadcast("OnServerInitialized");
        }

        public static void Connect(HostData host)
        {
            Device me = Device.Current, server = host.server;
            Peer sp = server.peer;
            // A refused connection only writes a log line here; Unity sends OnFailedToConnect to
            // the client's scripts instead.
            if (!server.Running || !sp.isServer || sp.clients.Count >= sp.maxConnections)
            {
                Debug.Log("Failed to connect to " + host.gameName + ": the server is full or gone");
                return;
            }
            NetworkPlayer joined = new NetworkPlayer(sp.nextPlayer++);
            me.peer.Reset();
            me.peer.server = server;
            me.peer.player = joined;
            sp.clients.Add(me);
            server.inbox.Enqueue(() => server.Broadcast("OnPlayerConnected", joined));
            me.inbox.Enqueue(() =>
            {
                foreach (Spawned s in sp.kept.ToArray()) Spawn(s);
                me.Broadcast("OnConnectedToServer");
            });
        }

        /// <summary>
        /// The group argument is ignored in this stub, while Unity tags the instantiation messages
        /// with it.
        /// </summary>
        public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
        {
            Device me = Device.Current;
            var s = new Spawned { prefab = prefab, position = position, rotation = rotation, viewID = ++lastViewID, owner = me, player = me.peer.player };
            Object made = Spawn(s);
            if (me.peer.isServer) me.peer.kept.Add(s);
            foreach (Device d in Others(me))
            {
                Device target = d;
                target.inbox.Enqueue(() =>
                {
                    Spawn(s);
                    if (target.peer.isServer) target.peer.kept.Add(s);
                });
            }
            return made;
        }

        static Object Spawn(Spawned s)
        {
            var go = (GameObject)Object.Instantiate(s.prefab, s.position, s.rotation);
            NetworkView view = go.networkView;
            view.viewID = s.viewID;
            view.owner = s.owner;
            view.ownerPlayer = s.player;
            return go;
        }

        public static void Disconnect()
        {
            Device me = Device.Current;
            Peer p = me.peer;
            if (p.server == null) return;
            if (p.isServer)
            {
                foreach (Device c in p.clients.ToArray()) Drop(me, c, false);
                me.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
                p.Reset();
            }
            else
            {
                Device server = p.server;
                server.peer.clients.Remove(me);
                NetworkPlayer left = p.player;
                server.inbox.Enqueue(() => server.Broadcast("OnPlayerDisconnected", left));
                p.Reset();
                me.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
            }
        }

        /// <summary>
        /// sendDisconnectionNotification is ignored here: the dropped client is always told on its
        /// next frame, whereas Unity drops the connection without that notice when the flag is
        /// false.
        /// </summary>
        public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
        {
            foreach (Device c in Me.clients.ToArray()) if (c.peer.player == target) Drop(Device.Current, c, true);
        }

        static void Drop(Device server, Device client, bool tellServer)
        {
            NetworkPlayer left = client.peer.player;
            server.peer.clients.Remove(client);
            client.peer.Reset();
            client.inbox.Enqueue(() => client.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected));
            if (tellServer) server.inbox.Enqueue(() => server.Broadcast("OnPlayerDisconnected", left));
        }

        public static void RemoveRPCs(NetworkPlayer target)
        {
            Me.kept.RemoveAll(s => s.player == target);
        }

        // Destroys the objects that player instantiated, here at once and on the others next frame.
        public static void DestroyPlayerObjects(NetworkPlayer target)
        {
            DestroyOwned(Device.Current, target);
            foreach (Device d in Others(Device.Current))
            {
                Device other = d;
                other.inbox.Enqueue(() => DestroyOwned(other, target));
            }
        }

        static void DestroyOwned(Device d, NetworkPlayer target)
        {
            foreach (Component c in d.components.ToArray())
                if (c is NetworkView v && v.ownerPlayer == target) Object.Destroy(v.gameObject);
        }

        // The devices this one reaches: a server its clients; a client the server and its other clients.
        internal static List<Device> Others(Device me)
        {
            var others = new List<Device>();
            Peer p = me.peer;
            if (p.isServer) others.AddRange(p.clients);
            else if (p.server != null)
            {
                others.Add(p.server);
                others.AddRange(p.server.peer.clients.FindAll(c => c != me));
            }
            return others;
        }

        internal static void Send(Device target, int viewID, string name, object[] args)
        {
            target.inbox.Enqueue(() =>
            {
                foreach (Component c in target.components)
                    if (c is NetworkView v && v.viewID == viewID) { Call(v.gameObject, name, args); return; }
                Debug.Log("RPC " + name + " dropped: no view " + viewID);
            });
        }

        // Runs the [RPC] methods of that name on every behaviour of the object.
        internal static void Call(GameObject go, string name, object[] args)
        {
            foreach (Component c in go.components.ToArray())
            {
                MethodInfo m = Device.Method(c.GetType(), name);
                if (m != null && m.IsDefined(typeof(RPCAttribute))) Device.Send(c, name, args);
            }
        }
    }

    public static class MasterServer
    {
        internal static readonly List<HostData> hosts = new List<HostData>();

        /// <summary>
        /// Unity raises OnMasterServerEvent with RegistrationSucceeded once registered; this stub
        /// only adds the entry and sends no event.
        /// </summary>
        public static void RegisterHost(string gameTypeName, string gameName)
        {
            UnregisterHost();
            hosts.Add(new HostData { type = gameTypeName, gameName = gameName, server = Device.Current });
        }

        public static void UnregisterHost() { hosts.RemoveAll(h => h.server == Device.Current); }

        // The list holds the hosts of that type as they are at request time.
        public static void RequestHostList(string gameTypeName)
        {
            Device.Current.peer.hostList = hosts.FindAll(h => h.type == gameTypeName).ConvertAll(h => new HostData
            {
                gameName = h.gameName,
                connectedPlayers = h.server.peer.clients.Count + 1,
                playerLimit = h.server.peer.maxConnections + 1,
                server = h.server
            }).ToArray();
        }

        public static HostData[] PollHostList() { return Device.Current.peer.hostList; }

        public static void ClearHostList() { Device.Current.peer.hostList = new HostData[0]; }
    }
}
