/*
 * Drives the main menu. It fades the screen in at start and then responds to button presses. The
 * options and quit panels slide in and out with DOTween, the music and vibration buttons toggle
 * flags on the shared OptionsData object, and new game and quit fade to black before loading the
 * game scene or quitting. Every handler reads optionsData, which Start looks up by tag, so the
 * buttons rely on Start having run. Each press vibrates first when vibrations are on.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenuController : MonoBehaviour
{
    public Image fadePanel;

    public DataToKeep data;
    public OptionsData optionsData;

    public AudioController ac;

    public GameObject optionsPanel;
    public Image optionsBackingPanel;

    public GameObject quitPanel;
    public Image quitBackingPanel;

    public Text musicButtonText;
    public Text vibrationButtonText;

    private void Start()
    {
        // OptionsData persists across scene loads, so it is fetched by tag here rather than taken
        // from the inspector field.
        optionsData = GameObject.FindGameObjectWithTag("Options Data").GetComponent<OptionsData>();

        StartCoroutine(FadeIn());
    }

    IEnumerator FadeIn()
    {
        fadePanel.DOFade(0f, 3);
        yield return new WaitForSeconds(3);
        // The panel is disabled only after the 3 second fade ends. NewGameCoroutine and
        // QuitYesCoroutine switch it back on before fading it up again.
        fadePanel.transform.gameObject.SetActive(false);
    }

    public void NewGameButton()
    {
        if (optionsData.vibrationsOn)
        {
            Vibration.Vibrate(80);
        }
        StartCoroutine(NewGameCoroutine());
    }

    IEnumerator NewGameCoroutine()
    {
        // The count check avoids calling GetComponent when no tagged object exists. In that case
        // data keeps whatever the inspector assigned, possibly null, which is why there is a null
        // check below.
        if (GameObject.FindGameObjectsWithTag("Data To Keep").Length != 0)
        {
            data = GameObject.FindGameObjectWithTag("Data To Keep").GetComponent<DataToKeep>();
        }

        if(data != null)
        {
            // Starting a new game resets the persistent money to 100 before the scene loads.
            data.yourMoney = 100;
        }


        fadePanel.transform.gameObject.SetActive(true);
        fadePanel.DOFade(1f, 3);

        // Waiting the full 3 seconds lets the fade to black finish before the scene switches.
        yield return new WaitForSeconds(3);

        SceneManager.LoadScene("Main Scene");
    }

    public void OptionsButton()
    {
        if (optionsData.vibrationsOn)
        {
            Vibration.Vibrate(80);
        }

        SetupOptionsPanel();

        optionsBackingPanel.gameObject.SetActive(true);
        optionsBackingPanel.DOFade(0.3f, 1f);

        // Hidden panels rest at local x of -2500 and slide to the origin in 0.5 s.
        // SetupOptionsPanel runs first so the labels match the current flags.
        optionsPanel.transform.DOLocalMove(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.InOutQuad);
    }

    public void QuitButton()
    {
        if (optionsData.vibrationsOn)
        {
            Vibration.Vibrate(80);
        }

        quitBackingPanel.gameObject.SetActive(true);
        quitBackingPanel.DOFade(0.3f, 1f);

        quitPanel.transform.DOLocalMove(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.InOutQuad);
    }

    public void OptionsBackButton()
    {
        if (optionsData.vibrationsOn)
        {
            Vibration.Vibrate(80);
        }

        StartCoroutine(OptionsBackCoroutine());
    }

    public IEnumerator OptionsBackCoroutine()
    {
        // The panel exits toward x 2500. After the 0.7 s wait, which outlasts the 0.5 s slide, it
        // jumps back to -2500 so the next open enters from the same side.
        optionsPanel.transform.DOLocalMove(new Vector3(2500, 0, 0), 0.5f).SetEase(Ease.InOutQuad);
        optionsBackingPanel.DOFade(0f, 1f);

        yield return new WaitForSeconds(0.7f);

        optionsBackingPanel.gameObject.SetActive(false);
        optionsPanel.transform.localPosition = new Vector3(-2500, 0, 0);
    }

    public void QuitYes()
    {
        if (optionsData.vibrationsOn)
        {
            Vibration.Vibrate(80);
        }

        StartCoroutine(QuitYesCoroutine());
    }

    public IEnumerator QuitYesCoroutine()
    {
        fadePanel.gameObject.SetActive(true);
        fadePanel.DOFade(1, 1f);

        yield return new WaitForSeconds(1f);

        Application.Quit();
    }

    public void QuitNo()
    {
        if (optionsData.vibrationsOn)
        {
            Vibration.Vibrate(80);
        }

        StartCoroutine(QuitNoCoroutine());
    }

    public IEnumerator QuitNoCoroutine()
    {
        quitPanel.transform.DOLocalMove(new Vector3(2500, 0, 0), 0.5f).SetEase(Ease.InOutQuad);
        quitBackingPanel.DOFade(0f, 1f);

        yield return new WaitForSeconds(0.7f);

        quitBackingPanel.gameObject.SetActive(false);
        quitPanel.transform.localPosition = new Vector3(-2500, 0, 0);
    }

    public void MusicButton()
    {
        if (optionsData.vibrationsOn)
        {
            Vibration.Vibrate(80);
        }

        // Labels name the action the button will take next: once music is on, the text reads
        // "music off".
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
        // The buzz follows the old flag. Switching vibrations on gives no feedback, while
        // switching them off still buzzes once.
        if (optionsData.vibrationsOn)
        {
            Vibration.Vibrate(80);
        }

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
    /// Syncs both labels with the current flags, using the same action-naming text as the toggle
    /// buttons.
    /// </summary>
    public void SetupOptionsPanel()
    {
        vibr();
        mus();
    }

    private void vibr()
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

    private void mus()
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
}
