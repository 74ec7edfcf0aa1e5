/*
 * Lets the player drag a placed bet chip between board cards and back to the chip pile. When a
 * drag starts, the chip is lifted off its board under a temporary parent and then follows the
 * pointer. On release it is refunded and destroyed over the pile, placed on an empty board, merged
 * into another board's chip up to the maximum bet, or sent back to its original board. Each drop
 * path updates the flags and chip lists on the boards and the money in BettingController.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ChipPrefabScript : MonoBehaviour, IDragHandler, IEventSystemHandler, IBeginDragHandler, IEndDragHandler {
    public GameController gc;
    public BettingController bc;
    public Text number;
    /// <summary>
    /// The chip's bet amount: it is added back to yourMoney on a pile drop and summed with the
    /// target chip on a merge.
    /// </summary>
    public int value;
    public RectTransform rect;
    public Transform tempChipParent;
    /// <summary>
    /// Board the chip sat on when the current drag began; every drop path that moves or removes the
    /// chip clears its chip state.
    /// </summary>
    public BoardNumberScript oldBoard;
    public BoardNumberScript newBoard;
    public Transform mostRecentItemOver;
    // Start is called before the first frame update
    void Start() {
        tempChipParent = GameObject.FindGameObjectWithTag("Temp Chip Parent").transform;
        // Both controllers are read from the same object tagged GameController.
        gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        bc = GameObject.FindGameObjectWithTag("GameController").GetComponent<BettingController>();
    }
    public void OnDrag(PointerEventData eventData) {
        // Adds the pointer's movement since the last event, so the chip tracks the pointer.
        rect.anchoredPosition += eventData.delta;
    }
    public void OnBeginDrag(PointerEventData eventData) {
        // The chip's parent must carry a BoardNumberScript when a drag starts, because every drop
        // path uses oldBoard without a null check.
        oldBoard = transform.parent.GetComponent<BoardNumberScript>();
        // While dragged, the chip is no longer a child of its board; each drop path either
        // reparents or destroys it.
        transform.SetParent(tempChipParent);
    }
    public void OnEndDrag(PointerEventData eventData) {
        bool inAsign = false;

        // The hit area spans one full chip-stack width and height on each side of the pile
        // position: with the pile at x 100 and width 50, a chip at x 60 counts and one at x 160
        // does not.
        if(transform.position.x < gc.chipPilePos.transform.position.x + bc.chipStack.rect.width) {
            if(transform.position.x > gc.chipPilePos.transform.position.x - bc.chipStack.rect.width) {
                if(transform.position.y < gc.chipPilePos.transform.position.y + bc.chipStack.rect.height) {
                    if(transform.position.y > gc.chipPilePos.transform.position.y - bc.chipStack.rect.height) {
                        oldBoard.button.gameObject.SetActive(true);
                        oldBoard.currentChip = null;
                        oldBoard.chipsOnBoard.Clear();
                        bc.yourMoney += value;
                        oldBoard.hasChip = false;
                        oldBoard.keepChip = false;
                        oldBoard.winner = false;
                        bc.UpdateYourMoneyText();
                        // Returning right after Destroy skips the board checks for a chip that is
                        // already refunded.
                        Destroy(gameObject);
                        return;
                    }
                }
            }
        }
        // The first board whose area contains the chip takes it, and boards after it are not
        // checked. Its own board does not: dropped there, the chip goes back as below.
        foreach(GameObject board in gc.boards) {
            BoardNumberScript B = board.GetComponent<BoardNumberScript>();
            if(transform.position.x < board.transform.position.x + B.card.rect.width) {
                if(transform.position.x > board.transform.position.x - B.card.rect.width) {
                    if(transform.position.y < board.transform.position.y + B.card.rect.height) {
                        if(transform.position.y > board.transform.position.y - B.card.rect.height) {
                            if(!B.hasChip) {
                                transform.position = B.card.position;
                                transform.SetParent(board.transform);
                                // SetParent makes the chip the last child, and stepping back one
                                // places it before the board's previous last child, which then
                                // draws over it.
                                transform.SetSiblingIndex(transform.GetSiblingIndex() - 1);
                                oldBoard.button.gameObject.SetActive(true);
                                B.button.gameObject.SetActive(false);
                                B.currentChip = this;
                                oldBoard.currentChip = null;
                                oldBoard.chipsOnBoard.Clear();
                                B.chipsOnBoard.Add(transform);
                                number.text = value.ToString();
                                B.hasChip = true;
                                oldBoard.hasChip = false;
                                oldBoard.keepChip = false;
                                oldBoard.winner = false;
                                inAsign = true;
                                return;
                            } else if(B.hasChip && B != oldBoard && B.currentChip.value + value <= bc.maxBet) {
                                transform.position = B.card.position;
                                transform.SetParent(board.transform);
                                value += B.currentChip.value;
                                number.text = value.ToString();

                                oldBoard.button.gameObject.SetActive(true);
                                B.button.gameObject.SetActive(false);
                                oldBoard.currentChip = null;
                                oldBoard.chipsOnBoard.Clear();
                                // chipsOnBoard keeps only the merged chip, which ClearAllChips
                                // reads at index 0.
                                B.chipsOnBoard.Clear();
                                B.chipsOnBoard.Add(transform);
                                // This must run before currentChip is replaced below, or the chip
                                // being absorbed would be lost.
                                B.chipToDelete = B.currentChip;
                                // Run on bc, which outlives this chip if it is dropped on the
                                // pile within the second.
                                bc.StartCoroutine(bc.DestroyOldChip(B));
                                transform.SetSiblingIndex(transform.GetSiblingIndex() - 1);
                                
                                B.hasChip = true;
                                B.currentChip = this;

                                oldBoard.hasChip = false;
                                oldBoard.keepChip = false;
                                oldBoard.winner = false;
                                inAsign = true;
                                return;
                            }
                        }
                    }
                }
            }
        }
        // Reached only when neither the pile nor any board accepted the chip, so it snaps back
        // onto the board it came from.
        if(!inAsign) {
            transform.position = oldBoard.card.position;
            transform.SetParent(oldBoard.transform);
            transform.SetSiblingIndex(transform.GetSiblingIndex() - 1);
        }
    }
}
