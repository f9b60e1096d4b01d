using UnityEngine;

/// <summary>
/// Rotating ring obstacle spawned and tracked by GameController. It disables the colliders whose
/// tag equals the player's color name, so only same-colored segments can be passed, and it deletes
/// itself once it is well below the player.
/// </summary>
public class Circle : MonoBehaviour
{
    float rotSpeed = 115;


    float clearCheckTime;

    [SerializeField]
    Collider2D[] colliders;
    Transform playerTrans;
    GameController gc;

    //**********属性*************
    public Collider2D[] Colliders
    {
        get { return colliders; }
    }

    public Transform PlayerTrans
    {
        set { playerTrans = value; }
    }

    public GameController Gc
    {
        set { gc = value; }
    }


    private void Update()
    {
        // Turns 115 degrees per second about the z axis.
        transform.Rotate(Vector3.forward * Time.deltaTime * rotSpeed);
        Clear();
    }

    //设置本体碰撞体
    public void SetCollider2D(string color)
    {
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].tag==color)
            {
                colliders[i].enabled = false;
            }
            else
            {
                colliders[i].enabled = true;
            }
        }
    }

    //清除在玩家下方的障碍物
    void Clear()
    {
        if (playerTrans==null)
        {
            return;
        }
        clearCheckTime+=Time.deltaTime;
        // The 5 second timer counts only while a player is assigned. After that, the ring leaves
        // GameController's list and is destroyed once it sits more than 20 units below the player,
        // e.g. a ring at y 10 with the player above y 30.
        if (clearCheckTime>5)
        {
            if (transform.position.y+20<playerTrans.position.y)
            {
                gc.RemoveCircle(this);
                Destroy(gameObject);   
            }
        }
    }
}
