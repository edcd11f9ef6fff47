/// <summary>
/// Holds two plain int balances, money and hardcurrency. AddMoneyAmount changes only money and also
/// accepts negative amounts, which subtract.
/// </summary>
public class GameMoneyManager
{
    int money;
    int hardcurrency;

    public GameMoneyManager()
    {
    }

    public GameMoneyManager(int money)
    {
        this.money = money;
    }

    public GameMoneyManager(int money, int hardcurrency)
    {
        this.money = money;
        this.hardcurrency = hardcurrency;
    }

    public int Money
    {
        get { return money; }
        set { money = value; }
    }

    public int Hardcurrency
    {
        get { return hardcurrency; }
        set { hardcurrency = value; }
    }

    public void AddMoneyAmount(int amount)
    {
        money += amount;
    }
}
