/*
 * Handles one betting square. While the balance is above zero, each click either places a first
 * chip worth bc.baseValue or swaps the current chip for one worth baseValue more, taking the step
 * from BettingController's balance. BettingController fills the win and lose flags and the chip
 * lists kept here when it checks results and clears chips.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BoardNumberScript : MonoBehaviour {

    public GameController gc;
    public BettingController bc;
    public OptionsData optionsData;
    public Image winLoseBorder;
    /// <summary>
    /// Which bet this board is. BettingController reads 1 to 13 as a card value and treats 14, 15
    /// and 16 as bets of their own.
    /// </summary>
    public int number;
    public Vector3 chipPos;
    public RectTransform card;
    public ChipPrefabScript currentChip;
    public ChipPrefabScript chipToDelete;
    public Button button;
    public List<Transform> chipsOnBoard = new List<Transform>();
    public bool hasChip;
    public bool winner;
    public bool keepChip;

    void Start() {
        // gc and bc are both found on the object tagged GameController, replacing any values set
        // in the inspector.
        gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        bc = GameObject.FindGameObjectWithTag("GameController").GetComponent<BettingController>();
        optionsData = GameObject.FindGameObjectWithTag("Options Data").GetComponent<OptionsData>();
    }

    public void WhenClickedOn() {
        // Clicks do nothing while the balance is zero or below.
        if (bc.yourMoney > 0) {
            if (optionsData.vibrationsOn) {
                Vibration.Vibrate(80);
            }
            if (!hasChip) {
                GameObject chip = Instantiate(gc.chipPrefab, gc.chipPilePos.position, Quaternion.identity);
                chip.transform.SetParent(gc.chipPilePos);
                chip.transform.DOMove(card.transform.position, 0.75f).SetEase(Ease.InOutQuart);
                chip.transform.SetParent(card.transform.parent);
                chip.transform.SetSiblingIndex(chip.transform.GetSiblingIndex() - 1);
                hasChip = true;
                ChipPrefabScript chipScript = chip.GetComponent<ChipPrefabScript>();
                chipScript.value = bc.baseValue;
                chipScript.number.text = chipScript.value.ToString();
                currentChip = chipScript;
                chipsOnBoard.Add(chip.transform);
                bc.yourMoney = bc.yourMoney - chipScript.value;
                bc.UpdateYourMoneyText();
                // Turns the button off once another step would pass maxBet. With baseValue 10 and
                // maxBet 45, the chip goes 10, 20, 30, 40, and the button goes off at 40 because
                // 50 > 45.
                if ((currentChip.value + bc.baseValue) > bc.maxBet || currentChip.value == bc.maxBet) {
                    button.gameObject.SetActive(false);
                }
            }
            else {
                if (hasChip) {
                    // A raise replaces the chip instead of stacking another one. The new chip
                    // carries the total, only the step leaves the balance, and DestroyOldChip
                    // removes the old chip after one second.
                    if ((currentChip.value + bc.baseValue) <= bc.maxBet) {
                        GameObject chip = Instantiate(gc.chipPrefab, gc.chipPilePos.position, Quaternion.identity);
                        ChipPrefabScript chipScript = chip.GetComponent<ChipPrefabScript>();
                        chip.transform.SetParent(chipScript.tempChipParent);
                        chip.transform.DOMove(card.transform.position, 0.75f).SetEase(Ease.InOutQuart);
                        chip.transform.SetParent(card.transform.parent);
                        chipScript.value = (currentChip.value + bc.baseValue);
                        chipScript.number.text = chipScript.value.ToString();
                        chipsOnBoard.Clear();
                        chipsOnBoard.Add(chip.transform);
                        bc.yourMoney = bc.yourMoney - bc.baseValue;
                        bc.UpdateYourMoneyText();
                        chipToDelete = currentChip;
                        currentChip = chipScript;
                        StartCoroutine(bc.DestroyOldChip(this));
                        chip.transform.SetSiblingIndex(chip.transform.GetSiblingIndex() - 1);
                        if ((currentChip.value + bc.baseValue) > bc.maxBet || currentChip.value == bc.maxBet) {
                            button.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }
}
