/*
 * Color-change pickup. It steps its color index through 0 to 3 in time with a ripple animation on
 * its first child, and the index drives ColorInt on its own Animator. When the player touches it,
 * it glides onto the player and after 0.4 seconds passes the current index to
 * PlayerController.ChangeMyColor.
 */
using UnityEngine;

public class ChangeProp : MonoBehaviour
{
    float moveSpeed=4;
    Animator ani;
    Animator m_Ani;

    [SerializeField]
    int arryNum;

    float absorbTime=0;
    float waitTime = 0;
    float colorTime = 0;
    bool inAbsorbing;
    bool inWaiting=true;
    Transform tar;

    GameController gc;

    void Start()
    {
        gc = GameObject.Find("GameController").GetComponent<GameController>();
        // Random.Range with ints excludes the upper bound, so the start color is 0 to 3, matching
        // PlayerController's four colors.
        arryNum = Random.Range(0, 4);
        m_Ani = GetComponent<Animator>();
        ani = transform.GetChild(0).GetComponent<Animator>();
        m_Ani.SetInteger("ColorInt", arryNum);
    }

   
    void Update()
    {
        if (!inAbsorbing)
        {
            ChangeType();
        }
        else
        {
            // If the player was destroyed during the approach, the pickup removes itself without
            // changing any color.
            if (tar==null)
            {
                Destroy(gameObject);
                return;
            }
            absorbTime += Time.deltaTime;
            // Lerps toward a point 0.7 above the player's pivot.
            transform.position = Vector2.Lerp(transform.position, (Vector2)tar.position+new Vector2(0,0.7f), Time.deltaTime * moveSpeed);
            if (absorbTime>0.4f)
            {
                tar.GetComponent<PlayerController>().ChangeMyColor(arryNum);
                Destroy(gameObject);
            }
        }
    }

    void ChangeType()
    {
        // Each time the child animation finishes, the child alternates between its ripple and wait
        // states through the Wait bool.
        if (ani.GetCurrentAnimatorStateInfo(0).normalizedTime >=1f)
        {
            if (inWaiting)
            {
                ChangeRipple();
            }
            else
            {
                ChangeWait();
            }
        }

        // colorTime climbs from 0 and then parks at 1. ChangeRipple sets it to 0 and ChangeColor
        // sets it to 1, so each ripple gives a single color step about 0.25 seconds in. Because it
        // also starts at 0, one step happens shortly after spawning.
        if (colorTime>=0f&&colorTime<1f)      //下次改颜色判定正常
        {
            colorTime += Time.deltaTime;
        }

        if (colorTime>=0.25f&&colorTime<=0.50f)     //涟漪改颜色
        {
            ChangeColor();
        }
    }

    void ChangeRipple()
    {
        colorTime = 0f;               //下次改颜色判定修改
        ani.SetBool("Wait", false);
        inWaiting = false;
    }

    void ChangeWait()
    {
        ani.SetBool("Wait", true);
        inWaiting = true;
    }

    void ChangeColor()
    {
        arryNum++;
        if (arryNum > 3)
        {
            arryNum = 0;
        }
        colorTime = 1f;                    //不会进入下次改颜色
        m_Ani.SetInteger("ColorInt", arryNum);
    }

    private void OnTriggerEnter2D(Collider2D c)
    {
        // The inAbsorbing check keeps later player contacts from restarting the absorb or
        // replaying the sound.
        if (c.tag=="Player"&&!inAbsorbing)
        {
            gc.PlayAudioSound(1);
            inAbsorbing = true;
            tar = c.transform;
            m_Ani.SetBool("InAbsorbing", true);
        }
    }
}
