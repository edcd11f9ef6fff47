/*
 * One seat inside a room: Awake caches the Empty and Player halves and wires their buttons to
 * RoomsManager, and SetupPlayerData shows one half and fills the player half. Clicking an empty
 * seat asks to move to this position; the kick button passes this item to RoomsManager.
 */
using UnityEngine;

public class UI_PlayerInsideRoomItem : MonoBehaviour
{
    // Team position of this seat (1..4)
    public int position;

    GameObject emptySeat, playerSeat, kickButton;
    UILabel nameLabel;
    UISprite avatar, rankSprite;

    void Awake()
    {
        emptySeat = transform.Find("Empty").gameObject;
        playerSeat = transform.Find("Player").gameObject;
        nameLabel = playerSeat.transform.Find("l_name").GetComponent<UILabel>();
        avatar = playerSeat.transform.Find("s_avatar").GetComponent<UISprite>();
        rankSprite = playerSeat.transform.Find("s_rank").GetComponent<UISprite>();
        kickButton = playerSeat.transform.Find("b_kick").gameObject;

        EventDelegate.Add(emptySeat.GetComponent<UIButton>().onClick, () => RoomsManager.Instance.RequestChangingLocation(position));
        EventDelegate.Add(kickButton.GetComponent<UIButton>().onClick, () => RoomsManager.Instance.RequestKickPlayer(this));
    }

    /// <summary>
    /// Returns right after switching halves when the seat is empty, so the hidden player fields
    /// keep their last values.
    /// </summary>
    public void SetupPlayerData(bool isEmpty, string id, string name, string icon, int? rank, bool canKick)
    {
        emptySeat.SetActive(isEmpty);
        playerSeat.SetActive(!isEmpty);
        if (isEmpty)
            return;

        nameLabel.text = name;
        avatar.spriteName = icon;
        // A null rank shows EloRank.None instead of computing a rank from the score.
        GlobalGameObject.game.RankSpriteUpdate(rankSprite, rank.HasValue ? GlobalGameObject.game.GetEloRank(rank.Value) : EloRank.None);
        kickButton.SetActive(canKick);
    }

    public void KickPlayer()
    {
        RoomsManager.Instance.KickPlayer(position);
    }
}
