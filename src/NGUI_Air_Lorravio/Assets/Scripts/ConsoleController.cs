/*
 * Reads a human player's choices from the console. Each property prompts through a
 * `ConsoleInterface` built on the same model, then rereads `Console.ReadLine` until the text fits
 * the allowed answers. Any exception while reading, matching or picking the card is rethrown as
 * one generic IO error, so callers see a single message whichever step failed. `UserName` only
 * shows the prompt and returns "Player South" without reading input.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
/// <summary>
/// A controller that communicate with the human player by console I/O.
/// </summary>
public class ConsoleController : InterfaceController
{

    protected internal GameModel model;
    private StreamReader br;
    protected internal View view;
    private Player player;

    public ConsoleController(Player player, GameModel model)
    {
        this.model = model;
        // Each controller builds its own console view over the model it receives.
        view = new ConsoleInterface(model);
        this.Player = player;
    }

    /// Initializes the player that will be controlled by this controller
    /// 
    /// <param name="player"> the human player that will be controlled by this controller </param>

    public virtual Player Player
    {
        set
        {
            player = value;
        }
    }

    /// 
    /// <returns> the name of the human player </returns>
    /// 

    public virtual string UserName
    {
        get
        {
            view.askUserName();
            return "Player South";
        }
    }

    /// 
    /// <returns> true to bid for the trump in rounds one, false to pass. </returns>
    /// 
    /// 

    public virtual bool BidFirstRound
    {
        get
        {
            view.askBidFirstRound();
            string answer = null;

            try
            {
                answer = Console.ReadLine();
                // Only a single uppercase Y or N passes, so "y", "yes" or " Y" prompt again; a
                // null from `ReadLine` at end of input makes `Regex.IsMatch` throw, which surfaces
                // as the IO error.
                while (!Regex.IsMatch(answer, "^[YN]$"))
                {
                    view.askBidFirstRound();
                    answer = Console.ReadLine();
                }
            }
            catch (Exception)
            {
                throw new Exception("IO error trying to read your answer!");
            }
            return answer.Equals("Y");
        }
    }

    /// 
    /// <returns> a suit/color to choose, otherwise color NONE for a pass (only valid in round two) </returns>
    /// 

    public virtual CardColor BidSecondRound
    {
        get
        {
            CardColor color = CardColor.NONE;
            view.askBidSecondRound();
            string answer = null;
            string choices = null;
            // The offered letters leave out the bid card's suit and always include N for pass;
            // e.g. a CLUB bid card allows D, H, S or N.
            CardColor trump = model.BidCard.Color;
            if (trump == CardColor.CLUB)
            {
                choices = "DHSN";

            }
            else if (trump == CardColor.DIAMOND)
            {
                choices = "HCSN";

            }
            else if (trump == CardColor.HEART)
            {
                choices = "DCSN";

            }
            else if (trump == CardColor.SPADE)
            {
                choices = "DHCN";

            }

            try
            {
                answer = Console.ReadLine();
                // `choices` becomes a character class such as "^[DHSN]$", which matches exactly
                // one listed letter.
                while (!Regex.IsMatch(answer, "^[" + choices + "]$"))
                {
                    view.askBidSecondRound();
                    answer = Console.ReadLine();
                }
            }
            catch (Exception)
            {
                throw new Exception("IO error trying to read your answer!");
            }
            // N matches none of these branches, so `color` stays NONE, the pass value.
            if (answer.Equals("D"))
            {
                color = CardColor.DIAMOND;
            }
            else if (answer.Equals("H"))
            {
                color = CardColor.HEART;
            }
            else if (answer.Equals("C"))
            {
                color = CardColor.CLUB;
            }
            else if (answer.Equals("S"))
            {
                color = CardColor.SPADE;
            }
            return color;
        }
    }

    /// 
    /// <returns> a card from the players hand
    /// </returns>

    public virtual CardModel CardToPlay
    {
        get
        {
            CardModel card = null;
            bool valid = false;

            try
            {
                int num = 0;
                while (!valid)
                {
                    view.askCardToPlay();
                    string answer = Console.ReadLine();
                    try
                    {
                        // Answers are 1-based positions in the hand.
                        num = int.Parse(answer);
                    }
                    catch (FormatException)
                    {
                        view.displayWarning("Wrong answer format. Try again.\n");
                    }
                    catch (OverflowException)
                    {
                        view.displayWarning("Wrong answer format. Try again.\n");
                    }
                    // Valid input lies in 1 to `Hand.Size`; e.g. with five cards, "0" or "6"
                    // prompt again and "3" passes.
                    valid = (num > 0) && (num <= player.Hand.Size);
                    if (!valid)
                    {
                        view.displayWarning("Wrong answer format. Try again.\n");
                    }
                }
                // Subtracts one to turn the 1-based answer into the hand's 0-based index, so "3"
                // takes index 2.
                card = player.Hand.getCard(num - 1);
            }
            catch (Exception)
            {
                throw new Exception("IO error trying to read your answer!");
            }
            return card;
        }
    }

}
