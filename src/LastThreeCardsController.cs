/*
 * Runs a bonus round. The first three cards of cc.allCards are shown, the player picks a stake,
 * and then the same three cards are dealt one per second in random order. The stake is bc.maxBet
 * times betCount, which doubles from 1 up to 16 as long as the player can afford it. CheckBet adds
 * or takes the stake depending on whether the player's laid order matches the dealt order, then
 * shows the game-over board and copies the money into gc.data. The two game-over buttons fade out
 * over 3 s, then reload the game scene or load the menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class LastThreeCardsController : MonoBehaviour
{
    public CardController cc;
    public DealingUIController duic;
    public BettingController bc;
    public GameController gc;
    public List<Transform> cardSpaces = new List<Transform>();

    public OptionsData optionsData;

    public GameObject GameOverBoard;
    public CardData firstCard, secondCard, thirdCard, firstDealtCard, secondDealtCard, thirdDealtCard;
    public Transform firstCardPos, secondCardPos, thirdCardPos;
    public CardPrefabScript firstCardCPS, secondCardCPS, thirdCardCPS;

    public GameObject dealerPile, dealerText;
    public Button plus, minus;
    public Transform lastCardParent;
    public Image blocker;
    public bool okToDeal;

    private int lTCBet, betCount;
    public Text ltcBetAmt, gameOverMoney;
    public Image fadeImage;
    void Start()
    {
        optionsData = GameObject.FindGameObjectWithTag("Options Data").GetComponent<OptionsData>();
        gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();

    }

    /// <summary>
    /// The three cards shown are the first three entries of cc.allCards, so that list must hold at
    /// least three cards. The player's guess is the order they are laid into cardSpaces.
    /// </summary>
    public void SetupLastThreeCards()
    {
        firstCard = cc.allCards[0];
        secondCard = cc.allCards[1];
        thirdCard = cc.allCards[2];

        duic.SetupCard(firstCard, firstCardCPS);
        duic.SetupCard(secondCard, secondCardCPS);
        duic.SetupCard(thirdCard, thirdCardCPS);

        // The stake starts at one maxBet, i.e. betCount 1.
        lTCBet = bc.maxBet;
        betCount = 1;
        UpdateBet();
    }

    public void PlusButton()
    {
        if (optionsData.vibrationsOn)
            Vibration.Vibrate(80);

        // Doubles only when the new stake is affordable. With maxBet 100 and 500 money, the stake
        // goes 100 → 200 → 400, and 800 is refused. At 16 × maxBet, after four doublings, plus is
        // disabled.
        if (betCount * 2 * bc.maxBet <= bc.yourMoney)
        {
            betCount = betCount * 2;
            lTCBet = betCount * bc.maxBet;
            minus.interactable = true;
            UpdateBet();
            if (lTCBet >= bc.maxBet * (Mathf.Pow(2, 4)))
            {
                plus.interactable = false;
            }

        }
    }
    public void MinusButton()
    {
        if (optionsData.vibrationsOn)
            Vibration.Vibrate(80);

        // Integer halving retraces the doublings (16 → 8 → 4 → 2 → 1), and minus is disabled once
        // the stake is back to maxBet.
        betCount = betCount / 2;
        lTCBet = betCount * bc.maxBet;
        plus.interactable = true;
        UpdateBet();
        if (lTCBet <= bc.maxBet)
        {
            minus.interactable = false;
        }
    }

    public void UpdateBet()
    {
        ltcBetAmt.text = "$" + lTCBet.ToString("n0");
    }

    public void DealButton()
    {
        if (optionsData.vibrationsOn)
            Vibration.Vibrate(80);

        StartCoroutine(DealLastThreeCards());
    }

    public IEnumerator DealLastThreeCards()
    {
        SetupThreeDealtCards();

        MakeAndDealCard(firstDealtCard, firstCardPos);
        yield return new WaitForSeconds(1f);
        MakeAndDealCard(secondDealtCard, secondCardPos);
        yield return new WaitForSeconds(1f);
        MakeAndDealCard(thirdDealtCard, thirdCardPos);
        // Waiting after the third card lets its 0.1 s delayed turn finish before the result is
        // shown.
        yield return new WaitForSeconds(1f);
        CheckBet();
    }

    public void SetupThreeDealtCards()
    {
        
        //Setup three dealt cards in random order
        List<CardData> tempList = new List<CardData>();
        tempList.Add(cc.allCards[0]);
        tempList.Add(cc.allCards[1]);
        tempList.Add(cc.allCards[2]);
        // Each draw takes from the cards still left, so the dealt trio is always an ordering of
        // the three shown cards.
        firstDealtCard = tempList[Random.Range(0, tempList.Count)];
        tempList.Remove(firstDealtCard);
        secondDealtCard = tempList[Random.Range(0, tempList.Count)];
        tempList.Remove(secondDealtCard);
        thirdDealtCard = tempList[Random.Range(0, tempList.Count)];
    }

    public void MakeAndDealCard(CardData card, Transform cardPos)
    {
        Quaternion rot = new Quaternion(0, 180, 0, 0);
        GameObject newCard = Instantiate(duic.cardPrefab, dealerPile.transform.position, rot, lastCardParent);
        newCard.transform.SetParent(dealerPile.transform);
        duic.SetupCard(card, newCard.GetComponent<CardPrefabScript>());
        newCard.transform.DOMove(cardPos.position, 0.1f);
        // SetParent keeps the world position, so the DOMove started above still carries the card
        // to cardPos after reparenting.
        newCard.transform.SetParent(cardPos);
        StartCoroutine(duic.WaitAndThenTurnCard(newCard));
    }

    public void CheckBet()
    {
        // Pays only when the cards are dealt in the order laid into the card spaces, each card known
        // by its cardNo; any other order loses the full stake, and a win pays the stake 1:1.
        CardData[] shownCards = { firstCard, secondCard, thirdCard };
        CardData[] dealtCards = { firstDealtCard, secondDealtCard, thirdDealtCard };
        bool laidOrder = true;
        for (int i = 0; i < cardSpaces.Count; i++)
        {
            // cardNo 1–3 picks the shown card, e.g. 2 gives secondCard. Each card space needs a
            // CardDraggingScript child, and there can be at most three spaces.
            int cardNo = cardSpaces[i].GetComponentInChildren<CardDraggingScript>().cardNo;
            if (shownCards[cardNo - 1] != dealtCards[i])
                laidOrder = false;
        }
        if (laidOrder)
        {
            // With 1000 money and a stake of 400, a win leaves 1400 and a loss leaves 600.
            bc.yourMoney = bc.yourMoney + lTCBet;
            //You Win
        }
        else
        {
            bc.yourMoney = bc.yourMoney - lTCBet;
            //You Lose
        }

        GameOverBoard.SetActive(true);
        gameOverMoney.text = "$" + bc.yourMoney.ToString("n0");
        // Copies the final money into the DataToKeep object found by GameController.
        gc.data.yourMoney = bc.yourMoney;
    }

    public void GameOverYes()
    {
        if (optionsData.vibrationsOn)
            Vibration.Vibrate(80);

        StartCoroutine(FadeOutResetScene());
    }
    public void GameOverNo()
    {
        if (optionsData.vibrationsOn)
            Vibration.Vibrate(80);

        StartCoroutine(FadOutLoadScene());
    }

    /// <summary>
    /// Unlike FadeOutResetScene, which reloads the game through gc.ResetScene, this coroutine loads
    /// the "Main Menu" scene after the same 3 s fade.
    /// </summary>
    public IEnumerator FadOutLoadScene()
    {
        fadeImage.transform.gameObject.SetActive(true);
        fadeImage.DOFade(1f, 3f);
        yield return new WaitForSeconds(3f);
        SceneManager.LoadScene("Main Menu");
    }

    public IEnumerator FadeOutResetScene()
    {
        fadeImage.transform.gameObject.SetActive(true);
        fadeImage.DOFade(1f, 3f);
        yield return new WaitForSeconds(3f);
        gc.ResetScene();
    }
}
