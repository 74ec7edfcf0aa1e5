/*
 * Card record: number 1 to 13 and suit 0 to 3, as SetUpCards assigns them.
 */
using UnityEngine;

[System.Serializable]
public class CardData {
    public int number;
    public int suit;
}
