/*
 * Plays and stops sounds by index into the inspector-assigned AudioSource array. After GameOver,
 * requests for indices 0, 1 and 2 are ignored for both play and stop until GameContinue clears the
 * flag.
 */
using UnityEngine;

public class AudioController : MonoBehaviour
{
    [SerializeField]
    AudioSource[] audioSources;

    bool gameOver;

    public void PlaySound(int clipNum)
    {
        // The crash sound (index 2) is requested by the player before GameController.GameOver sets
        // this flag, so it still plays.
        if (gameOver)
        {
            if (clipNum==0||clipNum==1||clipNum==2)
            {
                return;
            }
        }
        audioSources[clipNum].Play();      
    }

    public void StopAudioSound(int clipNum)
    {
        if (gameOver)
        {
            if (clipNum == 0 || clipNum == 1 || clipNum == 2)
            {
                return;
            }
        }
        audioSources[clipNum].Stop();      
    }

    public void GameOver()
    {
        gameOver = true;
    }

    public void GameContinue()
    {
        gameOver = false;
    }
}
