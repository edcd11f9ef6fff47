/// <summary>
/// The first four share names and values with EmojisActionType; None is extra.
/// </summary>
public enum ExplosionType
{
    Bomb,
    Tomato,
    Knife,
    Gun,
    None
}
