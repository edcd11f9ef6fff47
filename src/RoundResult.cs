/// <summary>
/// Outcome of a round's contract, with NONE as no result.
/// </summary>
public enum RoundResult
{
    NONE,
    WON_CONTRACT,
    FAILED_CONTRACT
}
