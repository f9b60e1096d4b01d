/*
 * Smoothly follows a target vertically, holding x at 0 and z at -10. For a player target, the
 * camera aims at the highest point reached plus 5, so it never drops when the player falls. For
 * any other target it follows that target's height, never below 10, ten times faster.
 * GameController freezes following and starts a shake through Gameover, and clears the flag
 * through m_GameOver on replay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraFlw : MonoBehaviour
{
    Transform playerTrans;

    float smoothing = 5;
    float yoff = 5;


    private Vector3 originalPos;
    bool gameOver;
    float yMin;
    public Collider2D m_Collider;

    //***************属性**************
    public bool m_GameOver
    {
        set { gameOver = value; }
    }



    void Start()
    {
        originalPos = transform.position;
        yMin = 10f;
        playerTrans = GameObject.FindWithTag("Player").transform;
    }


    void LateUpdate()
    {
        if (gameOver)
        {
            return;
        }

        // Example: a player at y 8 gives yMin 13; if the player then falls to 2, 2+5 is below 13
        // and the camera stays aimed at 13.
        if (playerTrans.tag=="Player")
        {
            if (playerTrans.position.y + yoff > yMin)
            {
                yMin = playerTrans.position.y + yoff;
            }
            Follow();
        }
        else
        {
            // Mathf.Clamp(y, 10, y) returns 10 when y is under 10 and y otherwise.
            transform.position = Vector3.Lerp(transform.position, new Vector3(0, Mathf.Clamp(playerTrans.position.y, 10f, playerTrans.position.y), -10f), 10 * smoothing * Time.deltaTime);
        }
    
    }

    void Follow()
    {
        transform.position = Vector3.Lerp(transform.position, new Vector3(0, yMin, -10f), smoothing * Time.deltaTime);
    }

    public void Gameover()
    {
        gameOver = true;
        StartCoroutine(Shaking());
    }


    //设置跟随物体位置
    public void SetTrans(Transform trans)
    {
        playerTrans = trans;

        // yMin goes back to 10 only for a player target, restarting the high-water mark for the
        // new run.
        if (trans.tag=="Player")
        {
            yMin = 10f;
        }
        
    }

    //主要用于玩家重新开始游戏时的相机重置
    public void Reset()
    {
        transform.position = originalPos;
        m_Collider.enabled = true;
    }

    /// <summary>
    /// Adds a random offset of up to 0.1 units each frame for 0.8 seconds; LateUpdate is halted by
    /// the game-over flag, so the offsets accumulate.
    /// </summary>
    IEnumerator Shaking()
    {
        float time = 0f;
        while (true)
        {
            time += Time.deltaTime;

            if (time>=0.8f)
            {
                break;
            }

            Vector2 v = Random.insideUnitCircle * 0.1f;
            transform.position += new Vector3(v.x, v.y, 0);

            yield return null;

        }
    }
}
