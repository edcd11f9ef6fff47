/*
 * Holds the game's fixed data as static members: six betting levels, the user topic names, two
 * groups of pack numbers, two tier threshold arrays, and seven sets of eight Arabic chat phrases.
 * Of these, only the phrases are read through a method, ChatValues.
 */
using System.Collections.Generic;
using ArabicSupport;

public static class GameConstants
{
	public const string version = "1.0";

	public class Level
	{
		public int bid;
		public int reward;
		public int requiredLevel;

		public Level(int bid, int reward, int requiredLevel)
		{
			this.bid = bid;
			this.reward = reward;
			this.requiredLevel = requiredLevel;
		}
	}

	/// <summary>
	/// Each level's reward is twice its bid, and requiredLevel rises from 1 to 10 across the six
	/// entries.
	/// </summary>
	public static readonly Level[] levels =
	{
		new Level(100, 200, 1),
		new Level(250, 500, 2),
		new Level(500, 1000, 4),
		new Level(1000, 2000, 6),
		new Level(2500, 5000, 8),
		new Level(5000, 10000, 10)
	};

	public static readonly string[] userTopics = { "ReceivedGift", "FriendRequest", "FriendAccept", "GameInvite", "GameRefuse", "AskedForHelp", "GameRefuseInGame" };

	public static readonly List<List<int>> packCollisions = new List<List<int>>
	{
		new List<int> { 1, 2, 3 },
		new List<int> { 4, 5, 6 }
	};

	public static readonly int[] avatarTiers = { 500, 1500 };
	public static readonly int[] cardsTiers = { 1000, 3000 };

	static readonly string[][] chats =
	{
		new string[] { "السلام عليكم", "أهلا وسهلا", "بالتوفيق", "يلا بسرعة", "أحسنت", "حظ أوفر", "شكرا", "مع السلامة" },
		new string[] { "ههههه", "ما شاء الله", "لعبة حلوة", "ركز معي", "ليش كذا؟", "لا تستعجل", "معليش", "تستاهل" },
		new string[] { "يا سلام", "خلها علي", "وش تنتظر؟", "الله يعينك", "ضربة معلم", "قربنا نفوز", "لا تخاف", "بتصير خير" },
		new string[] { "صباح الخير", "مساء الخير", "كيف الحال؟", "تشرفنا", "نلعب مرة ثانية؟", "جولة ممتعة", "على راحتك", "الله يسعدك" },
		new string[] { "يا حظك", "أبدعت", "لعب نظيف", "هذي لك", "انتبه", "خلصنا", "صبر", "تمام" },
		new string[] { "أنا جاهز", "بسرعة لو سمحت", "ممتاز", "نعم", "لا", "ربما", "سامحني", "ولا يهمك" },
		new string[] { "ثاني", "صن", "أول", "حكم", "بس", "دبل", "أشكل", "قهوة" }
	};

	/// <summary>
	/// Indexes chats[pack][index] directly, so pack must be 0 to 6 and index 0 to 7, or the array
	/// access throws IndexOutOfRangeException. The phrase goes through ArabicFixer.Fix before it is
	/// returned.
	/// </summary>
	public static string ChatValues(int pack, int index)
	{
		return ArabicFixer.Fix(chats[pack][index]);
	}
}
