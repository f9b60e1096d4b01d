/*
 * Runs a play session. It spawns rings with score pickups and occasional color pickups ahead of
 * the player, adds sky backgrounds as the player climbs, and keeps the score. Player color changes
 * come in through ChangeCircle, which recolors the ring prefab and every spawned ring. On game
 * over it stops spawning, saves the best score, shakes the camera and blocks sounds 0 to 2; after
 * 0.5 seconds it shows the over panel and clears rings, pickups and the count. RePlay re-enables
 * spawning and points the camera at a replay effect, and CreatePlayer, called when the Egg lands,
 * hands the new player to the camera and to every ring.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameController : MonoBehaviour
{
    [SerializeField]
    GameObject circlePrefab;
    [SerializeField]
    GameObject changePropPrefab;
    [SerializeField]
    GameObject rewardPropPrefab;
    [SerializeField]
    GameObject skyPrefab;
    [SerializeField]
    GameObject playerPrefab;

    [SerializeField]
    GameObject effPrefab;
    /// <summary>
    /// Holds rings in spawn order. Circle removes itself through RemoveCircle before being
    /// destroyed, and RemoveAllCircle empties the list at game over.
    /// </summary>
    [SerializeField]
    List<Circle> circleHasCreated;
    List<GameObject> skys;


    PlayerController pc;

    [SerializeField]
    Transform pos;
    [SerializeField]
    Transform bgStartTrans;
    [SerializeField]
    Transform propTrans;

    Vector3 circleJudgePos;                            //圈判定点
    Vector3 bgPos;
    /// <summary>
    /// Height of the next ring spawn; Update keeps spawning while it is less than 50 above the
    /// player's last known position.
    /// </summary>
    Vector3 circlePos;
    /// <summary>
    /// Fixed part of the gap between rings; each gap also adds a random 4 to 10 from
    /// changePropRandDis, so consecutive rings are 14 to 20 apart.
    /// </summary>
    float interval = 10;
    float createInterval;
    float changePropRandDis;

    [SerializeField]
    UiController uc;
    int rewardPropNum;
    int maxScore;

    CameraFlw cf;
    AudioController ac;

    bool canBgMove = true;
    bool canCreate = true;

    private void Start()
    {
        Ini();
    }

    private void Update()
    {
        createInterval += Time.deltaTime;
        // The 0.5 second spacing applies only once two rings exist, so the first two spawn on
        // consecutive frames.
        if (canCreate && circlePos.y - circleJudgePos.y < 50)
        {
            if (createInterval>0.5f||circleHasCreated.Count<2)
            {
                CreateCircle();
            }     
        }

        // After the player's object is destroyed, the judge point keeps its last value until
        // RePlay or a new player sets it.
        if (pc==null)
        {
            return;
        }
        circleJudgePos = pc.transform.position;              //动态圈判定
        // bgPos is the height of the last sky; crossing it adds another sky 64 above.
        if (pc.transform.position.y>bgPos.y)
        {
            CreateSky();
        }
    }

    //初始化
    void Ini()
    {
        bgPos = bgStartTrans.position;
        circlePos = pos.position;
        circleHasCreated = new List<Circle>();
        skys = new List<GameObject>();
        cf = GameObject.FindWithTag("MainCamera").GetComponent<CameraFlw>();

        ac = GameObject.Find("AudioController").GetComponent<AudioController>();

        // Needs an object tagged Player in the scene at start, because the ring prefab's color and
        // the judge point are read from it.
        pc= GameObject.FindWithTag("Player").GetComponent<PlayerController>();

        SetCirclePrefab();
        circleJudgePos = pc.transform.position;
    }

    void StartGame()
    {
        
    }

    //设置圈预制体，主要方便赋予颜色
    void SetCirclePrefab()
    {
        circlePrefab.GetComponent<Circle>().SetCollider2D(pc.M_Color);
    }

    void ResetCirclePrefab()
    {
        // Green is colors[0], the color a new PlayerController starts with.
        circlePrefab.GetComponent<Circle>().SetCollider2D("Green");
    }

    //改变生成过的圈预制体的颜色
    void SetCircleHasCreated()
    {
        foreach (Circle c in circleHasCreated)
        {
            c.SetCollider2D(pc.M_Color);
        }
    }

    //主要用于改变圈颜色
    public void ChangeCircle()
    {
        SetCirclePrefab();             //设置预制体             
        SetCircleHasCreated();         //预制体生成过之后设置颜色
    }


    //生成圈与道具
    void CreateCircle()
    {
        // After the first ring, each ring is placed from the last ring's actual position; the
        // field circlePos is used only when the list is empty.
        Vector3 circlePos = this.circlePos;
        if (circleHasCreated.Count>0)
        {
            circlePos = circleHasCreated[circleHasCreated.Count - 1].transform.position + new Vector3(0, changePropRandDis+interval, 0);
        }
        GameObject go = Instantiate(circlePrefab);
        go.transform.position = circlePos;
        Circle circle = go.GetComponent<Circle>();
        if (pc!=null)
        {
            circle.PlayerTrans = pc.transform;
        }

        circle.Gc = this;
        circleHasCreated.Add(circle);

        GameObject rewardProp=Instantiate(rewardPropPrefab);
        rewardProp.transform.position = circlePos;             //生成加分道具
        rewardProp.transform.parent = propTrans;

        // The gap is picked after placing this ring, so it sets the distance to the next one.
        changePropRandDis = Random.Range(4f, 10f);    //设置圈间距
        int randomNum = Random.Range(0, 10);
        // randomNum is 0 to 9, so values 7, 8 and 9 give a 30% chance of a color pickup.
        if (randomNum>=7)
        {
            GameObject changeProp = Instantiate(changePropPrefab);
            // Example: gap 6 puts the next ring 16 up and this pickup at 5 + 3 = 8, halfway
            // between them.
            changeProp.transform.position = new Vector3(0, circlePos.y + (interval/2f+changePropRandDis/2f), 0);
            changeProp.transform.parent = propTrans;
        }

        // Equality with the start point marks the first ring of a run, which gets a color pickup 8
        // below it.
        if (circlePos==pos.position)
        {
            GameObject changeProp = Instantiate(changePropPrefab);
            changeProp.transform.position = new Vector3(0, circlePos.y-8, 0);          //在开始生成的圈下方生成变色道具
            changeProp.transform.parent = propTrans;
        }
        // Keeps the field in step with the next spawn height for the check in Update.
        this.circlePos +=new Vector3(0,changePropRandDis + interval,0);
        createInterval = 0;
    }

    //移除列表
    public void RemoveCircle(Circle circle)
    {
        circleHasCreated.Remove(circle);                //移除列表
    }


    //清空所有circle
    void RemoveAllCircle()
    {
        int _count = circleHasCreated.Count;
        // Removes index 0 as many times as the count held at entry, destroying each ring's
        // GameObject.
        for (int i = 0; i < _count; i++)
        {
            GameObject go = circleHasCreated[0].gameObject;
            circleHasCreated.RemoveAt(0);
            Destroy(go);
        }
    }


    //生成背景
    void CreateSky()
    {
        bgPos += new Vector3(0, 64, 0);
        GameObject go = Instantiate(skyPrefab);
        go.transform.position = bgPos;
        skys.Add(go);
    }

    //清除所有天空图片
    public void RemoveAllSky()
    {
        int _count = skys.Count;
        for (int i = 0; i < _count; i++)
        {
            GameObject go = skys[0];
            skys.RemoveAt(0);
            Destroy(go);
        }
        bgPos = bgStartTrans.position;          //位置归位
    }

    //清除所有道具
    void RemoveAllProp()
    {
        for (int i = propTrans.childCount-1; i >= 0; i--)
        {
            Destroy(propTrans.GetChild(i).gameObject);
        }
    }

    private void DealScore()
    {
        // Example: a stored best of 7 with score 5 shows 5 and 7; score 9 shows 9 and 9 and saves
        // 9. With no stored key, the current score becomes the best.
        if (PlayerPrefs.HasKey("MaxScore"))
        {
            int changeScore = PlayerPrefs.GetInt("MaxScore");
            if (changeScore<rewardPropNum)
            {
                changeScore = rewardPropNum;
            }
            uc.ShowScore(rewardPropNum, changeScore);
            PlayerPrefs.SetInt("MaxScore", changeScore);
        }
        else
        {
            PlayerPrefs.SetInt("MaxScore", rewardPropNum);
            uc.ShowScore(rewardPropNum, rewardPropNum);
        }
    }


    //游戏结束
    public void GameOver()
    {
        // Stops Update from spawning rings until RePlay.
        canCreate = false;
        DealScore();                 //处理分数
        cf.Gameover();               //相机震动
        ac.GameOver();

        StartCoroutine(LaterShowOver());            //延时显示游戏结束界面
    }

    //再来一次传值以及出生地点
    public void RePlay(Vector3 pos)
    {
        canCreate = true;
        // The new player starts Green, so the prefab is set to match before rings spawn.
        ResetCirclePrefab();
        ac.PlaySound(3);
        GameObject go = Instantiate(effPrefab);
        // The effect sits at x 0 at the button's height, and the camera's non-player branch
        // follows it.
        go.transform.position = new Vector3(0, pos.y, 0);
        circlePos = this.pos.position;                  //重置圈生成位置
        circleJudgePos = go.transform.position;         //重置圈判定位置
        cf.SetTrans(go.transform);                      //相机追尾
        // Clears CameraFlw's game-over flag so LateUpdate resumes.
        cf.m_GameOver = false;                          //相机恢复跟随
    }

    public void CreatePlayer(Vector3 pos)
    {
        // Re-enables sounds 0 to 2, which have been blocked since GameOver.
        ac.GameContinue();
        GameObject go = Instantiate(playerPrefab);
        go.transform.position = pos;
        cf.SetTrans(go.transform);
        pc = go.GetComponent<PlayerController>();

        // Rings spawned while no player existed get the new player for their cleanup check.
        foreach (Circle circle in circleHasCreated)
        {
            circle.PlayerTrans = go.transform;
        }
    }


    //玩家获得道具
    public void GetRewrdProp()
    {
        PlayAudioSound(1);
        rewardPropNum++;
        uc.RewardPropNumRefresh(rewardPropNum);
    }

    public void PlayAudioSound(int num)
    {
        ac.PlaySound(num);
    }

    public void StopAudioSound(int num)
    {
        ac.StopAudioSound(num);
    }


    //延时显示游戏结束界面
    IEnumerator LaterShowOver()
    {
        yield return new WaitForSeconds(0.5f);
        uc.ShowGameOver();

        // Rings and pickups are removed only after the panel shows; skies stay until the Egg calls
        // RemoveAllSky.
        RemoveAllCircle();          //清除所有圈
        RemoveAllProp();            //清除所有道具

        rewardPropNum = 0;
        uc.RewardPropNumRefresh(rewardPropNum);
    }
    
}
