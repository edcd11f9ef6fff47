/*
 * One row of the room list: SetItemData keeps the RoomInfo and fills the name, the password and
 * premium markers and four seats from its custom properties. Each seat button asks RoomsManager to
 * check the room password for that seat.
 */
using UnityEngine;

public class UI_RoomListItem : MonoBehaviour
{
    RoomInfo info;

    void Awake()
    {
        for (int i = 1; i <= 4; i++)
        {
            // Copies the loop variable so each click handler keeps its own seat number, 1 to 4.
            int position = i;
            EventDelegate.Add(transform.Find("Seat" + position).GetComponent<UIButton>().onClick, () =>
            {
                // Clicks before any SetItemData are ignored.
                if (info != null)
                    RoomsManager.Instance.CheckRoomPassword(info, position);
            });
        }
    }

    public void SetItemData(RoomInfo info)
    {
        this.info = info;

        transform.Find("l_roomName").GetComponent<UILabel>().text = info.name;
        // A non-empty C4 property marks the room as password protected.
        transform.Find("s_passwordProtected").GetComponent<UISprite>().enabled = info.customProperties["C4"].ToString() != string.Empty;
        transform.Find("s_premium").GetComponent<UISprite>().enabled = (int)info.customProperties["C8"] == (int)Enums.PlayersType.Golden;

        for (int i = 0; i < 4; i++)
        {
            Transform seat = transform.Find("Seat" + (i + 1));
            object playerName = info.customProperties[RoomProperty.Players[i]];
            UISprite avatar = seat.Find("s_avatar").GetComponent<UISprite>();

            seat.Find("l_name").GetComponent<UILabel>().text = playerName == null ? string.Empty : playerName.ToString();
            // A null player name means a free seat: the label is emptied and the avatar hidden,
            // and its icon key isn't read.
            avatar.enabled = playerName != null;
            if (playerName != null)
                avatar.spriteName = info.customProperties[RoomProperty.PlayersIcons[i]].ToString();
        }
    }

    // Highlights the row (RoomsManager sends it to the room a search found)
    void Toggle()
    {
        GameObject highlight = transform.Find("s_highlight").gameObject;
        highlight.SetActive(!highlight.activeSelf);
    }
}
