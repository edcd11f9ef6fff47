// Stand-in for PUN classic's PhotonNetwork (with NetworkingPeer and DisconnectCause): this player's connection to
// the Photon relay stand-in (PhotonRelay in Server.dll), offline mode, and the delivery of PUN callbacks and RPCs
// to the scene's behaviours. Values cross to the relay as plain data: enums as numbers, PhotonPlayer as actor ID,
// Hashtable as Dictionary<object, object>; they come back typed by the receiving method's parameters.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.StandIn;

/// <summary>
/// Imitates PUN classic's connection, room and RPC calls by talking to a relay and replaying its
/// replies as PUN callbacks one frame later. DisconnectCause holds only ExceptionOnConnect here,
/// unlike PUN's enum, which lists many causes.
/// </summary>
public enum DisconnectCause { ExceptionOnConnect }

public class FriendInfo
{
	public string Name { get; internal set; }
	public bool IsOnline { get; internal set; }
}

public class NetworkingPeer
{
	/// <summary>
	/// Sends nothing and always returns false in this stub; in PUN it flushes the peer's queued
	/// commands to the server and returns whether more remain to be sent.
	/// </summary>
	public bool SendOutgoingCommands()
	{
		return false;
	}
}

public static class PhotonNetwork
{
	enum State { Disconnected, Connecting, Master, Joining, Joined }
	enum LobbyState { None, Joining, In }

	static State state;
	static LobbyState lobbyState;
	static int peer, epoch, masterId;
	static string gameVersion;
	static bool offline;
	static Room current;
	static readonly SortedDictionary<int, PhotonPlayer> actors = new SortedDictionary<int, PhotonPlayer>();
	static PhotonPlayer[] playerListCache;
	static RoomInfo[] roomList;
	static readonly Queue<Action> incoming = new Queue<Action>();
	static readonly Dictionary<(Type, string), MethodInfo> callbacks = new Dictionary<(Type, string), MethodInfo>();
	static readonly Dictionary<Type, MethodInfo[]> rpcMethods = new Dictionary<Type, MethodInfo[]>();

	public static bool autoJoinLobby;
	public static bool isMessageQueueRunning;
	public static float BackgroundTimeout;
	public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();

	static PhotonNetwork()
	{
		Reset();
	}

	// Forgets this client's connection and state (between tests); also re-hooks the per-frame dispatch.
	public static void Reset()
	{
		Runtime.BeforeUpdate -= Update;
		Runtime.BeforeUpdate += Update;
		Drop();
		gameVersion = null;
		offline = false;
		incoming.Clear();
		lobby = TypedLobby.Default;
		player = new PhotonPlayer(-1, null);
		Friends = null;
		autoJoinLobby = true;
		isMessageQueueRunning = true;
		BackgroundTimeout = 60f;
	}

	public static PhotonPlayer player { get; private set; }
	public static TypedLobby lobby { get; private set; }
	public static List<FriendInfo> Friends { get; private set; }
	public static Room room { get { return current; } }
	public static bool connected { get { return offline || state >= State.Master; } }
	public static bool insideLobby { get { return !offline && state == State.Master && lobbyState == LobbyState.In; } }
	public static bool inRoom { get { return current != null && (offline || state == State.Joined); } }
	public static bool isMasterClient { get { return offline || (current != null && masterId == player.ID); } }

	public static PhotonPlayer masterClient
	{
		get
		{
			if (offline)
				return current != null ? player : null;
			actors.TryGetValue(masterId, out PhotonPlayer p);
			return p;
		}
	}

	public static PhotonPlayer[] playerList
	{
		get { return playerListCache ?? (playerListCache = actors.Values.ToArray()); }
	}

	public static string playerName
	{
		get { return player.name; }
		set
		{
			player.name = value;
			if (peer != 0)
				PhotonRelay.SetName(peer, value);
		}
	}

	public static bool offlineMode
	{
		get { return offline; }
		set
		{
			if (value == offline)
				return;
			if (value && connected)
			{
				Debug.LogError("Can't start OFFLINE mode while connected!");
				return;
			}
			if (peer != 0)
				PhotonRelay.Disconnect(peer);
			Drop();
			offline = value;
		}
	}

	public static RoomInfo[] GetRoomList()
	{
		return roomList;
	}

	/// <summary>
	/// No server settings are read here: the game version is kept only for Reconnect, and the relay
	/// is the only server. PUN takes the server address and app ID from its PhotonServerSettings
	/// asset.
	/// </summary>
	public static bool ConnectUsingSettings(string gameVersion)
	{
		PhotonNetwork.gameVersion = gameVersion;
		return Connect();
	}

	public static bool Reconnect()
	{
		if (gameVersion == null)
		{
			Debug.LogWarning("Reconnect() failed. It seems the client wasn't connected before?");
			return false;
		}
		return Connect();
	}

	static bool Connect()
	{
		offlineMode = false;
		if (state != State.Disconnected)
			return false;
		state = State.Connecting;
		if (!Runtime.Offline)
			peer = PhotonRelay.Connect(player.name);
		else
			incoming.Enqueue(() =>
			{
				if (state != State.Connecting || peer != 0)
					return;
				state = State.Disconnected;
				Send("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
			});
		return true;
	}

	public static void Disconnect()
	{
		if (offline)
		{
			offline = false;
			ClearRoom();
		}
		else if (state == State.Disconnected)
			return;
		else
		{
			if (peer != 0)
				PhotonRelay.Disconnect(peer);
			Drop();
		}
		incoming.Enqueue(() => Send("OnDisconnectedFromPhoton"));
	}

	public static bool FindFriends(string[] friendsToFind)
	{
		if (offline || state != State.Master || friendsToFind == null || friendsToFind.Length == 0)
			return false;
		string[] names = (string[])friendsToFind.Clone();
		bool[] online = PhotonRelay.FindFriends(names);
		incoming.Enqueue(() =>
		{
			Friends = names.Select((n, i) => new FriendInfo { Name = n, IsOnline = online[i] }).ToList();
			Send("OnUpdatedFriendList");
		});
		return true;
	}

	public static bool JoinLobby(TypedLobby typedLobby)
	{
		if (offline || state != State.Master)
			return false;
		typedLobby = typedLobby ?? TypedLobby.Default;
		if (lobbyState != LobbyState.None && typedLobby.Name == lobby.Name)
			return true;
		lobby = typedLobby;
		EnterLobby();
		return true;
	}

	public static bool CreateRoom(string roomName)
	{
		return CreateRoom(roomName, null, null);
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		roomOptions = roomOptions ?? new RoomOptions();
		if (!CanEnterRoom("CreateRoom"))
			return false;
		if (offline)
			EnterOffline(roomName, roomOptions, true);
		else
		{
			state = State.Joining;
			PhotonRelay.CreateRoom(peer, roomName, typedLobby == null || typedLobby.IsDefault ? null : typedLobby.Name,
				roomOptions.isOpen, roomOptions.isVisible, roomOptions.maxPlayers, Wire(roomOptions.customRoomProperties),
				roomOptions.customRoomPropertiesForLobby, player.name, Wire(player.customProperties));
		}
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (!CanEnterRoom("JoinRoom"))
			return false;
		if (offline)
			EnterOffline(roomName, new RoomOptions(), false);
		else
		{
			state = State.Joining;
			PhotonRelay.JoinRoom(peer, roomName, player.name, Wire(player.customProperties));
		}
		return true;
	}

	/// <summary>
	/// becomeInactive is ignored in this stub and the player always leaves for good; in PUN, true
	/// lets the actor stay in the room as inactive when the room keeps players for a time.
	/// </summary>
	public static bool LeaveRoom(bool becomeInactive = true)
	{
		if (!inRoom)
		{
			Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one.");
			return false;
		}
		if (!offline)
		{
			Pull();
			epoch++;
			PhotonRelay.LeaveRoom(peer);
			state = State.Master;
		}
		ClearRoom();
		incoming.Enqueue(() =>
		{
			Send("OnLeftRoom");
			if (!offline && state == State.Master)
				OnMaster();
		});
		return true;
	}

	public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
	{
		if (offline || state != State.Joined || masterClientPlayer == null)
			return false;
		PhotonRelay.SetMaster(peer, masterClientPlayer.ID);
		return true;
	}

	public static bool CloseConnection(PhotonPlayer kickPlayer)
	{
		if (!isMasterClient)
		{
			Debug.LogError("CloseConnection: Only the masterclient can kick another player.");
			return false;
		}
		if (kickPlayer == null)
		{
			Debug.LogError("CloseConnection: No such player connected!");
			return false;
		}
		return !offline && state == State.Joined && PhotonRelay.CloseConnection(peer, kickPlayer.ID);
	}

	internal static void SetRoomState(bool open, bool visible)
	{
		if (current == null)
			return;
		current.SetState(open, visible);
		if (!offline && state == State.Joined)
			PhotonRelay.SetRoomState(peer, open, visible);
	}

	internal static void SetRoomProperties(Room target, Hashtable props)
	{
		if (target != current || current == null || props == null)
			return;
		Merge(current.customProperties, props);
		if (!offline && state == State.Joined)
			PhotonRelay.SetRoomProperties(peer, Wire(props));
	}

	internal static void SetPlayerProperties(PhotonPlayer target, Hashtable props)
	{
		if (props == null)
			return;
		Merge(target.customProperties, props);
		if (!offline && state == State.Joined && actors.TryGetValue(target.ID, out PhotonPlayer p) && p == target)
			PhotonRelay.SetPlayerProperties(peer, target.ID, Wire(props));
	}

	internal static void Rpc(PhotonView view, string method, PhotonTargets target, PhotonPlayer to, object[] args)
	{
		args = args ?? new object[0];
		if (!inRoom)
		{
			Debug.LogError("PhotonView.RPC(\"" + method + "\") failed: the client is not in a room.");
			return;
		}
		object[] wire = offline ? null : Wire(args);
		if (to != null)
		{
			if (to.ID == player.ID)
				Execute(view, view.viewID, method, args, player, false);
			else if (!offline)
				PhotonRelay.Rpc(peer, view.viewID, method, wire, to.ID, false);
			return;
		}
		bool local = target == PhotonTargets.All || target == PhotonTargets.AllBuffered || (target == PhotonTargets.MasterClient && isMasterClient);
		if (local || (offline && target == PhotonTargets.AllViaServer))
			Execute(view, view.viewID, method, args, player, false);
		if (offline || (local && target == PhotonTargets.MasterClient))
			return;
		int relayTarget = target == PhotonTargets.AllViaServer ? PhotonRelay.ToAll : target == PhotonTargets.MasterClient ? PhotonRelay.ToMaster : PhotonRelay.ToOthers;
		PhotonRelay.Rpc(peer, view.viewID, method, wire, relayTarget, target == PhotonTargets.AllBuffered);
	}

	static bool CanEnterRoom(string operation)
	{
		if (offline ? current == null : state == State.Master)
			return true;
		Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
		return false;
	}

	static void EnterOffline(string roomName, RoomOptions options, bool created)
	{
		current = new Room(roomName, options.isOpen, options.isVisible, options.maxPlayers);
		Merge(current.customProperties, options.customRoomProperties);
		player.ID = 1;
		actors[1] = player;
		masterId = 1;
		playerListCache = null;
		incoming.Enqueue(() =>
		{
			if (created)
				Send("OnCreatedRoom");
			Send("OnJoinedRoom");
		});
	}

	static void EnterLobby()
	{
		lobbyState = LobbyState.Joining;
		PhotonRelay.JoinLobby(peer, lobby.Name ?? "");
	}

	// Back on the master server: into the lobby when autoJoinLobby, as PUN does.
	static void OnMaster()
	{
		if (!autoJoinLobby)
			Send("OnConnectedToMaster");
		else if (lobbyState == LobbyState.None)
			EnterLobby();
	}

	static void Drop()
	{
		epoch++;
		peer = 0;
		state = State.Disconnected;
		lobbyState = LobbyState.None;
		roomList = new RoomInfo[0];
		ClearRoom();
	}

	static void ClearRoom()
	{
		current = null;
		actors.Clear();
		playerListCache = null;
		masterId = 0;
		if (player != null)
			player.ID = -1;
	}

	static void Update()
	{
		if (peer != 0 && Runtime.Offline)
			Disconnect();
		// what the relay holds now runs in the next frame: a message never reaches a client in the frame it was sent
		int n = incoming.Count;
		Pull();
		for (; n > 0 && isMessageQueueRunning; n--)
		{
			try
			{
				incoming.Dequeue()();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}

	static void Pull()
	{
		if (peer == 0)
			return;
		int e = epoch;
		foreach (PhotonRelay.Message m in PhotonRelay.Receive(peer))
			incoming.Enqueue(() =>
			{
				if (e == epoch)
					Handle(m);
			});
	}

	static void Handle(PhotonRelay.Message m)
	{
		switch (m.Kind)
		{
			case PhotonRelay.Kind.Connected:
				state = State.Master;
				Send("OnConnectedToPhoton");
				if (state == State.Master)
					OnMaster();
				break;
			case PhotonRelay.Kind.JoinedLobby:
				if (state == State.Master && m.Name == (lobby.Name ?? ""))
				{
					lobbyState = LobbyState.In;
					Send("OnJoinedLobby");
				}
				break;
			case PhotonRelay.Kind.RoomList:
				if (m.Name == (lobby.Name ?? ""))
				{
					roomList = m.Rooms.Select(d => new RoomInfo(d.Name, d.Open, d.Visible, d.MaxPlayers, d.PlayerCount) { customProperties = Table(d.Props) }).ToArray();
					Send("OnReceivedRoomListUpdate");
				}
				break;
			case PhotonRelay.Kind.CreatedRoom:
			case PhotonRelay.Kind.JoinedRoom:
				Entered(m);
				break;
			case PhotonRelay.Kind.CreateFailed:
			case PhotonRelay.Kind.JoinFailed:
				state = State.Master;
				Send(m.Kind == PhotonRelay.Kind.CreateFailed ? "OnPhotonCreateRoomFailed" : "OnPhotonJoinRoomFailed", new object[] { m.Code, m.Name });
				break;
			case PhotonRelay.Kind.Kicked:
				// the master client's CloseConnection: PUN leaves the room, as LeaveRoom(false) does
				if (inRoom)
					LeaveRoom(false);
				break;
			default:
				if (current != null && current.name == m.Room)
					InRoom(m);
				break;
		}
	}

	static void Entered(PhotonRelay.Message m)
	{
		PhotonRelay.RoomData d = m.Data;
		state = State.Joined;
		lobbyState = LobbyState.None;
		roomList = new RoomInfo[0];
		current = new Room(d.Name, d.Open, d.Visible, d.MaxPlayers) { customProperties = Table(d.Props) };
		actors.Clear();
		player.ID = m.Actor;
		foreach (PhotonRelay.Member a in d.Players)
			actors[a.Actor] = a.Actor == m.Actor ? player : new PhotonPlayer(a.Actor, a.Name) { customProperties = Table(a.Props) };
		playerListCache = null;
		masterId = d.Master;
		if (m.Kind == PhotonRelay.Kind.CreatedRoom)
			Send("OnCreatedRoom");
		Send("OnJoinedRoom");
	}

	static void InRoom(PhotonRelay.Message m)
	{
		PhotonPlayer p;
		switch (m.Kind)
		{
			case PhotonRelay.Kind.PlayerJoined:
				p = new PhotonPlayer(m.Actor, m.Name) { customProperties = Table(m.Props) };
				actors[m.Actor] = p;
				playerListCache = null;
				Send("OnPhotonPlayerConnected", p);
				break;
			case PhotonRelay.Kind.PlayerLeft:
				actors.TryGetValue(m.Actor, out p);
				actors.Remove(m.Actor);
				playerListCache = null;
				if (m.Master != masterId)
					SwitchMaster(m.Master);
				if (p != null)
					Send("OnPhotonPlayerDisconnected", p);
				break;
			case PhotonRelay.Kind.MasterChanged:
				if (m.Master != masterId)
					SwitchMaster(m.Master);
				break;
			case PhotonRelay.Kind.RoomProps:
				Hashtable roomChanges = Table(m.Props);
				Merge(current.customProperties, roomChanges);
				Send("OnPhotonCustomRoomPropertiesChanged", roomChanges);
				break;
			case PhotonRelay.Kind.RoomState:
				current.SetState(m.Open, m.Visible);
				break;
			case PhotonRelay.Kind.PlayerProps:
				if (actors.TryGetValue(m.Actor, out p))
				{
					Hashtable changes = Table(m.Props);
					Merge(p.customProperties, changes);
					Send("OnPhotonPlayerPropertiesChanged", new object[] { p, changes });
				}
				break;
			case PhotonRelay.Kind.Rpc:
				if (!actors.TryGetValue(m.Actor, out p))
					p = new PhotonPlayer(m.Actor, null);
				PhotonView view = Runtime.Behaviours.OfType<PhotonView>().FirstOrDefault(v => v.viewID == m.ViewId);
				Execute(view, m.ViewId, m.Name, m.Args, p, true);
				break;
		}
	}

	static void SwitchMaster(int id)
	{
		masterId = id;
		actors.TryGetValue(id, out PhotonPlayer p);
		Send("OnMasterClientSwitched", p);
	}

	// A PUN callback to every active behaviour that has a method of that name.
	static void Send(string method, object arg = null)
	{
		foreach (MonoBehaviour b in Runtime.Behaviours.ToList())
		{
			if (b == null || !b.isActiveAndEnabled)
				continue;
			MethodInfo mi = Callback(b.GetType(), method);
			if (mi != null)
				Invoke(b, mi, mi.GetParameters().Length == 0 ? null : new[] { arg });
		}
	}

	static MethodInfo Callback(Type type, string method)
	{
		if (callbacks.TryGetValue((type, method), out MethodInfo found))
			return found;
		for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				.FirstOrDefault(mi => mi.Name == method && mi.GetParameters().Length <= 1);
		return callbacks[(type, method)] = found;
	}

	static void Execute(PhotonView view, int viewId, string method, object[] args, PhotonPlayer sender, bool fromWire)
	{
		args = args ?? new object[0];
		if (view == null)
		{
			Debug.LogError("Received RPC \"" + method + "\" for viewID " + viewId + " but this PhotonView does not exist!");
			return;
		}
		bool found = false;
		foreach (MonoBehaviour b in view.GetComponents<MonoBehaviour>())
		{
			foreach (MethodInfo mi in RpcMethods(b.GetType()))
			{
				ParameterInfo[] ps = mi.GetParameters();
				bool withInfo = ps.Length > 0 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo);
				if (mi.Name != method || ps.Length - (withInfo ? 1 : 0) != args.Length)
					continue;
				var call = new object[ps.Length];
				for (int i = 0; i < args.Length; i++)
					call[i] = fromWire ? FromWire(args[i], ps[i].ParameterType) : args[i];
				if (withInfo)
					call[args.Length] = new PhotonMessageInfo { sender = sender };
				found = true;
				Invoke(b, mi, call);
				break;
			}
		}
		if (!found)
			Debug.LogError("PhotonView with ID " + viewId + " has no method \"" + method + "\" marked with the [PunRPC](C#) or @RPC(JS) property! Args: "
				+ string.Join(", ", args.Select(a => a == null ? "null" : a.GetType().Name)));
	}

	static MethodInfo[] RpcMethods(Type type)
	{
		if (rpcMethods.TryGetValue(type, out MethodInfo[] found))
			return found;
		var list = new List<MethodInfo>();
		for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				.Where(mi => mi.IsDefined(typeof(PunRPC), false)));
		return rpcMethods[type] = list.ToArray();
	}

	static void Invoke(MonoBehaviour target, MethodInfo mi, object[] args)
	{
		try
		{
			mi.Invoke(target, args);
		}
		catch (TargetInvocationException e)
		{
			Debug.LogException(e.InnerException);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	static void Merge(Hashtable target, Hashtable changes)
	{
		if (changes == null)
			return;
		foreach (var kv in changes)
			if (kv.Value == null)
				target.Remove(kv.Key);
			else
				target[kv.Key] = kv.Value;
	}

	static Dictionary<object, object> Wire(Hashtable table)
	{
		return (Dictionary<object, object>)ToWire(table ?? new Hashtable());
	}

	static object[] Wire(object[] args)
	{
		return args.Select(ToWire).ToArray();
	}

	static Hashtable Table(Dictionary<object, object> data)
	{
		return (Hashtable)FromWire(data ?? new Dictionary<object, object>(), typeof(Hashtable));
	}

	static object ToWire(object value)
	{
		switch (value)
		{
			case PhotonPlayer p:
				return p.ID;
			case Enum e:
				return Convert.ChangeType(e, Enum.GetUnderlyingType(e.GetType()));
			case Hashtable h:
				var d = new Dictionary<object, object>();
				foreach (var kv in h)
					d[ToWire(kv.Key)] = ToWire(kv.Value);
				return d;
			case Array a:
				Type et = a.GetType().GetElementType();
				return et.IsPrimitive || et == typeof(string) ? a.Clone() : a.Cast<object>().Select(ToWire).ToArray();
			default:
				return value;
		}
	}

	static object FromWire(object value, Type type)
	{
		if (value == null)
			return null;
		type = Nullable.GetUnderlyingType(type) ?? type;
		if (type == typeof(PhotonPlayer))
		{
			int id = Convert.ToInt32(value);
			return actors.TryGetValue(id, out PhotonPlayer p) ? p : new PhotonPlayer(id, null);
		}
		if (type.IsEnum)
			return Enum.ToObject(type, value);
		if (value is Dictionary<object, object> d)
		{
			var h = new Hashtable();
			foreach (var kv in d)
				h[kv.Key] = FromWire(kv.Value, typeof(object));
			return h;
		}
		if (value is Array a)
		{
			Type et = type.IsArray ? type.GetElementType() : a.GetType().GetElementType();
			Array copy = Array.CreateInstance(et, a.Length);
			for (int i = 0; i < a.Length; i++)
				copy.SetValue(FromWire(a.GetValue(i), et), i);
			return copy;
		}
		if (type != typeof(object) && !type.IsInstanceOfType(value) && value is IConvertible)
			return Convert.ChangeType(value, type);
		return value;
	}
}
