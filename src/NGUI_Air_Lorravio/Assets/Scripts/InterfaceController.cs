/// <summary>
/// What the game asks of a player, whoever controls it (a human at the console or the AI).
/// </summary>
public interface InterfaceController
{
    Player Player { set; }

    string UserName { get; }

    bool BidFirstRound { get; }

    CardColor BidSecondRound { get; }

    CardModel CardToPlay { get; }
}
