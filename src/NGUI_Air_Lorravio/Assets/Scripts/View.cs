/// <summary>
/// The prompts a controller shows to the human player.
/// </summary>
public interface View
{
    void askUserName();

    void askBidFirstRound();

    void askBidSecondRound();

    void askCardToPlay();

    void displayWarning(string warning);
}
