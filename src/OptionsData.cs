/*
 * Keeps one persistent instance of the music and vibration flags across scene loads, destroying
 * later copies in Awake; both flags start true.
 */
using UnityEngine;

public class OptionsData : MonoBehaviour
{
    private static OptionsData instanceRef;
    public bool musicOn;
    public bool vibrationsOn;

    private void Awake()
    {
        if (instanceRef == null)
        {
            instanceRef = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            DestroyImmediate(this.gameObject);
        }

        musicOn = true;
        vibrationsOn = true;
    }
}
