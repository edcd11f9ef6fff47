/// <summary>
/// Maps a MinElo to MaxElo band of Elo to one EloRank.
/// </summary>
public enum EloRank { None, Bronze, Silver, Gold }

[System.Serializable]
public class EloRankSystem
{
    public int MinElo;
    public int MaxElo;
    public EloRank Rank;
}
