public class NGuiFriend
{
    public string id;
    public string userName;
    public string shortCode;
    public int level;
    public int avatarIndex;
    public bool isPremium;
}
