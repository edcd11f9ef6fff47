/// <summary>
/// Card ranks in this order; CardDeck indexes its face texts with these values.
/// </summary>
public enum CardValue
{
    SEVEN,
    EIGHT,
    NINE,
    JACK,
    QUEEN,
    KING,
    TEN,
    ACE
}
