/*
 * Falling egg that starts a run. It drops to the ground at y -2.5, then resets the camera, stops
 * the falling sound, has GameController spawn the player there, clears the sky backgrounds and
 * removes itself.
 */
using UnityEngine;

public class Egg : MonoBehaviour
{
    CameraFlw cf;
    GameController gc;

    float v;          //速度    
    float a;          //加速度

    void Start()
    {
        cf = GameObject.FindWithTag("MainCamera").GetComponent<CameraFlw>();

        gc = GameObject.Find("GameController").GetComponent<GameController>();
        // Acceleration is chosen so the fall from rest always takes 2.4 seconds: the distance d =
        // y + 2.5 and d = a·t²/2 give t² = 5.76. Example: starting at y 3.26 gives d 5.76 and a 2.
        a = 2f * (transform.position.y + 2.5f) / 5.76f;
        Invoke("LaterPlaySound", 0.1f);               //延时播放声音
        // The camera collider is switched back on by CameraFlw.Reset on landing.
        cf.m_Collider.enabled = false;                     //关闭相机碰撞体
    }

    void Update()
    {
        v += a * Time.deltaTime;

        if (transform.position.y > -2.5f)          //未触地使蛋向下运动
        {
            transform.Translate(-Vector2.up * v * Time.deltaTime);
        }

        // Snaps to the ground when the next step would overshoot it.
        if (transform.position.y - v * Time.deltaTime < -2.5f)             //防止蛋继续穿地
        {
            transform.position = new Vector2(0,-2.5f);
        }

        if (transform.position.y<=-2.5f)            //接触地面后
        {
            cf.Reset();                             //相机归位
            gc.StopAudioSound(4);                    //停止蛋下落声音
            gc.CreatePlayer(transform.position);     //创建玩家物体
            gc.RemoveAllSky();                        //清除所有天空背景
            Destroy(gameObject);
        }
    }

    void LaterPlaySound()
    {
        gc.PlayAudioSound(4);
    }

    
}
