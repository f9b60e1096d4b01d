/*
 * Shows the game-over panel, the live pickup count, and the final current and best scores.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiController : MonoBehaviour
{
    [SerializeField]
    GameObject overPnl;
    [SerializeField]
    Text rewardPropTxt;
    [SerializeField]
    Text nowTxt;
    [SerializeField]
    Text maxTxt;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void ShowGameOver()
    {
        overPnl.SetActive(true);
    }

    public void RewardPropNumRefresh(int num)
    {
        rewardPropTxt.text = num.ToString();
    }

    public void ShowScore(int nowScore, int maxScore)
    {
        // GameController passes a best that is at least the current score, so equality means this
        // run set or matched the best, which shows in red.
        if (nowScore>=maxScore)
        {
            nowTxt.color = Color.red;
        }
        else
        {
            nowTxt.color = Color.gray;
        }


        nowTxt.text = nowScore.ToString();
        maxTxt.text = maxScore.ToString();
    }
}
