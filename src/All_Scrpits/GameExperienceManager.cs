/// <summary>
/// Tracks experience and level from level 1. AddExperience adds to both the running total and the
/// current level's exp, and levels up while exp reaches level × 100. The int constructor replays a
/// saved total.
/// </summary>
public class GameExperienceManager
{
    const int expPerLevel = 100;

    int totalExp;
    int level = 1;
    int exp;

    public GameExperienceManager()
    {
    }

    public GameExperienceManager(int totalExp)
    {
        AddExperience(totalExp);
    }

    public int Level
    {
        get { return level; }
    }

    public int Exp
    {
        get { return exp; }
    }

    public int TotalExp
    {
        get { return totalExp; }
    }

    public int GetLevelExp()
    {
        return level * expPerLevel;
    }

    public void AddExperience(int amount)
    {
        totalExp += amount;
        exp += amount;
        // Example: at level 1, adding 350 gives 350 ≥ 100, so 250 at level 2; then 250 ≥ 200, so
        // 50 at level 3; 50 < 300 stops. A negative amount lowers exp but never the level.
        while (exp >= GetLevelExp())
        {
            exp -= GetLevelExp();
            level++;
        }
    }
}
