/*
 * A plain record of one notification: its id, kind, the user it concerns, a local date and
 * optional JSON data. UnityConstants writes the kind as its enum name.
 */
using System;
using JsonOrg;

public class NGuiNotification
{
    public enum NotiType { Gift, FriendRequest, FriendAccept, GameInvite, GameRefuse, GameRefuseInGame, AskedForHelp }

    public string id;
    public NotiType type;
    public string relatedUser;
    public DateTime date;
    public JsonObject data;

    public NGuiNotification(string id, NotiType type, string relatedUser, DateTime date, JsonObject data)
    {
        this.id = id;
        this.type = type;
        this.relatedUser = relatedUser;
        this.date = date;
        this.data = data;
    }
}
