/*
 * UI button handlers, where scene 0 is the menu and scene 1 the game. The retry handler starts a
 * new run through GameController and slides this button's parent panel up out of view before
 * hiding it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Btn : MonoBehaviour
{
    
    void Start()
    {
     
    }


    void Update()
    {
        
    }

    public void StartGame()
    {
        SceneManager.LoadScene(1);
    }

    public void AgainGame()
    {
        GameController gc= GameObject.Find("GameController").GetComponent<GameController>();
        // The button's screen position is converted to world space so the replay effect appears at
        // the button's height.
        gc.RePlay(Camera.main.ScreenToWorldPoint(transform.position));
        transform.GetComponent<Image>().enabled = false;
        StartCoroutine(LaterHideOverPnl(transform.parent));
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void BackToMenu()
    {
        SceneManager.LoadScene(0);
    }


    IEnumerator LaterHideOverPnl(Transform pnlTrans)
    {
        Vector2 original = pnlTrans.position;
        float time = 0f;

        // Moves the panel up 1000 units per second for about one second. On the last step it
        // re-enables the button image, deactivates the panel and moves the panel back to its
        // starting position, so it reappears in place next time.
        while (time<=1f)
        {
            time += Time.deltaTime;
            pnlTrans.Translate(new Vector2(0, 1000f) * Time.deltaTime);
            if (time>=1f)
            {
                transform.GetComponent<Image>().enabled = true;
                pnlTrans.gameObject.SetActive(false);
                pnlTrans.position = original;
            }
            yield return null;
        }

    }




}
