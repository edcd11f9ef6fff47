/// <summary>
/// Computer-controlled player that answers the game's controller queries without input. It always
/// passes in both bidding rounds, returning false and then `CardColor.NONE`, and plays the first
/// card of its hand. `UserName` finds the seat by comparing against the model's team slots. First
/// team's first player is South, second team's first is West, first team's second is North, and
/// anyone else is East.
/// </summary>
public class AIController : InterfaceController
{

    protected internal GameModel model;
    private Player player;

    ///
    /// <param name="player"> the AI player that will be controlled by this controller </param>
    /// <param name="model"> the model associated with the game </param>
    public AIController(Player player, GameModel model)
    {
        this.model = model;
        this.Player = player;
    }

    public virtual Player Player
    {
        set
        {
            player = value;
        }
    }

    public virtual string UserName
    {
        get
        {
            if (model.FirstTeam.FirstPlayer.Equals(player))
            {
                return "Player South";
            }
            else if (model.SecondTeam.FirstPlayer.Equals(player))
            {
                return "Player West";
            }
            else if (model.FirstTeam.SecondPlayer.Equals(player))
            {
                return "Player North";
            }
            else
            {
                return "Player East";
            }
        }
    }

    public virtual bool BidFirstRound
    {
        get
        {
            return false;
        }
    }

    public virtual CardColor BidSecondRound
    {
        get
        {
            return CardColor.NONE;
        }
    }

    public virtual CardModel CardToPlay
    {
        get
        {
            return player.Hand.getCard(0);
        }
    }

}
