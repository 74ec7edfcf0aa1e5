/*
 * Runs the info and options overlays. Each panel slides from off-screen to its local origin,
 * slides out to x = 2500 and is then moved to x = -2500, so the next opening comes in from the
 * other side. The info panel shows the dealt cards by switching on pooled card objects, grouped by
 * rank in cardCollections. The options buttons flip flags on the OptionsData that Start finds by
 * tag, so Start must run before any button handler. Each label names what the next press does,
 * e.g. "music off" while music plays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


public class InfoPanelController : MonoBehaviour
{
    public CardController cc;
    public DealingUIController duic;
    public AudioController ac;
    public LastThreeCardsController ltcc;
    
    public OptionsData optionsData;

    public List<CardCollectionScript> cardCollections = new List<CardCollectionScript>();

    //INFO
    public GameObject infoPanel, QuitAreYouSurePanel;
    public Image infoBlocker;

    //OPTIONS
    public GameObject optionsPanel;
    public Image optionsBlocker;
    public Text musicButtonText, vibrationButtonText;

    public void Start()
    {
        // Applies the stored music setting to the audio and hides every pooled card before any
        // panel opens.
        optionsData = GameObject.FindGameObjectWithTag("Options Data").GetComponent<OptionsData>();
        CheckMusic();
        TurnOffCards();
    }

    public void SetUpCards()
    {
        // Hiding every slot first frees the slots filled the last time the panel opened; CheckCard
        // only fills inactive slots.
        TurnOffCards();
        for (int i = 0; i < cc.dealtCards.Count; i++)
        {
            CheckCard(cc.dealtCards[i]);
        }
    }

    /// <summary>
    /// Shows the card in the first inactive slot of a collection with the same rank, checking
    /// further matching collections if one is full. Returns false, showing nothing, when no slot is
    /// free. Example: two dealt 5s fill slots 0 and 1 of the 5 collection.
    /// </summary>
    public bool CheckCard(CardData dealtCard)
    {
        foreach (CardCollectionScript card in cardCollections)
        {
            if (card.number == dealtCard.number)
            {
                for (int j = 0; j < card.cardList.Count; j++)
                {
                    if (!card.cardList[j].transform.gameObject.activeSelf)
                    {
                        card.cardList[j].transform.gameObject.SetActive(true);
                        duic.SetupCard(dealtCard, card.cardList[j]);
                        return true;
                    }
                    
                }
            }
        }
        return false;
    }

    public void TurnOffCards()
    {
        foreach (CardCollectionScript card in cardCollections)
        {
            foreach (CardPrefabScript cpc in card.cardList)
            {
                cpc.transform.gameObject.SetActive(false);
            }
        }
    }

    public void InfoButton()
    {
        if (optionsData.vibrationsOn)
            Vibration.Vibrate(80);

        SetUpCards();
        infoBlocker.gameObject.SetActive(true);
        infoBlocker.DOFade(0.3f, 1f);
        infoPanel.transform.DOLocalMove(Vector3.zero, 0.5f).SetEase(Ease.InOutQuad);
    }

    public IEnumerator BackButtonEnum()
    {
        // The panel's 0.5 s slide ends before the 0.7 s wait; the blocker's 1 s fade is cut short
        // when the blocker is deactivated.
        infoPanel.transform.DOLocalMove(new Vector3(2500, 0, 0), 0.5f).SetEase(Ease.InOutQuad);
        infoBlocker.DOFade(0f, 1f);
        yield return new WaitForSeconds(0.7f);
        infoBlocker.gameObject.SetActive(false);
        // Moved to the far side so the next InfoButton slide comes in from the left.
        infoPanel.transform.localPosition = new Vector3(-2500, 0, 0);
    }
    public void BackButton()
    {
        if (optionsData.vibrationsOn)
            Vibration.Vibrate(80);

        StartCoroutine(BackButtonEnum());
    }

    public void QuitAreYouSureYes()
    {
        if (optionsData.vibrationsOn)
            Vibration.Vibrate(80);

        // Runs the last-three-cards controller's fade-and-load coroutine on this object, which
        // fades for 3 s and then loads "Main Menu".
        StartCoroutine(ltcc.FadOutLoadScene());
    }

    public void QuitAreYouSureNo()
    {
        if (optionsData.vibrationsOn)
            Vibration.Vibrate(80);

        StartCoroutine(QuitNoCoroutine());
    }

    public IEnumerator QuitNoCoroutine()
    {
        QuitAreYouSurePanel.transform.DOLocalMove(new Vector3(2500, 0, 0), 0.5f).SetEase(Ease.InOutQuad);
        yield return new WaitForSeconds(0.7f);
        QuitAreYouSurePanel.transform.localPosition = new Vector3(-2500, 0, 0);
    }

    public void QuitToMenuButton()
    {
        if (optionsData.vibrationsOn)
            Vibration.Vibrate(80);
        
        QuitAreYouSurePanel.transform.DOLocalMove(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.InOutQuad);
    }


    public void OptionsButton()
    {
        if (optionsData.vibrationsOn)
            Vibration.Vibrate(80);
        SetupOptionsPanel();
        optionsBlocker.gameObject.SetActive(true);
        optionsBlocker.DOFade(0.3f, 1f);
        optionsPanel.transform.DOLocalMove(Vector3.zero, 0.5f).SetEase(Ease.InOutQuad);
    }

    public void OptionsBackButton()
    {
        if (optionsData.vibrationsOn)
            Vibration.Vibrate(80);

        StartCoroutine(OptionsButtonBackCoroutine());
    }

    IEnumerator OptionsButtonBackCoroutine()
    {
        optionsPanel.transform.DOLocalMove(new Vector3(2500, 0, 0), 0.5f).SetEase(Ease.InOutQuad);
        optionsBlocker.DOFade(0f, 1f);
        yield return new WaitForSeconds(0.7f);
        optionsBlocker.gameObject.SetActive(false);
        optionsPanel.transform.localPosition = new Vector3(-2500, 0, 0);
    }
    public void MusicButton()
    {
        if (optionsData.vibrationsOn)
            Vibration.Vibrate(80);

        // The flag flips first, so the label and audio follow the new state.
        optionsData.musicOn = !optionsData.musicOn;
        if (optionsData.musicOn)
        {
            musicButtonText.text = "music off";
            ac.TurnMusicOn();
        }
        else if (!optionsData.musicOn)
        {
            musicButtonText.text = "music on";
            ac.TurnMusicOff();
        }
    }
    public void VibrationsButton()
    {
        // The check comes before the toggle, so the press that turns vibrations off still vibrates
        // and the press that turns them on does not.
        if (optionsData.vibrationsOn)
            Vibration.Vibrate(80);

        optionsData.vibrationsOn = !optionsData.vibrationsOn;
        if (optionsData.vibrationsOn)
        {
            vibrationButtonText.text = "vibrations off";
        }
        else if (!optionsData.vibrationsOn)
        {
            vibrationButtonText.text = "vibrations on";
        }
    }
    /// <summary>
    /// Brings both labels in line with the current flags before the panel is shown.
    /// </summary>
    public void SetupOptionsPanel()
    {
        vibr();
        mus();
    }

    void vibr()
    {
        if (optionsData.vibrationsOn)
        {
            vibrationButtonText.text = "vibrations off";
        }
        else if (!optionsData.vibrationsOn)
        {
            vibrationButtonText.text = "vibrations on";
        }
    }
    void mus()
    {
        if (optionsData.musicOn)
        {
            musicButtonText.text = "music off";
        }
        else if (!optionsData.musicOn)
        {
            musicButtonText.text = "music on";
        }
    }


    /// <summary>
    /// Applies the stored music flag to the audio controller.
    /// </summary>
    public void CheckMusic()
    {
        if (optionsData.musicOn)
            ac.TurnMusicOn();
        if (!optionsData.musicOn)
            ac.TurnMusicOff();
    }

}
