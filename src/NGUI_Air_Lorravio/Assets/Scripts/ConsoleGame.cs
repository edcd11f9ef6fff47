using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

// The console game (the host's `--console` start): South is the human (ConsoleController, answers typed on standard input),
// West, North and East are the computer (AIController), over the game's GameModel, CardDeckModel, CardTable
// and RefereeEngine. Rounds are dealt, bid, played and scored as GameNetworkController does, until a team
// wins the game or the input ends (the controller's read then fails and the game stops).
public static class ConsoleGame
{
    public static void Run()
    {
        Answers answers = new Answers(Console.In);
        Console.SetIn(answers);
        GameModel model = new GameModel();
        // the game scene's GameNetworkController, which Player.IsTaker and the referee read (model, belote, projects,
        // doubling); its object stays inactive (its Awake wires the table's GUI) and is the one networkInstance answers
        GameObject scene = new GameObject("GameNetworkController");
        scene.SetActive(false);
        GameNetworkController network = scene.AddComponent<GameNetworkController>();
        typeof(GameNetworkController).GetField("_networkInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, network);
        network.model = model;
        network.pcCards = new Dictionary<Player, HandCards>();
        Player human = model.FirstTeam.FirstPlayer;
        var controllers = new Dictionary<Player, InterfaceController>();
        foreach (Player p in model.Players)
        {
            controllers[p] = p == human ? new ConsoleController(p, model) : new AIController(p, model);
            p.Name = controllers[p].UserName;
            network.pcCards[p] = (HandCards)scene.AddComponent(p == human ? typeof(PlayerHandCards) : typeof(ComputerHandCards));
        }
        RefereeEngine referee = new RefereeEngine(model);
        CardDeckModel deck = CardDeckModel.Instance;

        try
        {
            while (!referee.GameOver)
            {
                deck.shuffle();
                Deal(model, deck, null, 3, 3);
                Deal(model, deck, null, 2, 2);
                model.BidCard = deck.removeCardOnTop();
                CardColor color = CardColor.NONE;
                for (int i = 0; i < 8 && model.Taker == null; i++, model.nextPlayer())
                {
                    InterfaceController c = controllers[model.CurrentPlayer];
                    if (i < 4 ? c.BidFirstRound : (color = c.BidSecondRound) != CardColor.NONE)
                    {
                        model.CurrentPlayer.IsTaker = true;
                        model.TrumpColor = i < 4 ? model.BidCard.Color : color;
                    }
                }
                if (model.Taker == null)
                {
                    Console.WriteLine("All passed: new deal");
                    foreach (Player p in model.Players)
                    {
                        deck.addCards(p.Hand);
                        p.Hand.reset();
                    }
                    deck.addCard(model.BidCard);
                    model.prepareNextRound(false);
                    continue;
                }
                Console.WriteLine(model.Taker + " takes, trump " + model.TrumpColor);
                model.Taker.Hand.addCard(model.BidCard);
                Deal(model, deck, model.Taker, 2, 3);
                foreach (Player p in model.Players)
                    network.pcCards[p].HasBeloteRebelote = p.Hand.HasBeloteRebelote(model.TrumpColor);
                // nobody declares a project here, so the first player's team holds them (GameNetworkController.SetProjectWinningTeam)
                network.projectWinningTeam = model.getTeam(model.getNextPlayer(model.CurrentDistributer));

                Team lastTrickTeam = null;
                model.CurrentPlayer = model.getNextPlayer(model.CurrentDistributer);
                for (int trick = 0; trick < 8; trick++)
                {
                    for (int i = 0; i < 4; i++, model.nextPlayer())
                    {
                        CardModel card = controllers[model.CurrentPlayer].CardToPlay;
                        model.CurrentPlayer.Hand.removeCard(card);
                        model.Table.add(model.CurrentPlayer, card);
                    }
                    Player winner = referee.RoundWinnerPlayer;
                    Console.Write("Trick " + (trick + 1) + ":\n" + model.Table + winner + " wins the trick\n");
                    lastTrickTeam = model.getTeam(winner);
                    lastTrickTeam.CardStack.addAll(model.Table.removeAll());
                    model.CurrentPlayer = winner;
                }

                deck.addCards(model.FirstTeam.CardStack);
                deck.addCards(model.SecondTeam.CardStack);
                model.Table.Reset();
                int ours, theirs;
                RoundResult result = referee.getResultAndUpdateScore(model.getTeam(human), lastTrickTeam, out _, out _, out _, out _, out _, out _,
                    out _, out _, out _, out _, out ours, out theirs);
                Console.WriteLine("Round: " + result + " for " + model.getTeam(model.Taker) + "; " + model.FirstTeam + " +" + ours + ", " + model.SecondTeam + " +" + theirs);
                model.prepareNextRound(false);
            }
            Console.WriteLine(referee.GameWinner + " wins the game");
        }
        catch (Exception e) when (answers.Ended)
        {
            Console.WriteLine(e.Message);
        }
    }

    // Standard input as the controllers read it: at its end a read fails, as from a closed reader.
    class Answers : TextReader
    {
        readonly TextReader input;
        public bool Ended;

        public Answers(TextReader input) { this.input = input; }

        public override string ReadLine()
        {
            string line = input.ReadLine();
            Ended = line == null;
            return Ended ? throw new EndOfStreamException() : line;
        }
    }

    // Deals from the player after the distributer: `cards` to each, `takerCards` to the taker.
    static void Deal(GameModel model, CardDeckModel deck, Player taker, int takerCards, int cards)
    {
        Player p = model.CurrentDistributer;
        for (int i = 0; i < 4; i++)
        {
            p = model.getNextPlayer(p);
            for (int n = p == taker ? takerCards : cards; n > 0; n--)
                p.Hand.addCard(deck.removeCardOnTop());
            p.Hand.sort(model.TrumpColor);
        }
    }
}
