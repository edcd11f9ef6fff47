public enum EmojisActionType
{
    Bomb,
    Tomato,
    Knife,
    Gun
}
