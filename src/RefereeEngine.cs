/*
 * Scores one finished round of a two-team trick game and decides when the game ends. It reads the
 * GameModel for teams, taker and trump, and the shared GameNetworkController.networkInstance for
 * Belote flags, the project-winning team, doubleFactor and rounds played. Both result methods
 * follow the same path: collect each team's card points, build raw sums with projects, Belote and
 * capot bonuses, apply the doubleFactor rule to settle the contract, then round through
 * RoundUpScores and add the units to each Team. calculateRoundPoints resets a team's card stack,
 * so each stack is counted once per round; GameOver and GameWinner read the updated scores
 * afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public class RefereeEngine  {


    private GameModel model;
    /// <summary>
    /// Team holding Belote in the latest scoring call; rebuilt from scratch at the start of each
    /// result method.
    /// </summary>
    private Team beloteTeam;

    private int ourSumTemp;
    private int theirSumTemp;

    /// <summary>
    /// Score at or above which GameOver can become true; also the fixed award for the winning side
    /// when doubleFactor is 6.
    /// </summary>
    private readonly int FINAL_SCORE = 152;

    public RefereeEngine(GameModel model)
    {
        this.model = model;
    }

    /// <summary>
    /// Team of the player who wins the cards currently on the table, judged with the model's trump
    /// colour.
    /// </summary>
    public virtual Team RoundWinner
    {
        get
        {
            Player roundWinner = model.Table.getWinner(model.TrumpColor);
            return model.getTeam(roundWinner);
        }
    }


    public virtual Player RoundWinnerPlayer
    {
        get
        {
            return model.Table.getWinner(model.TrumpColor);
        }
    }


    /* Returns result from taker's perspective, it is applied on the whole round */
    public virtual RoundResult getResultAndUpdateScore(Team myTeam, Team lastRoundWinner, out int ourPoints, out int theirPoints, out int ourGround, out int theirGround, out int ourSum, out int theirSum, out List<Project> ourProjects, out List<Project> theirProjects, out bool themBelote, out bool usBelote, out int ourRoundedSum, out int theirRoundedSum)
    {


        // Every player is scanned; if more than one reports HasBeloteRebelote, the one later in
        // model.players decides beloteTeam, and null means nobody has it.
        beloteTeam = null;
        foreach (Player ply in model.players)
        {
            if (GameNetworkController.networkInstance.pcCards[ply].HasBeloteRebelote)
            {
                beloteTeam = model.getTeam(ply);
            }
        }


        // Only one team scores projects: every project in both hands of projectWinningTeam is
        // summed into projScore, and the list goes to whichever side myTeam is on, the other side
        // getting an empty list.
        Team teamWhoGotProjects = GameNetworkController.networkInstance.projectWinningTeam;
        List<Project> projects = new List<Project>();
        int projScore = 0;
        foreach (Project proj in teamWhoGotProjects.firstPlayer.hand.projects)
        {
            projScore += proj.GetScore();
            projects.Add(proj);
        }
        foreach (Project proj in teamWhoGotProjects.secondPlayer.hand.projects)
        {
            projScore += proj.GetScore();
            projects.Add(proj);
        }

        if (myTeam == teamWhoGotProjects)
        {
            ourProjects = projects;
            theirProjects = new List<Project>();
        }
        else
        {
            theirProjects = projects;
            ourProjects = new List<Project>();
        }

        Team takerTeam = model.getTeam(model.Taker);
        // calculateRoundPoints adds 10 for the last-trick winner and then empties the stack, so
        // this call and the defender one must each run once, before anything else reads the
        // stacks.
        int takerPoints = calculateRoundPoints(takerTeam, model.TrumpColor, takerTeam.Equals(lastRoundWinner));

        usBelote = (myTeam == beloteTeam);
        themBelote = (model.getOppositeTeam(myTeam) == beloteTeam);

        Team opponentTeam = null;
        if (takerTeam.Equals(model.FirstTeam))
            opponentTeam = model.SecondTeam;
        else
            opponentTeam = model.FirstTeam;

        int defenderPoints = calculateRoundPoints(opponentTeam, model.TrumpColor, opponentTeam.Equals(lastRoundWinner));

       

        #region second method

        RoundResult result = RoundResult.NONE;

        #endregion


        // Set when one side scored zero: capLooser is then the team that took every point
        // (defenders at 0 makes it the taker team), and that team receives the 90 capot bonus
        // below.
        Team capLooser = null;


        if (defenderPoints == 0)
        {
            capLooser = takerTeam;
        }
        else if (takerPoints == 0)
        {
            capLooser = opponentTeam;
        }

        if (myTeam == takerTeam)
        {
            // Reported points exclude the 10 last-trick bonus: a taker with 90 card points who
            // took the last trick gets 100 from calculateRoundPoints and reports 90.
            ourPoints = takerPoints - (takerTeam == lastRoundWinner ? 10 : 0);
            theirPoints = defenderPoints - (opponentTeam == lastRoundWinner ? 10 : 0);
        }

        else
        {
            theirPoints = takerPoints - (takerTeam == lastRoundWinner ? 10 : 0);
            ourPoints = defenderPoints - (opponentTeam == lastRoundWinner ? 10 : 0);
        }

        // Ground goes entirely to the last-trick winner's side, 100 when there was a capot and 10
        // otherwise; the other side gets 0.
        if (myTeam == lastRoundWinner)
        {
            if (capLooser != null)
            {
                ourGround = 100;
                theirGround = 0;
            }
            else
            {
                ourGround = 10;
                theirGround = 0;
            }
        }
        else
        {
            if (capLooser != null)
            {
                theirGround = 100;
                ourGround = 0;
            }
            else
            {
                theirGround = 10;
                ourGround = 0;
            }
        }


        // First pass, withoutDouble true: raw sums of points, projects, 20 for Belote and 90 for
        // capot, with no doubling; these are what ourSum and theirSum report.
        int takerScore = CalculateBeforeRounding(takerPoints, ((takerTeam == teamWhoGotProjects) ? projScore : 0), takerTeam == beloteTeam, takerTeam == capLooser, true, true, capLooser != null);
        int opponentScore = CalculateBeforeRounding(defenderPoints, ((opponentTeam == teamWhoGotProjects) ? projScore : 0), opponentTeam == beloteTeam, opponentTeam == capLooser, true, false, capLooser != null);

        if (myTeam == takerTeam)
        {
            ourSum = takerScore;
            theirSum = opponentScore;
            ourSumTemp = takerScore;
            theirSumTemp = opponentScore;
        }
        else
        {
            theirSum = takerScore;
            ourSum = opponentScore;
            theirSumTemp = takerScore;
            ourSumTemp = opponentScore;
        }


        // Second pass applies the doubleFactor rules of CalculateBeforeRounding; these values
        // decide and score the contract.
        takerScore = CalculateBeforeRounding(takerPoints,((takerTeam == teamWhoGotProjects) ? projScore : 0), takerTeam == beloteTeam, takerTeam == capLooser, false, true, capLooser != null);
        opponentScore = CalculateBeforeRounding(defenderPoints, ((opponentTeam == teamWhoGotProjects) ? projScore : 0), opponentTeam == beloteTeam, opponentTeam == capLooser, false, false, capLooser != null);

        // For doubleFactor 3, 4 or 5 the taker wins ties. A winning taker takes everything: both
        // teams' card points, all projects, Belote if any team holds it and capot if there was
        // one, while the opponents get 0. A losing taker gets 0 and the opponents take the same
        // combined total.
        if ((GameNetworkController.networkInstance.doubleFactor == 3 || GameNetworkController.networkInstance.doubleFactor == 4 || GameNetworkController.networkInstance.doubleFactor == 5) && opponentScore <= takerScore)
        {
            //Taker team won, apply given score
            result = RoundResult.WON_CONTRACT;
            Debug.Log("first Condition fe 7esbet el double $#^@%&#&!#$&!#$&@!");

            //score
            opponentScore = CalculateBeforeRounding(0, 0, false, false, false, false, capLooser != null);
            takerScore = CalculateBeforeRounding(defenderPoints + takerPoints, projScore, beloteTeam != null, capLooser != null, false, true, capLooser != null);
        }
        else
        {
            if (GameNetworkController.networkInstance.doubleFactor == 3 || GameNetworkController.networkInstance.doubleFactor == 4 || GameNetworkController.networkInstance.doubleFactor == 5)
            {

                result = RoundResult.FAILED_CONTRACT;
                Debug.Log("Second Condition fe 7esbet el double $#^@%&#&!#$&!#$&@!");


                //score
                takerScore = CalculateBeforeRounding(0, 0, false, false, false, true, capLooser != null);
                opponentScore = CalculateBeforeRounding(defenderPoints + takerPoints, projScore, beloteTeam != null, capLooser != null, false, false, capLooser != null);

            }
            else
            {


                //Taker team lost the round, Opponent team won, give opponent score
                if (takerScore <= opponentScore)
                {
                    // Outside doubleFactor 3 to 5 a tie goes to the opponents: the taker needs a
                    // strictly higher score or the opponents take the combined total; a winning
                    // taker keeps the second-pass scores unchanged.
                    result = RoundResult.FAILED_CONTRACT;
                    Debug.Log("third Condition fe 7esbet el double $#^@%&#&!#$&!#$&@!");

                    //score
                    takerScore = CalculateBeforeRounding(0, 0, false, false, false, true, capLooser != null);
                    opponentScore = CalculateBeforeRounding(defenderPoints + takerPoints, projScore, beloteTeam != null, capLooser != null, false, false, capLooser != null);
                }
                else
                {
                    Debug.Log("forth Condition fe 7esbet el double $#^@%&#&!#$&!#$&@!");

                    result = RoundResult.WON_CONTRACT;
                }
            }
        }


        // doubleFactor 6 skips rounding: the higher second-pass score takes FINAL_SCORE outright
        // and the other side 0, with the taker winning ties (80 against 80 gives the taker 152),
        // then the method returns.
        if (GameNetworkController.networkInstance.doubleFactor == 6)
        {
            if (takerScore < opponentScore)
            {
                ourRoundedSum = (myTeam == takerTeam) ? 0 : FINAL_SCORE;
                theirRoundedSum = (myTeam != takerTeam) ? 0 : FINAL_SCORE;
                takerTeam.addScore(0);
                opponentTeam.addScore(FINAL_SCORE);
            }
            else
            {
                ourRoundedSum = (myTeam == takerTeam) ? FINAL_SCORE : 0;
                theirRoundedSum = (myTeam != takerTeam) ? FINAL_SCORE : 0;
                takerTeam.addScore(FINAL_SCORE);
                opponentTeam.addScore(0);
            }
            Debug.Log("Gahwa condition $#^@%&#&!#$&!#$&@!");
            return result;
        }
        else
        {
         
        
        // Otherwise both scores are rounded together and turned into game units before addScore;
        // with a trump colour, 87 and 75 become 90 and 70, then 9 and 7.
        int takerScoreWithoutDoubling = takerScore;
        int opponentScoreWithoutDoubling = opponentScore;
        RoundUpScores(ref takerScoreWithoutDoubling, ref opponentScoreWithoutDoubling);
        ourRoundedSum = (myTeam == takerTeam) ? takerScoreWithoutDoubling : opponentScoreWithoutDoubling;
        theirRoundedSum = (myTeam != takerTeam) ? takerScoreWithoutDoubling : opponentScoreWithoutDoubling;
       

        takerTeam.addScore(takerScoreWithoutDoubling);
        opponentTeam.addScore(opponentScoreWithoutDoubling);




        return result;
        }
    }

    /* Returns result from taker's perspective, it is applied on the whole round */
    public virtual RoundResult getResultAndUpdateScoreCheat(Team myTeam,Team cheater,bool cheated,out int ourPoints, out int theirPoints, out int ourGround, out int theirGround, out int ourSum, out int theirSum, out List<Project> ourProjects, out List<Project> theirProjects, out bool themBelote, out bool usBelote, out int ourRoundedSum, out int theirRoundedSum)
    {


        // Variant where a cheating claim settles the round. The favoured side is the team other
        // than cheater when cheated is true, and cheater itself when cheated is false; card points
        // and projects go only to that side.
        beloteTeam = null;
        foreach (Player ply in model.players)
        {
            if (GameNetworkController.networkInstance.pcCards[ply].HasBeloteRebelote)
            {
                beloteTeam = model.getTeam(ply);
            }
        }


        Team teamWhoGotProjects = GameNetworkController.networkInstance.projectWinningTeam;
        List<Project> projects = new List<Project>();
        int projScore = 0;

        // Projects count only when projectWinningTeam is the favoured side; otherwise projScore
        // stays 0 and both lists are empty.
        if ((cheater != teamWhoGotProjects&&cheated)||(cheater == teamWhoGotProjects&&!cheated))
        {
            foreach (Project proj in teamWhoGotProjects.firstPlayer.hand.projects)
        {
            projScore += proj.GetScore();
            projects.Add(proj);
        }
        foreach (Project proj in teamWhoGotProjects.secondPlayer.hand.projects)
        {
            projScore += proj.GetScore();
            projects.Add(proj);
        }
    }

        if (myTeam == teamWhoGotProjects)
        {
            ourProjects = projects;
            theirProjects = new List<Project>();
        }
        else
        {
            theirProjects = projects;
            ourProjects = new List<Project>();
        }

        int takerPoints;
        Team takerTeam = model.getTeam(model.Taker);
        // Real card points, with no last-trick bonus, are kept only for the capot check. The stack
        // is then cleared, and a favoured taker gets a flat 162 with a trump colour or 135
        // without, while an unfavoured taker gets 0.
        int takerPointsRound = calculateRoundPoints(takerTeam, model.TrumpColor, false);
        takerTeam.cardStack.Cards.Clear();
        if ((cheater == takerTeam && cheated) || (cheater != takerTeam && !cheated))
        {
            takerPoints = 0;
        }
        else
        {

            if (model.trumpColor!=CardColor.NONE)
            takerPoints = 162;
            else
                takerPoints = 135;


        }
        // Belote flags are reported only when the favoured side holds Belote, seen from myTeam;
        // the 20-point Belote bonus in the sums still follows beloteTeam itself.
        themBelote = usBelote = false;
        if (beloteTeam != null)
        {
            if ((myTeam == cheater && !cheated) || (myTeam != cheater && cheated))
            {
                usBelote = (myTeam == beloteTeam);
            }
            else
            {
                themBelote = (model.getOppositeTeam(myTeam) == beloteTeam);
            }
        }

        Team opponentTeam = null;
        if (takerTeam.Equals(model.FirstTeam))
            opponentTeam = model.SecondTeam;
        else
            opponentTeam = model.FirstTeam;

        int defenderPoints;
        // Mirrors the taker: real points kept for the capot check, stack cleared, and the flat 162
        // or 135 given only when the defenders are the favoured side.
        int defenderPointsRound = calculateRoundPoints(opponentTeam, model.TrumpColor, false);
        opponentTeam.cardStack.Cards.Clear();
        if ((cheater == opponentTeam && cheated) || (cheater != opponentTeam && !cheated))
        {
            defenderPoints = 0;
        }
        else
        {
            if (model.trumpColor != CardColor.NONE)
                defenderPoints = 162;
            else
                defenderPoints = 135;
        }

        #region second method

        RoundResult result = RoundResult.NONE;

        #endregion

        Team capLooser = null;
        // Capot is considered only once tableRoundScore.roundsPlayed exceeds 4, and it is judged
        // on the real card points captured above, not on the flat values.
        if (GameNetworkController.networkInstance.tableRoundScore.roundsPlayed > 4)
        {
            if (defenderPointsRound == 0)
            {
                capLooser = takerTeam;
            }
            else if (takerPointsRound == 0)
            {
                capLooser = opponentTeam;
            }
        }

        if (myTeam == takerTeam)
        {
            ourPoints = takerPoints;
            theirPoints = defenderPoints;
        }

        else
        {
            theirPoints = takerPoints;
            ourPoints = defenderPoints;
        }




        // Ground is always 0 here. The 90 capot bonus goes straight into points, and only when
        // capLooser is the favoured side: a favoured taker with a trump colour and a capot ends at
        // 162 + 90 = 252 points.
        theirGround = 0;
            ourGround = 0;

            if ((cheater != myTeam && cheated) || (cheater == myTeam && !cheated))
            {
                if (capLooser == myTeam)
                {
                    ourPoints += 90;
                }
            }
            else
            
            {
                if (capLooser != myTeam && capLooser != null)
                {
                    theirPoints += 90;
                }
            }
        
        // Copies the possibly bonused points back into the taker and defender variables, since the
        // bonus was applied from myTeam's view.
        if (myTeam == takerTeam)
        {
            takerPoints = ourPoints;
            defenderPoints = theirPoints;
        }
        else
        {
            takerPoints = theirPoints;
            defenderPoints = ourPoints;
        }
        // hasCapot and theresCapot are false in every call below, so projects are never dropped
        // and the second pass always multiplies by doubleFactor - 1.
        int takerScore = CalculateBeforeRounding(takerPoints, ((takerTeam == teamWhoGotProjects) ? projScore : 0), takerTeam == beloteTeam, false, true, true, false);
        int opponentScore = CalculateBeforeRounding(defenderPoints, ((opponentTeam == teamWhoGotProjects) ? projScore : 0), opponentTeam == beloteTeam, false, true, false, false);

        if (myTeam == takerTeam)
        {
            ourSum = takerScore;
            theirSum = opponentScore;
        }
        else
        {
            theirSum = takerScore;
            ourSum = opponentScore;
        }


        takerScore = CalculateBeforeRounding(takerPoints, ((takerTeam == teamWhoGotProjects) ? projScore : 0), takerTeam == beloteTeam, false, false, true, false);
        opponentScore = CalculateBeforeRounding(defenderPoints, ((opponentTeam == teamWhoGotProjects) ? projScore : 0), opponentTeam == beloteTeam, false, false, false, false);

        // Same contract decision, doubleFactor 6 award and rounding as in getResultAndUpdateScore,
        // run on the flat values. A favoured taker with a trump colour, no projects, no Belote and
        // doubleFactor 2 wins 162 against 0, which rounds to 16 and 0.
        if ((GameNetworkController.networkInstance.doubleFactor == 3 || GameNetworkController.networkInstance.doubleFactor == 4 || GameNetworkController.networkInstance.doubleFactor == 5) && opponentScore <= takerScore)
        {
            //Taker team won, apply given score
            result = RoundResult.WON_CONTRACT;
            Debug.Log("First Condition fe 7esbet el double (cheat) $#^@%&#&!#$&!#$&@!");

            //score
            opponentScore = CalculateBeforeRounding(0, 0, false, false, false, false, false);
            takerScore = CalculateBeforeRounding(defenderPoints + takerPoints, projScore, beloteTeam != null, false, false, true, false);
        }
        else
        {
            if (GameNetworkController.networkInstance.doubleFactor == 3 || GameNetworkController.networkInstance.doubleFactor == 4 || GameNetworkController.networkInstance.doubleFactor == 5)
            {

                result = RoundResult.FAILED_CONTRACT;
                Debug.Log("Second Condition fe 7esbet el double (cheat) $#^@%&#&!#$&!#$&@!");


                //score
                takerScore = CalculateBeforeRounding(0, 0, false, false, false, true, false);
                opponentScore = CalculateBeforeRounding(defenderPoints + takerPoints, projScore, beloteTeam != null, false, false, false, false);

            }
            else
            {


            //Taker team lost the round, Opponent team won, give opponent score
            if (takerScore <= opponentScore)
            {
                result = RoundResult.FAILED_CONTRACT;
                    Debug.Log("Third Condition fe 7esbet el double (cheat) $#^@%&#&!#$&!#$&@!");

                //score
                takerScore = CalculateBeforeRounding(0, 0, false, false, false, true, false);
                opponentScore = CalculateBeforeRounding(defenderPoints + takerPoints, projScore, beloteTeam != null, false, false, false, false);
                }
            else
            {

                result = RoundResult.WON_CONTRACT;
                    Debug.Log("A5ER Condition fe 7esbet el double (cheat) $#^@%&#&!#$&!#$&@!");
                }
            }
        }
        if (GameNetworkController.networkInstance.doubleFactor == 6)
        {
            if (takerScore < opponentScore)
            {
                ourRoundedSum = (myTeam == takerTeam) ? 0 : FINAL_SCORE;
                theirRoundedSum = (myTeam != takerTeam) ? 0 : FINAL_SCORE;
                takerTeam.addScore(0);
                opponentTeam.addScore(FINAL_SCORE);
            }
            else
            {
                ourRoundedSum = (myTeam == takerTeam) ? FINAL_SCORE : 0;
                theirRoundedSum = (myTeam != takerTeam) ? FINAL_SCORE : 0;
                takerTeam.addScore(FINAL_SCORE);
                opponentTeam.addScore(0);
            }
            Debug.Log("Gahwa condition (cheat) $#^@%&#&!#$&!#$&@!");
            return result;
        }
        else
        {

        
            int takerScoreWithoutDoubling = takerScore;
        int opponentScoreWithoutDoubling = opponentScore;
        RoundUpScores(ref takerScoreWithoutDoubling, ref opponentScoreWithoutDoubling);
        ourRoundedSum = (myTeam == takerTeam) ? takerScoreWithoutDoubling : opponentScoreWithoutDoubling;
        theirRoundedSum = (myTeam != takerTeam) ? takerScoreWithoutDoubling : opponentScoreWithoutDoubling;
       

        takerTeam.addScore(takerScoreWithoutDoubling);
        opponentTeam.addScore(opponentScoreWithoutDoubling);




        return result;
        }
    }

    /// <summary>
    /// withoutDouble true returns the raw sum. Otherwise, when a team made capot, projects are
    /// dropped for any team without hasCapot and nothing is multiplied; with no capot, points plus
    /// projects are multiplied by doubleFactor - 1 while Belote stays a flat 20. Example: 100
    /// points, 20 in projects, Belote and doubleFactor 3 give (100 + 20) * 2 + 20 = 260;
    /// doubleFactor 2 gives 140.
    /// </summary>
    private int CalculateBeforeRounding(int originalScore, int ProjectScore, bool hasBelote, bool hasCapot, bool withoutDouble, bool isTaker, bool theresCapot)
    {
        if (withoutDouble)
        {
            return originalScore + ProjectScore + (hasBelote ? 20 : 0) + (hasCapot ? 90 : 0);
        }
        else
        {
            //theresCapot == true when somebody played capot
            if (theresCapot)
            {
                if (isTaker && !hasCapot )
                {
                    //taker but has no capot: reset projects to 0
                    ProjectScore = 0;
                }
                else if (!isTaker && !hasCapot )
                {
                    ProjectScore = 0;
                }
                return originalScore + ProjectScore + (hasBelote ? 20 : 0) + (hasCapot ? 90 : 0);
            }

            return (originalScore+ProjectScore) * (GameNetworkController.networkInstance.doubleFactor-1) + (hasBelote ? 20 : 0) + (hasCapot ? 90 * (GameNetworkController.networkInstance.doubleFactor - 1) : 0);
        }
    }



    /// <summary>
    /// The two scores are rounded to tens against each other. The threshold is 6 with a trump
    /// colour and 5 without. When last digits differ, each score rounds up to the next ten if its
    /// digit is above the threshold and down otherwise. When the digits are equal and 5 or 6, the
    /// opponent rounds up and the taker down; any other equal digits are left as they are.
    /// </summary>
    public void RoundUpScores(ref int takerScore, ref int opponentScore)
    {
        int roundUpThreshold = model.trumpColor != CardColor.NONE ? 6 : 5;
        int teamScoreFraction = GetFraction(takerScore);
        int opponentTeamScoreFraction = GetFraction(opponentScore);
        Debug.Log("Taker fraction " + teamScoreFraction);
        Debug.Log("Opponent fraction " + opponentTeamScoreFraction);

        if (teamScoreFraction != opponentTeamScoreFraction)
        {
            if (teamScoreFraction > roundUpThreshold)
            {
                takerScore = takerScore + (10 - teamScoreFraction);
            }
            else
            {
                takerScore = takerScore - (teamScoreFraction);
            }
            if (opponentTeamScoreFraction > roundUpThreshold)
            {
                opponentScore = opponentScore + (10 - opponentTeamScoreFraction);
            }
            else
            {
                opponentScore = opponentScore - (opponentTeamScoreFraction);
            }
        }
        else if (teamScoreFraction == 5 || teamScoreFraction == 6)
        {

            opponentScore = opponentScore + (10 - opponentTeamScoreFraction);
            takerScore = takerScore - (teamScoreFraction);
        }

        // Trump scores are divided by 10 and no-trump scores by 5, with integer truncation. Trump
        // 85 and 75 become 80 and 80, then 8 and 8; trump 83 and 73 stay and give 8 and 7;
        // no-trump 66 and 69 become 70 and 70, then 14 and 14.
        int divideBy = model.trumpColor != CardColor.NONE ? 10 : 5;
        takerScore = takerScore / divideBy;
        opponentScore = opponentScore / divideBy;

    }

    /// <summary>
    /// Last decimal digit through float arithmetic, with RoundToInt absorbing float error: 87 gives
    /// 8.7 - 8 = 0.7, which times 10 rounds to 7.
    /// </summary>
    private int GetFraction(int number)
    {
        return Mathf.RoundToInt((((float)number / 10f) - (number / 10)) * 10);
    }


    /// <summary>
    /// Sums each card's points under the trump colour, adds 10 for the last-trick winner, then
    /// resets the stack, so a second call for the same team in a round returns only the bonus.
    /// </summary>
    private int calculateRoundPoints(Team team, CardColor trumpColor, bool isLastRoundWinner)
    {

        int sum = 0;

        Debug.Log("Number of cards : " + team.CardStack.cards.Count);
        foreach (CardModel card in team.CardStack.Cards)
        {
            sum += card.getPoints(trumpColor);
        }

        if (isLastRoundWinner)
        {
            sum += 10;
        }

        //Reset cardStack
        team.CardStack.reset();

        return sum;

    }

    /// <summary>
    /// Same card sum, but without the last-trick bonus and without resetting, so it can be read at
    /// any time without changing the stack.
    /// </summary>
    public int GetCardStackScore(Team team, CardColor trumpColor)
    {
        int sum = 0;
        foreach (CardModel card in team.CardStack.Cards)
        {
            sum += card.getPoints(trumpColor);
        }

        return sum;
    }

    /// <summary>
    /// Needs one team at FINAL_SCORE or above and the two scores to differ; equal scores keep the
    /// game going even past the target.
    /// </summary>
    public virtual bool GameOver
    {
        get
        {
            return (model.FirstTeam.Score >= FINAL_SCORE || model.SecondTeam.Score >= FINAL_SCORE) && model.FirstTeam.Score != model.SecondTeam.Score;
        }
    }

    /// <summary>
    /// Null until GameOver; after that, the team with the higher score, which GameOver guarantees
    /// is strictly higher.
    /// </summary>
    public virtual Team GameWinner
    {
        get
        {
            if (!GameOver)
            {
                return null;
            }
            if (model.FirstTeam.Score > model.SecondTeam.Score)
            {
                return model.FirstTeam;
            }
            return model.SecondTeam;
        }
    }

}
