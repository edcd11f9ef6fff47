// Stand-in for the game's Unity Analytics wrapper (UnityAnalyticsIntegration): no analytics service; each event does nothing.
using UnityEngine;

public enum ItemType { Chat, Cards, Avatar, Blessing, Pack, Emoji, Currency }

public class UnityAnalyticsIntegration : MonoBehaviour
{
	public void WonAI(int level, int difficulty) { }
	public void LostAI(int level, int difficulty) { }
	public void PlayedRandomGame(int level, int skill) { }
	public void InvitedFriend(int level, int skill) { }
	public void ClaimedDailyBonus(int level, int amount) { }
	public void WonGame(int exp, int skill, int money) { }
	public void LostGame(int exp, int skill, int bid) { }
	public void PlayerDisconnected(int skill) { }
	public void RequestedFriend(int level) { }
	public void AcceptedFriend(int level) { }
	public void SentGift(int amount) { }
	public void LinkedFacebook(int friends) { }
	public void Rematched() { }
	public void PlayOnline() { }
	public void OpenedTable() { }
	public void ViewedProfileIngame() { }
	public void SetUserId(string userId) { }
	public void ChatUsed(string text) { }
	public void EmojiUsed(string emoji) { }
	public void ThrowinEmojisUsed(string emoji) { }
	public void BuyEmojiInGame(string emoji) { }
	public void ExitGame(string playerId, string gameId) { }
	public void BuyEmoji(string emojiId, int number) { }
	public void BoughtItem(int id, int previousMoney, int price, ItemType type) { }
	public void PreviewItem(int id, int money, ItemType type) { }
}
