/// <summary>
/// Computer hand: picks its card by AI difficulty, ignoring index.
/// </summary>
public class ComputerHandCards : HandCards
{
	public int difficulty;

	public override CardModel ChooseCardToPlay(int index)
	{
		return player.Hand.getCard(player.Hand.AiPlayCard(difficulty));
	}
}
