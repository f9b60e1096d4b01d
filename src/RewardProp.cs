/*
 * Score pickup placed at each ring's center. On player contact it triggers the child's Ding
 * animation, hides its sprite and removes its collider so it counts once. It then adds a point
 * through GameController and is destroyed 0.8 seconds later, leaving time for the animation.
 */
using UnityEngine;

public class RewardProp : MonoBehaviour
{
    GameController gc;
    Animator ani;

    void Start()
    {
        gc = GameObject.Find("GameController").GetComponent<GameController>();
        ani = transform.GetChild(0).GetComponent<Animator>();
    }

  
    void Update()
    {
        
    }

    //播放动画，销毁，加分
    private void OnTriggerEnter2D(Collider2D c)
    {
        if (c.tag=="Player")
        {
            ani.SetTrigger("Ding");
            GetComponent<SpriteRenderer>().enabled = false;
            Destroy(GetComponent<Collider2D>());
            gc.GetRewrdProp();
            Destroy(gameObject, 0.8f);
        }
    }
}
