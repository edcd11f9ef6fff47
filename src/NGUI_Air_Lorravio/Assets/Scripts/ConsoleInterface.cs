/*
 * Console view of a GameModel: it prints the prompts a player faces and echoes model changes. The
 * constructor registers one handler on the model and both teams; a team change prints both scores,
 * and a model change whose argument is a CardModel prints it as the bid card. Hands print from the
 * current player, numbered from 1 when a card to play is asked for.
 */
using System;
using System.Text;

/// <summary>
/// A view that prints the prompts and the state of the game on the console.
/// </summary>
public class ConsoleInterface : View
{

    protected internal GameModel model;

    public ConsoleInterface(GameModel model)
    {
        this.model = model;
        model.addObserver(Update);
        model.FirstTeam.addObserver(Update);
        model.SecondTeam.addObserver(Update);
    }

    private void Update(Observable observable, object arg)
    {
        // Teams are checked first, so any team notification prints the scores whatever its
        // argument.
        if (observable is Team)
        {
            Console.Out.WriteLine(model.FirstTeam + ": " + model.FirstTeam.Score + " - " + model.SecondTeam + ": " + model.SecondTeam.Score);
        }
        else if (arg is CardModel)
        {
            Console.Out.Write("Bid card: " + arg);
        }
    }

    public virtual void askUserName()
    {
        Console.Out.WriteLine("What is your name?");
    }

    public virtual void askBidFirstRound()
    {
        displayHand(false);
        Console.Out.Write("Bid card: " + model.BidCard);
        Console.Out.WriteLine("Take it? (Y/N)");
    }

    public virtual void askBidSecondRound()
    {
        displayHand(false);
        StringBuilder choices = new StringBuilder();
        foreach (CardColor color in Enum.GetValues(typeof(CardColor)))
        {
            // Lists only colors other than the bid card's, each after its first letter, e.g.
            // C=CLUB when the bid card is a heart.
            if (color != CardColor.NONE && color != model.BidCard.Color)
            {
                choices.Append(color.ToString()[0]).Append("=").Append(color).Append(", ");
            }
        }
        Console.Out.Write("Bid card: " + model.BidCard);
        Console.Out.WriteLine("Choose the trump (" + choices + "N=pass)");
    }

    public virtual void askCardToPlay()
    {
        Console.Out.WriteLine("Trump: " + model.TrumpColor);
        Console.Out.Write("Table:\n" + model.Table);
        displayHand(true);
        Console.Out.WriteLine("Card to play (1-" + model.CurrentPlayer.Hand.Size + ")?");
    }

    public virtual void displayWarning(string warning)
    {
        Console.Out.Write(warning);
    }

    private void displayHand(bool numbered)
    {
        Console.Out.WriteLine(model.CurrentPlayer.Name + ", your hand:");
        int number = 1;
        foreach (CardModel card in model.CurrentPlayer.Hand.Cards)
        {
            Console.Out.Write((numbered ? number + ") " : "  ") + card);
            number++;
        }
    }
}
