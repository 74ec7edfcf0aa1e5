/*
 * Deals card objects from a stack to the player's and dealer's positions and later sweeps cards
 * and chips to a discard point. SetupCard maps a suit index of 0–3 to a sprite and text colour,
 * and maps a rank to its label. CreateAndMoveCard spawns a card at dealerStack and tweens it for
 * 0.1 s; two coroutines, each waiting that same 0.1 s, then reparent the card and turn it. Card
 * values come from cc.playersCard and cc.bankersCard, so those must be set before a deal.
 * ClearItems tweens the newest cards and bc.chipsToRemove away, resets the boards and destroys the
 * swept objects one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class DealingUIController : MonoBehaviour
{
    /// <summary>
    /// Replaced with a new list on every ClearItems, so the list a running WaitAndDeleteItems holds
    /// is never changed by a later clear.
    /// </summary>
    private List<Transform> itemsToClear = new List<Transform>();
    
    public CardController cc;
    public BettingController bc;

    /// <summary>
    /// tempImage is only scratch space for SetupCard.
    /// </summary>
    public Sprite spades, hearts, diamonds, clubs, tempImage;
    public GameObject cardPrefab;
    public Transform dealersCardPos, playerCardPos, dealerStack;
    public Transform cardParent, discardTarget;
    
    public void SetupCard(CardData cardData, CardPrefabScript card)
    {
        tempImage = null;
        switch (cardData.suit)
        {
            case 0:
                tempImage = spades;
                card.number.color = Color.black;
                break;
            case 1:
                tempImage = hearts;
                card.number.color = Color.red;
                break;
            case 2:
                tempImage = diamonds;
                card.number.color = Color.red;
                break;
            case 3:
                tempImage = clubs;
                card.number.color = Color.black;
                break;
            // A suit outside 0–3 leaves the sprite null and the number colour as it was.
            default:
                break;
        }
        card.suit.sprite = tempImage;
        // The rank shows as its number unless replaced below, e.g. 7 shows "7", 1 shows "A" and 12
        // shows "Q".
        card.number.text = cardData.number.ToString();
        switch (cardData.number)
        {
            case 1:
                card.number.text = "A";
                break;
            case 11:
                card.number.text = "J";
                break;
            case 12:
                card.number.text = "Q";
                break;
            case 13:
                card.number.text = "K";
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Places the card under cardParent with no animation. A dealer card with showFace false is
    /// never filled in and keeps the prefab's default look.
    /// </summary>
    public void CreateCard(bool you, bool showFace)
    {
        if (you)
        {
            GameObject newCard = Instantiate(cardPrefab, cardParent);
            SetupCard(cc.playersCard, newCard.GetComponent<CardPrefabScript>());
        }
        if (!you)
        {
            GameObject newCard = Instantiate(cardPrefab, cardParent);
            if (showFace)
            {
                SetupCard(cc.bankersCard, newCard.GetComponent<CardPrefabScript>());
            }
        }
    }
    
    public void CreateAndMoveCard(bool you, bool showFace)
    {
        Quaternion rot = new Quaternion(0, 180, 0, 0);
        if (you)
        {
            GameObject newCard = Instantiate(cardPrefab, dealerStack.transform.position, rot, cardParent);
            SetupCard(cc.playersCard, newCard.GetComponent<CardPrefabScript>());
            newCard.transform.DOMove(playerCardPos.position, 0.1f);
            // The 0.1 s wait in ChangeParent matches the DOMove length, so the card is reparented
            // once it reaches its slot; SetParent keeps its world position.
            StartCoroutine(ChangeParent(true, newCard.transform));
            StartCoroutine(WaitAndThenTurnCard(newCard));
        }
        if (!you)
        {
            GameObject newCard = Instantiate(cardPrefab, dealerStack.transform.position, rot, cardParent);
            SetupCard(cc.bankersCard, newCard.GetComponent<CardPrefabScript>());
            // A dealer card dealt without showFace is filled in but never turned.
            if (showFace)
            {
                StartCoroutine(WaitAndThenTurnCard(newCard));
            }
            newCard.transform.DOMove(dealersCardPos.position, 0.1f);
            StartCoroutine(ChangeParent(false, newCard.transform));
        }
    }

    public IEnumerator ChangeParent(bool you, Transform card)
    {
        yield return new WaitForSeconds(0.1f);
        if (you)
        {
            card.SetParent(playerCardPos);
        }
        if (!you)
        {
            card.SetParent(dealersCardPos);
        }
    }

    public IEnumerator WaitAndThenTurnCard(GameObject cardGO)
    {
        yield return new WaitForSeconds(0.1f);
        cardGO.GetComponent<CardPrefabScript>().TurnCard(cardGO);
    }

    public void ClearItems()
    {
        itemsToClear = new List<Transform>();
        // Only the newest card under each position is swept. Each position needs at least one
        // child, because GetChild(-1) throws on an empty one.
        itemsToClear.Add(playerCardPos.GetChild(playerCardPos.childCount - 1));
        itemsToClear.Add(dealersCardPos.GetChild(dealersCardPos.childCount - 1));
        // The chips are copied here before bc.chipsToRemove is cleared below, so clearing that
        // list does not stop them from being destroyed.
        itemsToClear.AddRange(bc.chipsToRemove);
        foreach (BoardNumberScript board in bc.boards)
        {
            // Boards flagged keepChip keep their chip state, but every board has its win/lose
            // border cleared.
            if (!board.keepChip)
            {
                board.hasChip = false;
                board.winner = false;
                board.chipsOnBoard.Clear();
            }
            bc.ClearBorderColor(board.winLoseBorder);
        }
        foreach (Transform card in itemsToClear)
        {
            card.DOMove(discardTarget.position, 0.5f).SetEase(Ease.InOutQuad);
        }
        // The one-second wait outlasts the 0.5 s tween, so objects are destroyed only after they
        // reach discardTarget.
        StartCoroutine(WaitAndDeleteItems(itemsToClear));
        bc.chipsToRemove.Clear();
        cc.dealerBlocker.SetActive(false);
    }

    public IEnumerator WaitAndDeleteItems(List<Transform> itemsToClear)
    {
        yield return new WaitForSeconds(1f);
        foreach (Transform item in itemsToClear)
        {
            Destroy(item.gameObject);
        }
    }
}
