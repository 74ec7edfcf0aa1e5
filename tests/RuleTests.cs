/*
 * Checks the rules the table relies on by setting cards, balances and random seeds directly, then
 * calling the controllers. Spot tests set the player and banker cards and call CheckBettingResults
 * without a deal. The final-bet tests probe seeds until one deals the last three cards in, or out
 * of, the order shown. They then replay that seed for the real deal.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on: settling the spots, running out of money, chip drags, the final bet.</summary>
public class RuleTests : Play
{
    /// <summary>
    /// Columns: spot, player card, banker card, whether the spot wins, and whether its chip stays.
    /// Spot 5 wins on a player 5 over banker 3, loses at 5 against 5, and stays at 2 against 3. A
    /// kept chip that did not win keeps a transparent border.
    /// </summary>
    [Theory]
    [InlineData(5, 5, 3, true, true)]
    [InlineData(5, 5, 5, false, false)]
    [InlineData(5, 2, 3, false, true)]
    [InlineData(14, 9, 4, true, true)]
    [InlineData(14, 4, 4, false, false)]
    [InlineData(15, 7, 1, true, true)]
    [InlineData(15, 8, 1, false, false)]
    [InlineData(16, 8, 1, true, true)]
    [InlineData(16, 7, 1, false, false)]
    public void EachKindOfSpotWinsLosesOrStays(int spot, int player, int banker, bool winner, bool keepChip)
    {
        NewGame();
        Do("click Board " + spot + "/Bet");
        CardController cc = Get<CardController>();
        cc.playersCard = new CardData { number = player };
        cc.bankersCard = new CardData { number = banker };
        // The cards are set directly, so the result does not depend on the shuffle.
        Bets.CheckBettingResults();
        BoardNumberScript b = Spot(spot);
        Assert.Equal(winner, b.winner);
        Assert.Equal(keepChip, b.keepChip);
        Assert.Equal(winner ? 20 : 10, b.currentChip.value);
        if (winner || !keepChip) Assert.Equal(winner ? Bets.winColour : Bets.loseColor, b.winLoseBorder.color);
        else Assert.Equal(0, b.winLoseBorder.color.a);
        Assert.Equal(!keepChip, Bets.chipsToRemove.Contains(b.currentChip.transform));
    }

    [Theory]
    [InlineData(0, false, true)]
    [InlineData(0, true, false)]
    [InlineData(10, false, false)]
    public void OutOfMoneyOnlyWithNoBalanceAndNoChipOnTheTable(int balance, bool chip, bool outOfMoney)
    {
        NewGame();
        if (chip) Do("click Board 1/Bet");
        Bets.yourMoney = balance;
        // Running out needs both a zero balance and no chip on the table.
        Assert.Equal(outOfMoney, Bets.CheckForNoMoney());
    }

    [Fact]
    public void AChipMergedOntoAnotherIsTheOneReturnedAfterTheLastDeal()
    {
        NewGame();
        Do("click Last Cards Test", "click Deal");
        // With 20 on spot 3 and 10 on spot 5, 70 is left. The merge makes one chip of 30.
        Do("click Board 3/Bet", "click Board 3/Bet", "click Board 5/Bet", "drag Board 5/Chip(Clone) onto Board 3");
        Assert.True(Shows("Board 3/Chip(Clone)/Value: \"30\""));
        Do("click Deal");
        // The merged chip is returned once with its full value: 70 + 30 = 100.
        Assert.True(Shows("Money: \"$ 100\""));
    }

    [Fact]
    public void AChipDroppedOnItsOwnSpotStaysAsItWas()
    {
        NewGame();
        Do("click Board 3/Bet", "click Board 3/Bet", "drag Board 3/Chip(Clone) onto Board 3");
        // Two taps take 20, so 80 is left; the drop changes neither value nor chip count.
        Assert.True(Shows("Money: \"$ 80\"") && Shows("Board 3/Chip(Clone)/Value: \"20\""));
        Assert.True(Spot(3).hasChip);
        Assert.Single(Spot(3).chipsOnBoard);
    }

    [Fact]
    public void TheFinalBetIsWonWhenTheCardsAreDealtInTheOrderLaidDown()
    {
        // Laying the cards in the order the seed deals them wins the starting bet of 50.
        int seed = OpenLastThree(dealtAsShown: false);
        int[] laid = DealtOrder(seed);
        Assert.Equal(50, Settle(seed, laid));
    }

    [Fact]
    public void TheFinalBetIsLostWhenTheCardsAreDealtInAnotherOrder()
    {
        int seed = OpenLastThree(dealtAsShown: true);
        // The seed deals 1, 2, 3, so laying 2, 1, 3 loses the bet of 50.
        Assert.Equal(-50, Settle(seed, new[] { 2, 1, 3 }));
    }

    /// <summary>Opens the last three cards and finds a seed whose deal is, or is not, the order shown.</summary>
    int OpenLastThree(bool dealtAsShown)
    {
        NewGame();
        Do("click Last Cards Test", "click Deal", "click Deal", "click Final Cards Panel/Yes");
        // Seeds 0 to 99 are tried in turn; First throws if none matches.
        return Enumerable.Range(0, 100).First(seed => DealtOrder(seed).SequenceEqual(new[] { 1, 2, 3 }) == dealtAsShown);
    }

    /// <summary>The card numbers (1 to 3, as shown) in the order that the seed deals them.</summary>
    static int[] DealtOrder(int seed)
    {
        LastThreeCardsController ltcc = Get<LastThreeCardsController>();
        // InitState resets Unity's random generator, so this probe and the later deal in Settle
        // start from the same state.
        UnityEngine.Random.InitState(seed);
        ltcc.SetupThreeDealtCards();
        CardData[] shown = { ltcc.firstCard, ltcc.secondCard, ltcc.thirdCard };
        // Each dealt card is mapped to its place among those shown. A deal of the second, first,
        // then third card gives {2, 1, 3}.
        return new[] { ltcc.firstDealtCard, ltcc.secondDealtCard, ltcc.thirdDealtCard }.Select(c => System.Array.IndexOf(shown, c) + 1).ToArray();
    }

    /// <summary>Lays the cards into the spaces in the order given, deals with the seed and returns what the balance gained.</summary>
    int Settle(int seed, int[] laid)
    {
        // laid[0] is the card number dropped on space 1, and so on.
        for (int space = 1; space <= 3; space++) Do("drag Card " + laid[space - 1] + " onto Space " + space);
        int before = Bets.yourMoney;
        // The generator is reset to the probe's seed just before the deal.
        UnityEngine.Random.InitState(seed);
        Do("click Dealer Pile");
        return Bets.yourMoney - before;
    }
}
