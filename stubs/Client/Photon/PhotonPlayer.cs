// Stand-in for PUN classic's PhotonPlayer: an actor in the room (ID, name, custom properties).
using ExitGames.Client.Photon;

public class PhotonPlayer
{
	public int ID { get; internal set; }
	public string name;
	public Hashtable customProperties { get; internal set; } = new Hashtable();

	internal PhotonPlayer(int id, string name)
	{
		ID = id;
		this.name = name;
	}

	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		PhotonNetwork.SetPlayerProperties(this, propertiesToSet);
	}
}
