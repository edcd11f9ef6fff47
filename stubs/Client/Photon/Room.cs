// Stand-in for PUN classic's RoomInfo (a lobby list entry), Room (the room the client is in), RoomOptions, TypedLobby and LobbyType.
using ExitGames.Client.Photon;

public class RoomInfo
{
	protected bool openField = true, visibleField = true;

	public string name { get; internal set; }
	public Hashtable customProperties { get; internal set; } = new Hashtable();
	public virtual int playerCount { get; internal set; }
	public int maxPlayers { get; internal set; }
	public bool open { get { return openField; } }
	public bool visible { get { return visibleField; } }

	internal RoomInfo(string name, bool open, bool visible, int maxPlayers, int playerCount)
	{
		this.name = name;
		openField = open;
		visibleField = visible;
		this.maxPlayers = maxPlayers;
		this.playerCount = playerCount;
	}

	internal void SetState(bool open, bool visible)
	{
		openField = open;
		visibleField = visible;
	}
}

public class Room : RoomInfo
{
	internal Room(string name, bool open, bool visible, int maxPlayers) : base(name, open, visible, maxPlayers, 0)
	{
	}

	public override int playerCount { get { return PhotonNetwork.playerList.Length; } }

	public new bool open
	{
		get { return openField; }
		set { PhotonNetwork.SetRoomState(value, visibleField); }
	}

	public new bool visible
	{
		get { return visibleField; }
		set { PhotonNetwork.SetRoomState(openField, value); }
	}

	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		PhotonNetwork.SetRoomProperties(this, propertiesToSet);
	}
}

public class RoomOptions
{
	public bool isVisible = true;
	public bool isOpen = true;
	public int maxPlayers;
	public Hashtable customRoomProperties;
	public string[] customRoomPropertiesForLobby;
}

public enum LobbyType { Default }

public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();

	public string Name;
	public LobbyType Type;

	public TypedLobby()
	{
		Name = string.Empty;
	}

	public TypedLobby(string name, LobbyType type)
	{
		Name = name;
		Type = type;
	}

	internal bool IsDefault { get { return string.IsNullOrEmpty(Name); } }
}
