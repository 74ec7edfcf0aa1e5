/*
 * Data holder pairing a number with a list of card prefab scripts.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardCollectionScript : MonoBehaviour {

    public int number;
    public List<CardPrefabScript> cardList = new List<CardPrefabScript>();

}
