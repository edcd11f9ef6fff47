/*
 * Holds the int list DefeatedBots; a null list passed in becomes an empty one, so the list is
 * never null.
 */
using System.Collections.Generic;

public class GameAIManager
{
    List<int> defeatedBots;

    public GameAIManager()
    {
        defeatedBots = new List<int>();
    }

    public GameAIManager(List<int> defeatedBots)
    {
        this.defeatedBots = defeatedBots ?? new List<int>();
    }

    public List<int> DefeatedBots
    {
        get { return defeatedBots; }
    }
}
