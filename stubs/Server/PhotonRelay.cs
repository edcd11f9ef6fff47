// Stand-in for the Photon Cloud servers (master server, lobbies and game servers) that PUN classic talks to.
// One instance is shared by every player's client in the process; it holds and exchanges plain data only.
// Each connected client is a peer with an inbox; the client stand-in drains it every frame.
using System;
using System.Collections.Generic;
using System.Linq;

public static class PhotonRelay
{
	public enum Kind { Connected, JoinedLobby, RoomList, CreatedRoom, JoinedRoom, CreateFailed, JoinFailed, PlayerJoined, PlayerLeft, MasterChanged, RoomProps, RoomState, PlayerProps, Rpc, Kicked }

	public const int ToAll = 0, ToOthers = -1, ToMaster = -2;

	public const short GameIdAlreadyExists = 32766, GameFull = 32765, GameClosed = 32764, GameDoesNotExist = 32758;

	public class Member
	{
		public int Actor;
		public string Name;
		public Dictionary<object, object> Props;
		internal int Peer;
	}

	public class RoomData
	{
		public string Name;
		public bool Open, Visible;
		public int MaxPlayers, PlayerCount, Master;
		public Dictionary<object, object> Props;
		public List<Member> Players;
	}

	public class Message
	{
		public Kind Kind;
		public string Room, Name;
		public int Actor, Master, ViewId;
		public short Code;
		public bool Open, Visible;
		public object[] Args;
		public Dictionary<object, object> Props;
		public RoomData Data;
		public List<RoomData> Rooms;
	}

	class Peer
	{
		public int Id;
		public string Name;
		public readonly Queue<Message> Inbox = new Queue<Message>();
		public string Lobby = "";
		public bool InLobby;
		public GameRoom Room;
		public int Actor;
	}

	class GameRoom
	{
		public string Name, Lobby;
		public bool Open, Visible;
		public int MaxPlayers, Master, NextActor = 1;
		public Dictionary<object, object> Props;
		public string[] LobbyProps;
		public readonly SortedDictionary<int, Member> Members = new SortedDictionary<int, Member>();
		public readonly List<Message> Buffered = new List<Message>();
	}

	static readonly object Sync = new object();
	static readonly Dictionary<int, Peer> peers = new Dictionary<int, Peer>();
	static readonly Dictionary<string, GameRoom> rooms = new Dictionary<string, GameRoom>();
	static int nextPeer = 1;

	public static void Reset()
	{
		lock (Sync)
		{
			peers.Clear();
			rooms.Clear();
			nextPeer = 1;
		}
	}

	public static int Connect(string name)
	{
		lock (Sync)
		{
			int id = nextPeer++;
			peers[id] = new Peer { Id = id, Name = name };
			Send(peers[id], new Message { Kind = Kind.Connected });
			return id;
		}
	}

	public static List<Message> Receive(int peer)
	{
		lock (Sync)
		{
			var list = new List<Message>();
			if (peers.TryGetValue(peer, out Peer p))
				while (p.Inbox.Count > 0)
					list.Add(p.Inbox.Dequeue());
			return list;
		}
	}

	public static void Disconnect(int peer)
	{
		lock (Sync)
		{
			if (!peers.TryGetValue(peer, out Peer p))
				return;
			Leave(p);
			peers.Remove(peer);
		}
	}

	public static void SetName(int peer, string name)
	{
		lock (Sync)
		{
			if (peers.TryGetValue(peer, out Peer p))
				p.Name = name;
		}
	}

	// Which of these user names are connected now.
	public static bool[] FindFriends(string[] names)
	{
		lock (Sync)
		{
			// Only an online flag comes back for each name, matched against the name each peer
			// last set by Connect or SetName; Photon's own friend lookup also reports the room
			// each online friend is in.
			return names.Select(n => n != null && peers.Values.Any(p => p.Name == n)).ToArray();
		}
	}

	public static void JoinLobby(int peer, string lobby)
	{
		lock (Sync)
		{
			if (!peers.TryGetValue(peer, out Peer p) || p.Room != null)
				return;
			p.Lobby = lobby ?? "";
			p.InLobby = true;
			Send(p, new Message { Kind = Kind.JoinedLobby, Name = p.Lobby });
			Send(p, new Message { Kind = Kind.RoomList, Name = p.Lobby, Rooms = Listing(p.Lobby) });
		}
	}

	// lobby null: the lobby the peer is in (or the default one). Returns the actor number, 0 on failure (the reason is in the inbox).
	public static int CreateRoom(int peer, string name, string lobby, bool open, bool visible, int maxPlayers,
		Dictionary<object, object> props, string[] lobbyProps, string playerName, Dictionary<object, object> playerProps)
	{
		lock (Sync)
		{
			if (!peers.TryGetValue(peer, out Peer p) || p.Room != null)
				return 0;
			if (string.IsNullOrEmpty(name))
				name = Guid.NewGuid().ToString();
			if (rooms.ContainsKey(name))
			{
				Send(p, new Message { Kind = Kind.CreateFailed, Code = GameIdAlreadyExists, Name = "A game with the specified id already exist." });
				return 0;
			}
			var room = new GameRoom
			{
				Name = name, Lobby = lobby ?? (p.InLobby ? p.Lobby : ""), Open = open, Visible = visible, MaxPlayers = maxPlayers,
				Props = new Dictionary<object, object>(), LobbyProps = lobbyProps ?? new string[0]
			};
			Merge(room.Props, props);
			rooms[name] = room;
			return Enter(p, room, playerName, playerProps, Kind.CreatedRoom);
		}
	}

	public static int JoinRoom(int peer, string name, string playerName, Dictionary<object, object> playerProps)
	{
		lock (Sync)
		{
			if (!peers.TryGetValue(peer, out Peer p) || p.Room != null)
				return 0;
			GameRoom room;
			short code = 0;
			string why = null;
			if (name == null || !rooms.TryGetValue(name, out room))
			{
				room = null;
				code = GameDoesNotExist;
				why = "Game does not exist";
			}
			else if (!room.Open)
			{
				code = GameClosed;
				why = "Game closed";
			}
			else if (room.MaxPlayers > 0 && room.Members.Count >= room.MaxPlayers)
			{
				code = GameFull;
				why = "Game full";
			}
			if (code != 0)
			{
				Send(p, new Message { Kind = Kind.JoinFailed, Code = code, Name = why });
				return 0;
			}
			return Enter(p, room, playerName, playerProps, Kind.JoinedRoom);
		}
	}

	public static void LeaveRoom(int peer)
	{
		lock (Sync)
		{
			if (peers.TryGetValue(peer, out Peer p))
				Leave(p);
		}
	}

	// Only the master client may close another player's connection.
	public static bool CloseConnection(int peer, int actor)
	{
		lock (Sync)
		{
			if (!peers.TryGetValue(peer, out Peer p) || p.Room == null || p.Room.Master != p.Actor || actor == p.Actor
				|| !p.Room.Members.TryGetValue(actor, out Member m))
				return false;
			Peer target = peers[m.Peer];
			Leave(target);
			Send(target, new Message { Kind = Kind.Kicked });
			return true;
		}
	}

	public static void SetMaster(int peer, int actor)
	{
		lock (Sync)
		{
			GameRoom room = RoomOf(peer);
			if (room == null || !room.Members.ContainsKey(actor))
				return;
			room.Master = actor;
			ToMembers(room, 0, () => new Message { Kind = Kind.MasterChanged, Room = room.Name, Master = actor });
		}
	}

	public static void SetRoomProperties(int peer, Dictionary<object, object> changes)
	{
		lock (Sync)
		{
			GameRoom room = RoomOf(peer);
			if (room == null)
				return;
			Merge(room.Props, changes);
			ToMembers(room, 0, () => new Message { Kind = Kind.RoomProps, Room = room.Name, Props = new Dictionary<object, object>(changes) });
			if (changes.Keys.Any(k => room.LobbyProps.Contains(k as string)))
				LobbyChanged(room.Lobby);
		}
	}

	public static void SetRoomState(int peer, bool open, bool visible)
	{
		lock (Sync)
		{
			GameRoom room = RoomOf(peer);
			if (room == null || (room.Open == open && room.Visible == visible))
				return;
			room.Open = open;
			room.Visible = visible;
			ToMembers(room, peer, () => new Message { Kind = Kind.RoomState, Room = room.Name, Open = open, Visible = visible });
			LobbyChanged(room.Lobby);
		}
	}

	public static void SetPlayerProperties(int peer, int actor, Dictionary<object, object> changes)
	{
		lock (Sync)
		{
			GameRoom room = RoomOf(peer);
			if (room == null || !room.Members.TryGetValue(actor, out Member m))
				return;
			Merge(m.Props, changes);
			ToMembers(room, 0, () => new Message { Kind = Kind.PlayerProps, Room = room.Name, Actor = actor, Props = new Dictionary<object, object>(changes) });
		}
	}

	// target: ToAll (sender included), ToOthers, ToMaster or an actor number. Buffered calls are replayed to later joiners.
	public static void Rpc(int peer, int viewId, string method, object[] args, int target, bool buffered)
	{
		lock (Sync)
		{
			GameRoom room = RoomOf(peer);
			if (room == null)
				return;
			var msg = new Message { Kind = Kind.Rpc, Room = room.Name, Actor = peers[peer].Actor, ViewId = viewId, Name = method, Args = args };
			if (buffered)
				room.Buffered.Add(msg);
			int to = target == ToMaster ? room.Master : target;
			foreach (Member m in room.Members.Values.ToList())
				if (to == ToAll || (to == ToOthers && m.Peer != peer) || to == m.Actor)
					Send(peers[m.Peer], msg);
		}
	}

	static int Enter(Peer p, GameRoom room, string playerName, Dictionary<object, object> playerProps, Kind kind)
	{
		int actor = room.NextActor++;
		var member = new Member { Actor = actor, Name = playerName, Props = new Dictionary<object, object>(), Peer = p.Id };
		Merge(member.Props, playerProps);
		if (room.Members.Count == 0)
			room.Master = actor;
		ToMembers(room, 0, () => new Message { Kind = Kind.PlayerJoined, Room = room.Name, Actor = actor, Name = playerName, Props = new Dictionary<object, object>(member.Props) });
		room.Members[actor] = member;
		p.Room = room;
		p.Actor = actor;
		p.InLobby = false;
		Send(p, new Message { Kind = kind, Room = room.Name, Actor = actor, Data = Snapshot(room, true) });
		foreach (Message rpc in room.Buffered)
			Send(p, rpc);
		LobbyChanged(room.Lobby);
		return actor;
	}

	static void Leave(Peer p)
	{
		GameRoom room = p.Room;
		if (room == null)
			return;
		int actor = p.Actor;
		room.Members.Remove(actor);
		p.Room = null;
		p.Actor = 0;
		if (room.Members.Count == 0)
			rooms.Remove(room.Name);
		else
		{
			room.Buffered.RemoveAll(m => m.Actor == actor);
			if (room.Master == actor)
				room.Master = room.Members.Keys.First();
			ToMembers(room, 0, () => new Message { Kind = Kind.PlayerLeft, Room = room.Name, Actor = actor, Master = room.Master });
		}
		LobbyChanged(room.Lobby);
	}

	static void LobbyChanged(string lobby)
	{
		List<RoomData> list = null;
		foreach (Peer p in peers.Values)
			if (p.InLobby && p.Lobby == lobby)
				Send(p, new Message { Kind = Kind.RoomList, Name = lobby, Rooms = list = list ?? Listing(lobby) });
	}

	static List<RoomData> Listing(string lobby)
	{
		return rooms.Values.Where(r => r.Lobby == lobby && r.Visible).Select(r => Snapshot(r, false)).ToList();
	}

	static RoomData Snapshot(GameRoom room, bool full)
	{
		var data = new RoomData
		{
			Name = room.Name, Open = room.Open, Visible = room.Visible, MaxPlayers = room.MaxPlayers,
			PlayerCount = room.Members.Count, Master = room.Master, Props = new Dictionary<object, object>()
		};
		foreach (var kv in room.Props)
			if (full || room.LobbyProps.Contains(kv.Key as string))
				data.Props[kv.Key] = kv.Value;
		if (full)
			data.Players = room.Members.Values.Select(m => new Member { Actor = m.Actor, Name = m.Name, Props = new Dictionary<object, object>(m.Props) }).ToList();
		return data;
	}

	static GameRoom RoomOf(int peer)
	{
		return peers.TryGetValue(peer, out Peer p) ? p.Room : null;
	}

	static void ToMembers(GameRoom room, int exceptPeer, Func<Message> make)
	{
		foreach (Member m in room.Members.Values)
			if (m.Peer != exceptPeer)
				Send(peers[m.Peer], make());
	}

	static void Send(Peer p, Message m)
	{
		p.Inbox.Enqueue(m);
	}

	static void Merge(Dictionary<object, object> target, Dictionary<object, object> changes)
	{
		if (changes == null)
			return;
		foreach (var kv in changes)
			if (kv.Value == null)
				target.Remove(kv.Key);
			else
				target[kv.Key] = kv.Value;
	}
}
