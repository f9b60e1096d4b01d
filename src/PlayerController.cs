/*
 * Player ball. Each left click or tap that is not over UI plays the jump sound and pushes the ball
 * up, its color name tells rings which segments to let through, and touching an obstacle on layer
 * 8 ends the run. A color pickup calls ChangeMyColor, which updates the name and the Animator, and
 * through GameController.ChangeCircle every ring.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerController : MonoBehaviour
{
    float vSpeed;

    /// <summary>
    /// The order matters: ChangeProp's index 0 to 3 and the ring collider tags map onto these
    /// names.
    /// </summary>
    string[] colors = { "Green", "Red", "Yellow", "Blue" };

    [SerializeField]
    string m_Color;
    int colorInt;

    Rigidbody2D rbody2d;
    Animator ani;

    GameController gc;

    bool canControl = true;

    public string M_Color
    {
        get { return m_Color;}
    }

    void Start()
    {
        Initialize();
    }

    void Update()
    {
        Control();
        AniControl();
    }


    //初始化
    void Initialize()
    {
        colorInt = 0;
        m_Color = colors[colorInt];

        gc = GameObject.Find("GameController").GetComponent<GameController>();
        vSpeed = 9f;
        rbody2d = GetComponent<Rigidbody2D>();
        ani = GetComponent<Animator>();
    }

    void Control()
    {
        if (Input.GetMouseButtonDown(0)&&canControl)
        {
            // Clicks on UI elements don't count as jumps.
            if (EventSystem.current.IsPointerOverGameObject())
            {                
                return;
            }

            gc.PlayAudioSound(0);          //播放点击跳跃的声音
            // Mathf.Clamp(y, 0, y) gives 0 for a falling body, so only upward speed carries over.
            // Example: falling at -4 gives 9; rising at 5 gives 14, which the next line caps at
            // 12.
            float speed = Mathf.Clamp(rbody2d.velocity.y,0,rbody2d.velocity.y)+vSpeed;           //使速度叠加
            speed = Mathf.Clamp(speed, speed, 12f);           //速度最大值限制
            rbody2d.velocity = new Vector2(0, speed);         //赋予速度
        }
    }

    void AniControl()              //传入速度数值给动画组件
    {
        ani.SetFloat("vSpeed",rbody2d.velocity.y);
    }

    //改颜色，传颜色给动画组件
    void SetColor()
    {
        ani.SetInteger("colorInt", colorInt);
    }

    //变色道具改变颜色
    public void ChangeMyColor(int colorNum)
    {
        colorInt = colorNum;
        m_Color = colors[colorInt];
        SetColor();
        gc.ChangeCircle();
    }

    //碰撞到物体游戏结束
    private void OnCollisionEnter2D(Collision2D c)
    {
        if (c.collider.gameObject.layer==8)
        {
            // A Border hit bounces the body up at 3, and any other obstacle knocks it down at 3.
            if (c.collider.tag=="Border")
            {
                rbody2d.velocity = new Vector2(0, 3f);
            }
            else
            {
                rbody2d.velocity = new Vector2(0, -3f);
            }
            canControl = false;                          //无法操控
            // Removing the collider stops repeat hits, so GameOver runs once; the object is
            // destroyed 0.5 seconds later.
            Destroy(GetComponent<Collider2D>());            
            Destroy(gameObject, 0.5f);
            // The crash sound is requested before GameOver, while AudioController still allows
            // index 2.
            gc.PlayAudioSound(2);                        //播放玩家撞击声音
            gc.GameOver();                               //游戏结束

        }
    }
}
