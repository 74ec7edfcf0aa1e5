/*
 * Drives the game through its menu and table with Play's click and drag commands. After each step
 * it checks the screen text, component fields and the stub host. Each test starts at the main menu
 * of a new Game, and most go to the table first with New Game. Balances start at 100, and each tap
 * on a spot takes 10 from the money and puts it on that spot's chip.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The sixteen jobs of the design, one short test each, with the example's clicks and drags.</summary>
public class JobTests : Play
{
    [Fact]
    public void MenuOpensAndKeepsOptionsAndMoneyAcrossScenes()
    {
        Assert.DoesNotContain("Fade Panel", game.Screen());
        // This object is kept so that, after the trip to the table and back, the menu can be shown
        // to reuse it rather than add a second one.
        OptionsData options = GameObject.FindGameObjectWithTag("Options Data").GetComponent<OptionsData>();
        NewGame();
        Do("click Quit", "click Quit Panel/Yes");
        Assert.Equal("Main Menu", Host.SceneName);
        Assert.Single(GameObject.FindGameObjectsWithTag("Options Data"));
        Assert.Same(options, GameObject.FindGameObjectWithTag("Options Data").GetComponent<OptionsData>());
        Assert.Single(GameObject.FindGameObjectsWithTag("Data To Keep"));
        // The balance of 100 taken to the table comes back to the menu unchanged.
        Assert.Equal(100, DataToKeep.instance.yourMoney);
    }

    [Fact]
    public void NewGameKeepsOneHundredAndLoadsTheTable()
    {
        NewGame();
        Assert.Equal("Main Scene", Host.SceneName);
        Assert.Equal(100, DataToKeep.instance.yourMoney);
        // Opening the table records exactly one buzz in the stub.
        Assert.Single(Vibration.buzzes);
    }

    [Fact]
    public void MenuOptionsTurnMusicAndVibrationsOffAndOn()
    {
        Do("click Options");
        Assert.True(Shows("Options Panel/Music/Label: \"music off\""));
        Assert.True(Shows("Options Panel/Vibrations/Label: \"vibrations off\""));
        Do("click Music");
        // The status line pairs the music volume with the stub's buzz count, so one line checks
        // both settings.
        Assert.True(Shows("Options Panel/Music/Label: \"music on\"") && Shows("music 0, buzzes 2"));
        Do("click Vibrations", "click Music");
        Assert.True(Shows("music 0.5, buzzes 3"));
        Do("click Vibrations");
        // The second Vibrations click leaves the count at 3, so that click adds no buzz.
        Assert.True(Shows("Options Panel/Vibrations/Label: \"vibrations off\"") && Shows("music 0.5, buzzes 3"));
        Do("click Back");
        Assert.False(Shows("Options Panel/Back: (button)"));
    }

    [Fact]
    public void QuitAsksAndNoSlidesThePanelAwayAndYesQuits()
    {
        Do("click Quit");
        Assert.True(Shows("Quit Panel/Question: \"Quit the game?\""));
        Do("click No");
        // No removes the panel without quitting; quitting happens only after the second Yes.
        Assert.False(Shows("Quit Panel/No: (button)"));
        Assert.False(Host.HasQuit);
        Do("click Quit", "click Yes");
        Assert.True(Host.HasQuit);
    }

    [Fact]
    public void TableOpensWithTheKeptBalanceAShuffledDeckAndTheMusicSetting()
    {
        // Music is switched in the menu before the table loads, so the table's status line shows
        // whether the setting carried over.
        Do("click Options", "click Music", "click Back");
        NewGame();
        Assert.True(Shows("Money: \"$ 100\"") && Shows("music 0, buzzes 4"));
        Assert.False(Get<GameController>().fadeImage.gameObject.activeSelf);
        CardController cc = Get<CardController>();
        // number * 4 + suit gives a different key for every card when suits are 0 to 3, so 52
        // distinct keys mean no card is repeated.
        Assert.Equal(52, cc.allCards.Select(c => c.number * 4 + c.suit).Distinct().Count());
        // suit * 13 + number - 1 runs from 0 (suit 0, number 1) to 51 (suit 3, number 13), so a
        // deck equal to 0..51 would be unshuffled.
        Assert.NotEqual(Enumerable.Range(0, 52), cc.allCards.Select(c => c.suit * 13 + c.number - 1));
    }

    [Fact]
    public void TappingASpotBetsTenThenRaisesToTheMaximum()
    {
        NewGame();
        Do("click Board 3/Bet");
        // The first tap places a chip of 10: the money goes from 100 to 90.
        Assert.True(Shows("Money: \"$ 90\"") && Shows("Board 3/Chip(Clone)/Value: \"10\""));
        Do("click Board 3/Bet", "click Board 3/Bet", "click Board 3/Bet", "click Board 3/Bet");
        // Four more taps raise the same chip 20, 30, 40, 50, leaving 50 in the money.
        Assert.True(Shows("Money: \"$ 50\"") && Shows("Board 3/Chip(Clone)/Value: \"50\""));
        Assert.Single(Spot(3).chipsOnBoard);
        // A sixth tap is refused once the chip holds 50.
        Refused("click Board 3/Bet");
        Do("click Board 5/Bet");
        Button bet = game.Find("Board 5/Bet").GetComponent<Button>();
        // Two clicks invoked in the same frame, before the host runs, must still leave one chip
        // line for the spot.
        bet.onClick.Invoke();
        bet.onClick.Invoke();
        Host.RunUntilIdle();
        Assert.Single(game.Screen().Split('\n'), line => line.StartsWith("Board 5/Chip(Clone)/Value"));
        // With nothing to spend, a tap places no chip.
        Bets.yourMoney = 0;
        Do("click Board 4/Bet");
        Assert.False(Spot(4).hasChip);
    }

    [Fact]
    public void DraggedChipsGoBackToThePileToAnEmptySpotOntoAChipOrBackHome()
    {
        NewGame();
        // Bets of 10, 20 and 10 leave 60 in the money.
        Do("click Board 1/Bet", "click Board 2/Bet", "click Board 2/Bet", "click Board 3/Bet");
        // Dropping a chip on the pile returns its 10: 60 becomes 70.
        Do("drag Board 1/Chip(Clone) onto Chip Pile");
        Assert.True(Shows("Money: \"$ 70\""));
        Assert.False(Spot(1).hasChip);
        // A drop on an empty spot moves the chip and its value.
        Do("drag Board 3/Chip(Clone) onto Board 4");
        Assert.True(Shows("Board 4/Chip(Clone)/Value: \"10\"") && !Spot(3).hasChip && Spot(4).hasChip);
        // A drop on an occupied spot merges the chips: 10 + 20 = 30.
        Do("drag Board 4/Chip(Clone) onto Board 2");
        Assert.True(Shows("Board 2/Chip(Clone)/Value: \"30\"") && !Spot(4).hasChip);
        // 30 + 30 would pass the maximum of 50, so both chips keep their 30.
        Do("click Board 5/Bet", "click Board 5/Bet", "click Board 5/Bet", "drag Board 5/Chip(Clone) onto Board 2");
        Assert.True(Shows("Board 2/Chip(Clone)/Value: \"30\"") && Shows("Board 5/Chip(Clone)/Value: \"30\""));
        // Money is not a drop target, so the chip goes back to its own spot.
        Do("drag Board 2/Chip(Clone) onto Money");
        Assert.True(Shows("Board 2/Chip(Clone)/Value: \"30\"") && Spot(2).hasChip);
    }

    [Fact]
    public void DealBurnsACardThenSettlesEverySpotAndClearsTheTable()
    {
        NewGame();
        // Spot 1 also gets a bet but is not checked after the deal. Spots 14 to 16 are settled
        // from the two cards.
        foreach (int spot in new[] { 1, 14, 15, 16 }) Do("click Board " + spot + "/Bet");
        Do("click Deal");
        CardController cc = Get<CardController>();
        // The first deal takes three cards. Index 0 is set aside, index 1 goes to the banker and
        // index 2 to the player.
        Assert.Equal(3, cc.dealtCards.Count);
        Assert.Equal(49, cc.allCards.Count);
        Assert.Same(cc.dealtCards[1], cc.bankersCard);
        Assert.Same(cc.dealtCards[2], cc.playersCard);
        int player = cc.playersCard.number, banker = cc.bankersCard.number;
        // Spot 14 wins on a higher player card, spot 15 on an odd one and spot 16 on an even one.
        AssertSettled(14, player > banker);
        AssertSettled(15, player % 2 == 1);
        AssertSettled(16, player % 2 == 0);
        // After settling, both card positions are emptied, the borders are transparent and the
        // dealer blocker is off.
        Assert.Equal(0, Get<DealingUIController>().playerCardPos.childCount + Get<DealingUIController>().dealersCardPos.childCount);
        Assert.All(Bets.boards, b => Assert.Equal(0, b.winLoseBorder.color.a));
        Assert.False(cc.dealerBlocker.activeSelf);
    }

    /// <summary>
    /// A won spot keeps a chip doubled from 10 to 20. A lost spot has its chip taken.
    /// </summary>
    void AssertSettled(int spot, bool won)
    {
        Assert.Equal(won, Spot(spot).hasChip);
        if (won) Assert.True(Shows("Board " + spot + "/Chip(Clone)/Value: \"20\""));
        else Assert.False(Shows("Board " + spot + "/Chip(Clone)/Value: \"10\""));
    }

    [Fact]
    public void OutOfMoneyYesRefillsAndNoGoesToTheMenu()
    {
        NewGame();
        Bets.yourMoney = 0;
        // With no money and no chip on the table, a deal brings up the out-of-money panel.
        Do("click Deal");
        Assert.True(Shows("Out Of Money Panel/Yes: (button)"));
        Do("click Out Of Money Panel/Yes");
        Assert.True(Shows("Money: \"$ 100\"") && !Shows("Out Of Money Panel/Yes: (button)"));
        // Yes refills the balance to 100 and stores it in the kept data as well.
        Assert.Equal(100, DataToKeep.instance.yourMoney);
        Bets.yourMoney = 0;
        Do("click Deal", "click Out Of Money Panel/No");
        Assert.Equal("Main Menu", Host.SceneName);
    }

    [Fact]
    public void InfoShowsEveryCardDealtSoFarByNumber()
    {
        NewGame();
        // The first deal takes 3 cards and the second takes 2, so the Info panel must account for
        // 5.
        Do("click Deal", "click Deal", "click Info");
        CardController cc = Get<CardController>();
        Assert.Equal(5, cc.dealtCards.Count);
        foreach (CardCollectionScript collection in Get<InfoPanelController>().cardCollections)
        {
            // Each number's collection shows one active card for every dealt card of that number.
            Assert.Equal(cc.dealtCards.Count(c => c.number == collection.number), collection.cardList.Count(c => c.gameObject.activeSelf));
        }
        Do("click Info Panel/Back");
        Assert.False(Shows("Info Panel/Back: (button)"));
    }

    [Fact]
    public void TableOptionsTurnMusicAndVibrationsOff()
    {
        NewGame();
        Do("click Options");
        Assert.True(Shows("Options Panel/Music/Label: \"music off\""));
        // The bet click comes after vibrations are switched off, so the final count of 4 also
        // covers a tap made with them off.
        Do("click Music", "click Vibrations", "click Options Panel/Back", "click Board 1/Bet");
        Assert.True(Shows("music 0, buzzes 4"));
        Assert.False(Shows("Options Panel/Back: (button)"));
    }

    [Fact]
    public void QuitToMenuNoSlidesThePanelAwayAndYesLoadsTheMenu()
    {
        NewGame();
        Do("click Quit", "click Quit Panel/No");
        Assert.False(Shows("Quit Panel/No: (button)"));
        Do("click Quit", "click Quit Panel/Yes");
        Assert.Equal("Main Menu", Host.SceneName);
    }

    [Fact]
    public void TheDealAfterTheTwentyFourthReturnsTheChipsAndAsks()
    {
        NewGame();
        // Twenty-four deals are the normal ones; the next deal ends the round.
        for (int deal = 0; deal < 24; deal++) Do("click Deal");
        Do("click Board 2/Bet", "click Board 2/Bet");
        // The 20 on spot 2 is expected back in the balance after the 25th deal.
        int balance = Bets.yourMoney + 20;
        Do("click Deal");
        Assert.True(Shows("Money: \"$ " + balance + "\"") && Shows("Final Cards Panel/Yes: (button)"));
        Assert.False(Spot(2).hasChip);
        Do("click Final Cards Panel/No");
        // The game over board writes "$" with no space, unlike the table's "$ ".
        Assert.True(Shows("Game Over Board/Money: \"$" + balance + "\""));
        Assert.Equal(balance, DataToKeep.instance.yourMoney);
    }

    [Fact]
    public void LastThreeCardsBetOnTheOrderLaidDown()
    {
        NewGame();
        // Last Cards Test sets the deal count to 23. Two deals then reach the final cards panel,
        // and Yes opens the last three cards with a bet of $50.
        Do("click Last Cards Test", "click Deal", "click Deal", "click Final Cards Panel/Yes");
        Assert.True(Shows("Last Three Cards Panel/Bet: \"$50\""));
        LastThreeCardsController ltcc = Get<LastThreeCardsController>();
        Bets.yourMoney = 1000;
        Do("click Plus", "click Plus", "click Plus", "click Plus");
        // Each Plus doubles the bet: 50, 100, 200, 400, 800. Plus is then switched off with a
        // balance of 1000.
        Assert.True(Shows("Last Three Cards Panel/Plus: (button, off)") && Shows("Last Three Cards Panel/Bet: \"$800\""));
        Do("click Minus");
        // Minus halves the bet from 800 to 400.
        Assert.True(Shows("Last Three Cards Panel/Bet: \"$400\""));
        Do("drag Card 1 onto Space 1", "drag Card 2 onto Space 2");
        // The dealer pile refuses a click until all three spaces hold a card.
        Refused("click Dealer Pile");
        Do("drag Card 3 onto Deal");
        // A card dropped outside the spaces goes back to its starting position.
        Assert.Equal(ltcc.thirdCardPos.position, ltcc.thirdCardCPS.transform.position);
        Do("drag Card 3 onto Space 3", "click Dealer Pile");
        bool won = ltcc.firstDealtCard == ltcc.firstCard && ltcc.secondDealtCard == ltcc.secondCard;
        // A bet of 400 on 1000 leaves 1400 on a win and 600 on a loss.
        Assert.Equal(won ? 1400 : 600, Bets.yourMoney);
        // The "n0" format adds thousands separators, so 1400 is shown as "1,400".
        Assert.True(Shows("Game Over Board/Money: \"$" + Bets.yourMoney.ToString("n0") + "\""));
        Assert.Equal(Bets.yourMoney, DataToKeep.instance.yourMoney);
    }

    [Fact]
    public void GameOverYesReloadsTheTableWithTheBalanceAndNoGoesToTheMenu()
    {
        NewGame();
        Do("click Board 1/Bet", "click Last Cards Test", "click Deal");
        // A chip still on spot 1 after the first deal is returned to the balance when the round
        // ends.
        int balance = Bets.yourMoney + (Spot(1).hasChip ? Spot(1).currentChip.value : 0);
        Do("click Deal", "click Final Cards Panel/No", "click Game Over Board/Yes");
        Assert.Equal("Main Scene", Host.SceneName);
        Assert.True(Shows("Money: \"$ " + balance + "\""));
        // Reloading the table resets the deal count to 0.
        Assert.Equal(0, Get<GameController>().dealNo);
        Do("click Last Cards Test", "click Deal", "click Deal", "click Final Cards Panel/No", "click Game Over Board/No");
        Assert.Equal("Main Menu", Host.SceneName);
    }

    [Fact]
    public void TestShortcutMakesTheNextDealTheLastNormalOne()
    {
        NewGame();
        Do("click Last Cards Test");
        // The shortcut moves the deal count straight to 23.
        Assert.Equal(23, Get<GameController>().dealNo);
        Do("click Deal");
        // Deal 24 is still a normal deal. Only the deal after it brings up the final cards panel.
        Assert.False(Shows("Final Cards Panel/Yes: (button)"));
        Do("click Deal");
        Assert.True(Shows("Final Cards Panel/Yes: (button)"));
    }
}
