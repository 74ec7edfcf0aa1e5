/*
 * Owns the deck and drives each deal. At Start, SetUpCards builds 52 CardData and shuffles them.
 * Each DealCards call increases gc.dealNo and burns a card on the first deal. DealCardsEnum then
 * draws the banker and player cards from the top of allCards, has BettingController settle the
 * bets, clears the cards and checks for an empty balance. Once dealNo reaches 24, a call instead
 * clears the chips and opens the last-three-cards confirm panel. One burn plus 24 deals of two
 * cards uses 49 cards, which leaves 3.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class CardController : MonoBehaviour {

    public DealingUIController duic;
    public BettingController bc;
    public GameController gc;
    public LastThreeCardsController ltcc;
    public OptionsData optionsData;
    public CardData bankersCard;
    public CardData playersCard;
    public CardData burnCard;
    public GameObject dealerBlocker;
    public List<CardData> allCards;
    public List<CardData> dealtCards;

    void Start() {
        optionsData = GameObject.FindGameObjectWithTag("Options Data").GetComponent<OptionsData>();
        SetUpCards();
    }

    #region - setup and shuffle cards

    public void SetUpCards() {
        allCards = new List<CardData>();
        for (int i = 0; i < 52; i++) {
            CardData card = new CardData();
            // Values run 1 to 13, and the suit steps up every 13 cards. For example, i = 0 gives 1
            // of suit 0, i = 12 gives 13, and i = 13 gives 1 of suit 1.
            card.number = (i % 13) + 1;
            if (i < 13) {
                card.suit = 0;
            }
            if (i >= 13 && i < 26) {
                card.suit = 1;
            }
            if ( i >=26 && i < 39) {
                card.suit = 2;
            }
            if (i >= 39) {
                card.suit = 3;
            }
            allCards.Add(card);
        }
        allCards = Shuffle(allCards);
    }

    /// <summary>
    /// Builds a new list by drawing a random index from a shrinking copy. Random.Range with ints
    /// excludes its max, so the index always falls inside the copy. The list passed in is not
    /// changed.
    /// </summary>
    public List<CardData> Shuffle(List<CardData> cards) {
        List<CardData> original = new List<CardData>(cards);
        List<CardData> shuffled = new List<CardData>();
        for (int i = 0; i < cards.Count; i++) {
            int randomNumber = Random.Range (0, original.Count);
            shuffled.Add (original[randomNumber]);
            // CardData is a class, so Remove matches by reference and removes exactly the drawn
            // card.
            original.Remove(original[randomNumber]);
        }
        return shuffled;
    }

    #endregion

    #region - deal cards

    private IEnumerator LastThreeCards() {
        bc.ClearAllChips();
        yield return new WaitForSeconds(1f);
        gc.lastThreeCardsPanel.SetActive(true);
        ltcc.SetupLastThreeCards();
        gc.lastThreeCardsPanel.transform.DOLocalMove(Vector3.zero, 0.5f).SetEase(Ease.InOutQuad);
    }

    private IEnumerator LastThreeCardsConfirm() {
        bc.ClearAllChips();
        ltcc.blocker.gameObject.SetActive(true);
        ltcc.blocker.DOFade(0.3f, 1f);
        yield return new WaitForSeconds(1f);
        gc.lastThreeCardsPanel.SetActive(true);
        ltcc.SetupLastThreeCards();
        gc.lastThreeCardsConfirmPanel.transform.DOLocalMove(Vector3.zero, 0.5f).SetEase(Ease.InOutQuad);
    }

    public void DealCards() {
        if (optionsData.vibrationsOn) {
            Vibration.Vibrate(80);
        }
        // dealNo is checked before it is increased, so the 25th call opens the confirm panel
        // instead of dealing.
        if (gc.dealNo == 24) {
            StartCoroutine(LastThreeCardsConfirm());
        }
        else {
            gc.dealNo++;
            if (gc.dealNo == 1) {
                dealerBlocker.SetActive(true);
                StartCoroutine(BurnCard());
            }
            else {
                dealerBlocker.SetActive(true);
                StartCoroutine(DealCardsEnum());
            }
        }
    }

    public IEnumerator DealPlayerCard() {
        yield return new WaitForSeconds(0.75f);
        playersCard = allCards[0];
        dealtCards.Add(allCards[0]);
        allCards.Remove(allCards[0]);
        duic.CreateAndMoveCard(true, true);
    }

    public IEnumerator DealBankerCard() {
        yield return new WaitForSeconds(0.1f);
        bankersCard = allCards[0];
        dealtCards.Add(allCards[0]);
        allCards.Remove(allCards[0]);
        duic.CreateAndMoveCard(false, true);
    }

    /// <summary>
    /// The banker draw waits 0.1 s and the player draw 0.75 s, so the banker takes the top card
    /// first, and both cards are set before results are checked at 1 s.
    /// </summary>
    public IEnumerator DealCardsEnum() {
        StartCoroutine(DealBankerCard());
        StartCoroutine(DealPlayerCard());
        yield return new WaitForSeconds(1f);
        bc.CheckBettingResults();
        yield return new WaitForSeconds(1f);
        duic.ClearItems();
        yield return new WaitForSeconds(1f);
        if (bc.CheckForNoMoney()) {
            bc.BringOnOutOfMoneyPanel();
        }
    }


    #endregion

    /// <summary>
    /// The burn card comes off the top and is shown. It is sent to the discard target after 1 s and
    /// destroyed when that 0.75 s move ends. The first real deal starts 0.5 s after that.
    /// </summary>
    public IEnumerator BurnCard() {
        yield return new WaitForSeconds(0.1f);
        Quaternion rotation = new Quaternion(0, 180, 0, 0);
        GameObject cardGO = Instantiate(duic.cardPrefab, duic.dealerStack.transform.position, rotation, duic.cardParent);
        burnCard = allCards[0];
        dealtCards.Add(allCards[0]);
        allCards.Remove(allCards[0]);
        CardPrefabScript card = cardGO.GetComponent<CardPrefabScript>();
        duic.SetupCard(burnCard, card);
        card.cardBack.transform.Rotate(0, 180, 180);
        StartCoroutine(duic.ChangeParent(true, cardGO.transform));
        StartCoroutine(duic.WaitAndThenTurnCard(cardGO));
        yield return new WaitForSeconds(1f);
        cardGO.transform.DOMove(duic.discardTarget.position, 0.75f);
        yield return new WaitForSeconds(0.75f);
        Destroy(cardGO);
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(DealCardsEnum());
    }


    #region - test card drawing

    /// <summary>
    /// Sets dealNo to 23, so the next DealCards plays the final deal and the call after it opens
    /// the confirm panel.
    /// </summary>
    public void LastCardsTest() {
        gc.dealNo = 23;
    }

    #endregion

    #region - last 3 cards buttons
    
    public void LastThreeCardsConfirmYes() {
        StartCoroutine(LastThreeCardsConfirmYesEnum());
    }

    /// <summary>
    /// Declining ends the game. It shows the game-over board with the balance and stores the
    /// balance in gc.data.
    /// </summary>
    public void LastThreeCardsConfirmNo() {
        ltcc.GameOverBoard.SetActive(true);
        ltcc.gameOverMoney.text = "$" + bc.yourMoney.ToString("n0");
        gc.data.yourMoney = bc.yourMoney;
    }

    /// <summary>
    /// Slides the confirm panel off to x 2500, then brings the last-three-cards panel to the centre
    /// once that 0.5 s move is done.
    /// </summary>
    public IEnumerator LastThreeCardsConfirmYesEnum() {
        gc.lastThreeCardsConfirmPanel.transform.DOLocalMove(new Vector3(2500, 0, 0), 0.5f).SetEase(Ease.InOutQuad);
        yield return new WaitForSeconds(0.5f);
        gc.lastThreeCardsPanel.transform.DOLocalMove(Vector3.zero, 0.5f).SetEase(Ease.InOutQuad);
    }

    #endregion
    
}
