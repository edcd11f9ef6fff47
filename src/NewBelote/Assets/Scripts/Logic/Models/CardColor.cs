/// <summary>
/// NONE (0) stands for no suit; the four suits follow.
/// </summary>
public enum CardColor
{
    NONE,
    CLUB,
    HEART,
    DIAMOND,
    SPADE
}
