/// <summary>
/// A team of two players, each created with the given model, with its own CardStack and a nullable
/// score that starts at 0. addScore changes the score and notifies observers. Taker is true when
/// either player is taker.
/// </summary>
public class Team : Observable
{

        protected internal readonly Player firstPlayer;
        protected internal readonly Player secondPlayer;
        protected internal int? score;
        protected internal readonly CardStack cardStack;
        protected internal string name;

        public Team(GameModel model)
        {
            firstPlayer = new Player(model);
            secondPlayer = new Player(model);
            cardStack = new CardStack();
            score = 0;
        }

        public Team(string name, GameModel model) : this(model)
        {
            Name = name;
        }

    public virtual Player FirstPlayer
    {
        get
        {
            return firstPlayer;
        }
    }

    public virtual Player SecondPlayer
    {
        get
        {
            return secondPlayer;
        }
    }

    public virtual int? Score
    {
        get
        {
            return score;
        }
    }

    /// <summary>
    /// Nullable arithmetic applies: adding null makes the score null, and it stays null until
    /// resetScore. Observers are notified with no argument.
    /// </summary>
    public virtual void addScore(int? score)
    {
        this.score += score;
        setChanged();
        notifyObservers();
    }

    /// <summary>
    /// Unlike addScore, this does not notify observers.
    /// </summary>
    public virtual void resetScore()
    {
        score = 0;
    }

    public virtual CardStack CardStack
    {
        get
        {
            return cardStack;
        }
    }

    public virtual string Name
    {
        get
        {
            return name;
        }
            set
            {
                this.name = value;
            }
        }

    public virtual bool Taker
    {
        get
        {
            return (firstPlayer.Taker || secondPlayer.Taker);
        }
    }

    /// <summary>
    /// Reference equality; a non-Team argument makes the cast throw.
    /// </summary>
    public override bool Equals(object obj)
    {
        Team other = (Team)obj;

        return (other == this);
    }

    public override string ToString()
    {
        return name;
    }

}
