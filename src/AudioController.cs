/*
 * Mutes the music by setting the source's volume to zero, and restores the volume that was read in
 * Awake.
 */
using UnityEngine;

public class AudioController : MonoBehaviour
{
    [SerializeField] private AudioSource musicAS;
    [SerializeField] private float musicVol;

    private void Awake()
    {
        musicVol = musicAS.volume;
    }

    #region - music on/off
    public void TurnMusicOff()
    {
        musicAS.volume = 0;
    }

    public void TurnMusicOn()
    {
        musicAS.volume = musicVol;
    }
    #endregion

}
