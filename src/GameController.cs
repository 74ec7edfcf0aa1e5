/*
 * On start, finds the DataToKeep object by its tag and fades fadeImage to transparent over 3 s,
 * then hides the image so it stops covering the screen. ResetScene reloads the "Main Scene".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


public class GameController : MonoBehaviour
{
    public LastThreeCardsController ltcc;

    public GameObject chipPrefab;
    public Transform chipPilePos;
    public List<GameObject> boards = new List<GameObject>();
    public List<GameObject> lastThreeCards = new List<GameObject>();
    public DataToKeep data;
    public Image fadeImage;
    
    public int dealNo;

    public GameObject lastThreeCardsPanel, lastThreeCardsConfirmPanel;

    private void Start()
    {
        data = GameObject.FindGameObjectWithTag("Data To Keep").GetComponent<DataToKeep>();
        StartCoroutine(FadeIn());
        
    }
    public void ResetScene()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("Main Scene");
    }

    public IEnumerator FadeIn()
    {
        fadeImage.DOFade(0f, 3f);
        // The extra half second after the 3 s fade makes sure the tween is done before the image
        // is deactivated.
        yield return new WaitForSeconds(3.5f);
        fadeImage.transform.gameObject.SetActive(false);
    }

}
