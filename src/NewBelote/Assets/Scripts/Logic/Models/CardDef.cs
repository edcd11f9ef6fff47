/// <summary>
/// Sprite data for one card: the atlas, the back sprite name, and the text and symbol that
/// GetSpriteName joins as symbol, dash, text, as in Heart-10 for the ten of hearts that CardDeck
/// builds.
/// </summary>
public class CardDef
{
    protected internal UIAtlas atlas;
    protected internal string back;
    protected internal string text;
    protected internal string symbol;

    public CardDef(UIAtlas atlas, string back, string text, string symbol)
    {
        this.atlas = atlas;
        this.back = back;
        this.text = text;
        this.symbol = symbol;
    }

    public virtual UIAtlas Atlas
    {
        get
        {
            return atlas;
        }
    }

    public virtual string Back
    {
        get
        {
            return back;
        }
    }

    public virtual string Text
    {
        get
        {
            return text;
        }
    }

    public virtual string Symbol
    {
        get
        {
            return symbol;
        }
    }

    public string GetSpriteName()
    {
        return symbol + "-" + text;
    }
}
