/*
 * Int-backed enums that PlayNowRoomLogic stores as the room properties C6, C7 and C8.
 */
using UnityEngine;

public class Enums
{
    public enum GameType: int
    {
        Ranked,
        Normal
    }
    
    public enum PlaySystem: int
    {
        Restricted,
        free
    }
    
    public enum PlayersType: int
    {
        Golden,
        Original
    }
}
