// Stand-in for the game's Unity Analytics wrapper (UnityAnalyticsIntegration): no analytics service; each event is recorded as "Name(arg,arg)".
using System.Collections.Generic;
using UnityEngine;

public enum ItemType { Chat, Cards, Avatar, Blessing, Pack, Emoji, Currency }

public class UnityAnalyticsIntegration : MonoBehaviour
{
	public readonly List<string> Events = new List<string>();

	void Record(string name, params object[] args)
	{
		Events.Add(name + "(" + string.Join(",", args) + ")");
	}

	public void WonAI(int level, int difficulty) { Record(nameof(WonAI), level, difficulty); }
	public void LostAI(int level, int difficulty) { Record(nameof(LostAI), level, difficulty); }
	public void PlayedRandomGame(int level, int skill) { Record(nameof(PlayedRandomGame), level, skill); }
	public void InvitedFriend(int level, int skill) { Record(nameof(InvitedFriend), level, skill); }
	public void ClaimedDailyBonus(int level, int amount) { Record(nameof(ClaimedDailyBonus), level, amount); }
	public void WonGame(int exp, int skill, int money) { Record(nameof(WonGame), exp, skill, money); }
	public void LostGame(int exp, int skill, int bid) { Record(nameof(LostGame), exp, skill, bid); }
	public void PlayerDisconnected(int skill) { Record(nameof(PlayerDisconnected), skill); }
	public void RequestedFriend(int level) { Record(nameof(RequestedFriend), level); }
	public void AcceptedFriend(int level) { Record(nameof(AcceptedFriend), level); }
	public void SentGift(int amount) { Record(nameof(SentGift), amount); }
	public void LinkedFacebook(int friends) { Record(nameof(LinkedFacebook), friends); }
	public void Rematched() { Record(nameof(Rematched)); }
	public void PlayOnline() { Record(nameof(PlayOnline)); }
	public void OpenedTable() { Record(nameof(OpenedTable)); }
	public void ViewedProfileIngame() { Record(nameof(ViewedProfileIngame)); }
	public void SetUserId(string userId) { Record(nameof(SetUserId), userId); }
	public void ChatUsed(string text) { Record(nameof(ChatUsed), text); }
	public void EmojiUsed(string emoji) { Record(nameof(EmojiUsed), emoji); }
	public void ThrowinEmojisUsed(string emoji) { Record(nameof(ThrowinEmojisUsed), emoji); }
	public void BuyEmojiInGame(string emoji) { Record(nameof(BuyEmojiInGame), emoji); }
	public void ExitGame(string playerId, string gameId) { Record(nameof(ExitGame), playerId, gameId); }
	public void BuyEmoji(string emojiId, int number) { Record(nameof(BuyEmoji), emojiId, number); }
	public void BoughtItem(int id, int previousMoney, int price, ItemType type) { Record(nameof(BoughtItem), id, previousMoney, price, type); }
	public void PreviewItem(int id, int money, ItemType type) { Record(nameof(PreviewItem), id, money, type); }
}
