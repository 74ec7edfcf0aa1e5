using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CardPrefabScript : MonoBehaviour {

    public Image suit;
    public Text number;
    public bool faceDown;
    public GameObject cardBack;

    /// <summary>
    /// rotation.y is the quaternion component, not an angle. 0.7 is about sin(44.4°), so the back
    /// shows once the card is turned past roughly 89° about y.
    /// </summary>
    public void Update() {
        if (transform.rotation.y > 0.7f) {
            cardBack.SetActive(true);
        }
        if (transform.rotation.y <= 0.7f) {
            cardBack.SetActive(false);
        }
    }

    /// <summary>
    /// The card turns back to face up over 0.5 s, growing to double size and back as it turns.
    /// </summary>
    public void TurnCard(GameObject card) {
        card.transform.DORotate(new Vector3(0, 0, 0), 0.5f);
        card.transform.DOScale(new Vector3(2, 2, 2), 0.25f);
        card.transform.DOScale(new Vector3(1, 1, 1), 0.25f).SetDelay(0.25f);
    }

}
