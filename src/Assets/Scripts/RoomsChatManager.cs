/*
 * Sends chat lines to every client in the room through a Photon RPC and appends each received line
 * to the chat list, with the sender's name colored by team.
 */
using UnityEngine;
using ArabicSupport;

public class RoomsChatManager : MonoBehaviour
{
    public static RoomsChatManager Instance;

    private PhotonView pv;

    [SerializeField] UITextList ChatArea;
    
    [SerializeField]
    int MaxLettersNumber = 12;

    void Awake()
    {
        Instance = this;
        pv = GetComponent<PhotonView>();
    }

    public void ClearLastChatMessages()
    {
        ChatArea.Clear();
    }

    public void SendChatMessage(string msg)
    {
        // Null, empty and single-space messages are dropped. PhotonTargets.All includes the
        // sender, so the sender's own line also arrives through Chat.
        if (msg == null || msg == string.Empty || msg == " ")
        {
            return;
        }
        pv.RPC("Chat", PhotonTargets.All, msg, GlobalGameObject.game.userName);
        

    }
    [PunRPC]
    public void Chat(string newLine , string userName, PhotonMessageInfo msgInfo)
    {
        AddNewMessageToChat(msgInfo.sender, userName, newLine);

    }

    void AddNewMessageToChat(PhotonPlayer sender, string uName, string msg)
    {
        // TeamPosition 1 or 2 gets one color and 3 or 4 the other, so the sender must have
        // TeamPosition set.
        ChatArea.Add(((int)sender.customProperties["TeamPosition"] < 3 ? "[24207DFF]" : "[BF3433FF]") + uName + "[-]");
        ChatArea.Add( "[4E4E4EFF]");

        ChatArea.Add( ArabicFixer.Fix( msg ) );
        ChatArea.Add( "[-]");
    }

    void Update()
    {

    }
}
