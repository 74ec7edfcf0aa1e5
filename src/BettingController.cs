/*
 * Settles the table's bets after each deal and tracks the player's money. CheckBettingResults
 * judges each BoardNumberScript that holds a chip against CardController's player and banker
 * cards. A winning board gets a replacement chip worth double through GiveMoney. A losing board
 * gets a lose border, and its chips are queued in chipsToRemove. ClearAllChips pulls the chips
 * back to the stack and credits their values to yourMoney. CheckForNoMoney adds the balance to the
 * chips still on boards, and the out-of-money panel then either refills to 100 or fades to the
 * main menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class BettingController : MonoBehaviour {

    public GameController gc;
    public CardController cc;
    public LastThreeCardsController ltcc;
    public OptionsData optionsData;
    public Image fadeImage;
    public Color winColour;
    public Color loseColor;
    public Transform bankPos;
    /// <summary>
    /// Working balance, loaded from gc.data at Start. It is copied back into gc.data on the
    /// out-of-money refill and on the game-over path.
    /// </summary>
    public int yourMoney;
    public Text yourMoneyText;
    public RectTransform chipStack;
    /// <summary>
    /// Upper limit on one board's chip value. BoardNumberScript turns a board's button off once
    /// another baseValue step would pass this limit.
    /// </summary>
    public int maxBet;
    /// <summary>
    /// Value of the first chip placed on a board, and the amount each later click adds to it.
    /// </summary>
    public int baseValue;
    public List<Transform> listOfChips = new List<Transform>();
    public List<Transform> chipsToRemove = new List<Transform>();
    public List<BoardNumberScript> boards = new List<BoardNumberScript>();
    public GameObject outOfMoneyPanel;
    public Image outOfMoneyBlockingPanel;

    void Start() {
        optionsData = GameObject.FindGameObjectWithTag("Options Data").GetComponent<OptionsData>();
        // Borders start fully transparent. SetBorderColour makes one opaque when a result is
        // shown, and ClearBorderColor hides it again.
        foreach (BoardNumberScript b in boards) {
            Color colour = b.winLoseBorder.color;
            colour.a = 0;
            b.winLoseBorder.color = colour;
        }
        yourMoney = gc.data.yourMoney;
        UpdateYourMoneyText();
    }

    #region - update betting controllers money

    public void UpdateYourMoneyText() {
        // The n0 format groups thousands and drops decimals, so 1234567 shows as "$ 1,234,567" in
        // an English culture.
        yourMoneyText.text = "$ " + yourMoney.ToString("n0");
    }

    #endregion

    #region - checking betting results

    public void CheckBettingResults() {
        foreach (BoardNumberScript b in boards) {
            if (b.hasChip) {
                // Boards 1 to 13 bet on the player's card value. A win needs the player's card to
                // match the board while the banker's card does not.
                if (b.number <= 13) {
                    if (b.number == cc.playersCard.number && b.number != cc.bankersCard.number) {
                        if (optionsData.vibrationsOn) {
                            Vibration.Vibrate(80);
                        }
                        b.winner = true;
                        b.keepChip = true;
                        SetBorderColour(b.winLoseBorder, true);
                        GiveMoney(b);
                    }
                    // When neither card matches, the board is no winner, but keepChip stays true
                    // and no border is set, so the chip stays where it is.
                    if (b.number != cc.bankersCard.number && b.number != cc.playersCard.number) {
                        b.winner = false;
                        b.keepChip = true;
                    }
                    // A banker match loses even when the player's card matches too. For example,
                    // both cards at 7 on board 7 fail the win test above and land here.
                    if (b.number == cc.bankersCard.number) {
                        b.winner = false;
                        b.keepChip = false;
                        SetBorderColour(b.winLoseBorder, false);
                        chipsToRemove.AddRange(b.chipsOnBoard);
                        // The button is turned back on, which undoes any disable left from
                        // reaching maxBet.
                        b.button.gameObject.SetActive(true);
                    }
                }
                // Board 14 wins only when the player's card is strictly higher. A tie, such as 9
                // against 9, loses.
                if (b.number == 14) {
                    if (cc.playersCard.number > cc.bankersCard.number) {
                        if (optionsData.vibrationsOn) {
                            Vibration.Vibrate(80);
                        }
                        b.winner = true;
                        b.keepChip = true;
                        SetBorderColour(b.winLoseBorder, true);
                        GiveMoney(b);
                    }
                    if (cc.playersCard.number <= cc.bankersCard.number) {
                        b.winner = false;
                        b.keepChip = false;
                        SetBorderColour(b.winLoseBorder, false);
                        chipsToRemove.AddRange(b.chipsOnBoard);
                        b.button.gameObject.SetActive(true);
                    }
                }
                // Board 16 wins on an even player card and board 15 on an odd one. Card numbers
                // run 1 to 13, so % 2 gives 0 or 1 and exactly one branch runs.
                if (b.number == 16) {
                    if (cc.playersCard.number % 2 == 0) {
                        if (optionsData.vibrationsOn) {
                            Vibration.Vibrate(80);
                        }
                        b.winner = true;
                        b.keepChip = true;
                        SetBorderColour(b.winLoseBorder, true);
                        GiveMoney(b);
                    }
                    if (cc.playersCard.number % 2 == 1) {
                        b.winner = false;
                        b.keepChip = false;
                        SetBorderColour(b.winLoseBorder, false);
                        chipsToRemove.AddRange(b.chipsOnBoard);
                        b.button.gameObject.SetActive(true);
                    }
                }
                if (b.number == 15) {
                    if (cc.playersCard.number % 2 == 1) {
                        if (optionsData.vibrationsOn) {
                            Vibration.Vibrate(80);
                        }
                        b.winner = true;
                        b.keepChip = true;
                        SetBorderColour(b.winLoseBorder, true);
                        GiveMoney(b);
                    }
                    if (cc.playersCard.number % 2 == 0) {
                        b.winner = false;
                        b.keepChip = false;
                        SetBorderColour(b.winLoseBorder, false);
                        chipsToRemove.AddRange(b.chipsOnBoard);
                        b.button.gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Picks winColour or loseColor, then forces alpha to 1 whatever alpha the inspector colour
    /// has, because Start left the border transparent.
    /// </summary>
    public void SetBorderColour(Image image, bool win) {
        bool winBool = true;
        if (win) {
            if (win == winBool) {
                image.color = winColour;
            }
        }
        else {
            image.color = loseColor;
        }
        Color colour = image.color;
        colour.a = 1;
        image.color = colour;
    }

    public void ClearBorderColor(Image image) {
        Color colour = image.color;
        colour.a = 0;
        image.color = colour;
    }

    /// <summary>
    /// Pays a win by swapping the board's chip for one worth double, so a 30 chip becomes 60. No
    /// money is credited here. The value reaches yourMoney when ClearAllChips collects the chip.
    /// </summary>
    public void GiveMoney(BoardNumberScript b) {
        GameObject chip = Instantiate(gc.chipPrefab, bankPos.position, Quaternion.identity);
        chip.transform.SetParent(bankPos);
        // DOMove tweens in world space, so reparenting on the next line does not change where the
        // chip lands.
        chip.transform.DOMove(b.card.transform.position, 0.75f).SetEase(Ease.InOutQuart);
        chip.transform.SetParent(b.card.transform.parent);

        ChipPrefabScript chipScript = chip.GetComponent<ChipPrefabScript>();
        chipScript.value = b.currentChip.value + b.currentChip.value;
        chipScript.number.text = chipScript.value.ToString();
        // chipsOnBoard is reset to hold just the new chip, which ClearAllChips reads at index 0.
        b.chipsOnBoard.Clear();
        b.chipsOnBoard.Add(chip.transform);
        // The old chip is parked in chipToDelete so that DestroyOldChip can keep it in view while
        // the new chip flies in.
        b.chipToDelete = b.currentChip;
        b.currentChip = chipScript;
        StartCoroutine(DestroyOldChip(b));
        // Moves the chip one step earlier among its siblings, so the sibling that was last keeps
        // drawing over it.
        chip.transform.SetSiblingIndex(chip.transform.GetSiblingIndex() - 1);
    }

    /// <summary>
    /// The one-second wait outlasts the 0.75 s chip flight, so the old chip stays in view until the
    /// new one covers it. The chip is taken before the wait, as a raise within the second sets
    /// chipToDelete again.
    /// </summary>
    public IEnumerator DestroyOldChip(BoardNumberScript b) {
        ChipPrefabScript oldChip = b.chipToDelete;
        yield return new WaitForSeconds(1f);
        Destroy(oldChip.transform.gameObject);
        b.chipToDelete = null;
    }

    /// <summary>
    /// Sends each board's first chip to chipStack, credits its value to yourMoney, and frees the
    /// board: hasChip is cleared, the button comes back on and the list is emptied. The GameObjects
    /// are destroyed a second later so the 0.5 s move can finish.
    /// </summary>
    public void ClearAllChips() {
        List<GameObject> chipsToDestroy = new List<GameObject>();
        foreach (BoardNumberScript b in boards) {
            if (b.hasChip) {
                GameObject go = b.chipsOnBoard[0].gameObject;
                b.chipsOnBoard[0].transform.DOMove(chipStack.position, 0.5f).SetEase(Ease.InOutQuad);
                yourMoney += b.chipsOnBoard[0].GetComponent<ChipPrefabScript>().value;
                b.hasChip = false;
                chipsToDestroy.Add(go);
                b.button.gameObject.SetActive(true);
                b.keepChip = false;
                b.chipsOnBoard.Clear();
            }
        }
        UpdateYourMoneyText();
        StartCoroutine(DestroyChips(chipsToDestroy));
    }

    IEnumerator DestroyChips(List<GameObject> list) {
        yield return new WaitForSeconds(1f);
        foreach (GameObject go in list) {
            Destroy(go);
        }
    }

    #endregion

    #region - running out of money!!!!

    public void BringOnOutOfMoneyPanel() {
        outOfMoneyBlockingPanel.gameObject.SetActive(true);
        // The blocker fades to 0.3 alpha over 1 s while the panel slides to the centre.
        outOfMoneyBlockingPanel.DOFade(0.3f, 1f);
        outOfMoneyPanel.transform.DOLocalMove(Vector3.zero, 0.5f).SetEase(Ease.InOutQuad);
    }

    public void OutOfMoneyYes() {
        if (optionsData.vibrationsOn) {
            Vibration.Vibrate(80);
        }
        // The refill sets the balance to 100 and also copies it into gc.data.
        yourMoney = 100;
        UpdateYourMoneyText();
        gc.data.yourMoney = yourMoney;
        StartCoroutine(OutOfMOneyEnum());
    }

    public IEnumerator OutOfMOneyEnum() {
        // The panel leaves to x 2500. The blocker is switched off at 0.7 s, before its 1 s fade
        // ends. After 2 s more the panel is parked at x -2500, so the next BringOnOutOfMoneyPanel
        // slides it in from the opposite side.
        outOfMoneyPanel.transform.DOLocalMove(new Vector3(2500, 0, 0), 0.5f).SetEase(Ease.InOutQuad);
        outOfMoneyBlockingPanel.DOFade(0f, 1f);
        yield return new WaitForSeconds(0.7f);
        outOfMoneyBlockingPanel.gameObject.SetActive(false);
        yield return new WaitForSeconds(2f);
        outOfMoneyPanel.transform.localPosition = new Vector3(-2500, 0, 0);
    }

    /// <summary>
    /// Returns true only when yourMoney plus the chip values of all boards with hasChip add up to
    /// zero. For example, a balance of 0 with a 20 chip still on a board returns false.
    /// </summary>
    public bool CheckForNoMoney() {
        int boardTotal = 0;
        foreach (BoardNumberScript b in boards) {
            if (b.hasChip) {
                boardTotal = boardTotal + b.currentChip.value;
            }
        }
        if ((boardTotal + yourMoney) == 0) {
            return true;
        }
        else {
            return false;
        }
    }

    public void OutOfMoneyNo() {
        if (optionsData.vibrationsOn) {
            Vibration.Vibrate(80);
        }
        StartCoroutine(FadOutLoadScene());
    }

    /// <summary>
    /// Switches the fade image on and fades it in over 3 s, then loads the Main Menu scene once the
    /// fade has finished.
    /// </summary>
    public IEnumerator FadOutLoadScene() {
        fadeImage.transform.gameObject.SetActive(true);
        fadeImage.DOFade(1, 3f);
        yield return new WaitForSeconds(3f);
        SceneManager.LoadScene("Main Menu");
    }

    #endregion
}
