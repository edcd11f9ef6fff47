public enum EmojiType
{
    Moving,
    NotMoving,
    AppearInTarget
}
