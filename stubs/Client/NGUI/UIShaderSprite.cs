// Stand-in for UIShaderSprite, the game's own UISprite subclass (a sprite drawn with a custom shader).
// Only its spriteName is used, which it inherits.
public class UIShaderSprite : UISprite
{
}
