/*
 * Room custom property keys, one array per player field with one key for each of four seats; index
 * i belongs to seat i+1, and the global alias lets code write RoomProperty unqualified.
 */
global using RoomProperty = Constants.RoomProperty;

namespace Constants
{
    public static class RoomProperty
    {
        public static readonly string[] Players = { "P1", "P2", "P3", "P4" };
        public static readonly string[] PlayersIDs = { "PID1", "PID2", "PID3", "PID4" };
        public static readonly string[] PlayersIcons = { "PIC1", "PIC2", "PIC3", "PIC4" };
        public static readonly string[] PlayersPremStates = { "PPS1", "PPS2", "PPS3", "PPS4" };
        public static readonly string[] PlayersRanks = { "PR1", "PR2", "PR3", "PR4" };
    }
}
