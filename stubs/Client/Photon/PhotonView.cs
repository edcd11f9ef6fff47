// Stand-in for PUN classic's PhotonView (a scene object's network identity, by viewID, that sends RPCs),
// PhotonTargets, PhotonMessageInfo and the [PunRPC] attribute.
using System;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	public int viewID;

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.Rpc(this, methodName, target, null, parameters);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		PhotonNetwork.Rpc(this, methodName, PhotonTargets.Others, targetPlayer, parameters);
	}
}

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, AllViaServer }

public struct PhotonMessageInfo
{
	public PhotonPlayer sender;
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}
