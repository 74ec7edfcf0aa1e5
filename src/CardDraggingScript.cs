/*
 * Lets a card be dragged across the UI and dropped onto one of the spaces in gc.lastThreeCards. A
 * drop within a space's bounds snaps the card to that space and parents it there. Otherwise the
 * card goes back to the home position chosen by cardNo. In both cases CheckOKToDealCards then
 * shows the dealer pile and text only when every space in ltcc.cardSpaces has exactly two
 * children.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class CardDraggingScript : MonoBehaviour, IDragHandler, IEventSystemHandler, IBeginDragHandler, IEndDragHandler {

    private GameController gc;
    private LastThreeCardsController ltcc;
    private RectTransform rect;
    private Vector3 originalPos;
    public Transform lastCardParent;
    public int cardNo;

    void Start() {
        gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        ltcc = GameObject.FindGameObjectWithTag("GameController").GetComponent<LastThreeCardsController>();
        rect = GetComponent<RectTransform>();
    }

    public void OnDrag(PointerEventData eventData) {
        rect.anchoredPosition += eventData.delta;
    }

    public void OnBeginDrag(PointerEventData eventData) {
        transform.SetParent(lastCardParent);
    }

    public void OnEndDrag(PointerEventData eventData) {
        bool onSpace = false;
        foreach (GameObject go in gc.lastThreeCards) {
            LastCardSpaceScript lcss = go.GetComponent<LastCardSpaceScript>();
            // The test takes the space object's position plus or minus the full width and height,
            // so a space 100 wide accepts x within 100 on either side. The first matching space
            // wins and the method returns.
            if ((transform.position.x) < (go.transform.position.x + lcss.space.rect.width)) {
                if ((transform.position.x) > (go.transform.position.x - lcss.space.rect.width)) {
                    if ((transform.position.y) < (go.transform.position.y + lcss.space.rect.height)) {
                        if ((transform.position.y) > (go.transform.position.y - lcss.space.rect.height)) {
                            onSpace = true;
                            transform.position = lcss.space.position;
                            transform.SetParent(go.transform);
                            CheckOKToDealCards();
                            return;
                        }
                    }
                }
            }
        }
        if (!onSpace) {
            // cardNo 1 to 3 picks a home position. Any other value leaves the card where it was
            // dropped.
            switch (cardNo) {
                case 1:
                    transform.position = ltcc.firstCardPos.transform.position;
                    break;
                case 2:
                    transform.position = ltcc.secondCardPos.transform.position;
                    break;
                case 3:
                    transform.position = ltcc.thirdCardPos.transform.position;
                    break;
            }
            CheckOKToDealCards();
        }
    }

    public void CheckOKToDealCards() {
        bool okToDeal = false;
        foreach (Transform t in ltcc.cardSpaces) {
            // Any space whose child count is not two hides the pile and text and ends the check at
            // once.
            if (t.childCount != 2) {
                okToDeal = true;
                ltcc.dealerPile.SetActive(false);
                ltcc.dealerText.SetActive(false);
                return;
            }
        }
        if (!okToDeal) {
            ltcc.dealerPile.SetActive(true);
            ltcc.dealerText.SetActive(true);
        }
    }
}
