using UnityEngine;

/// <summary>
/// Challenge result panel: the rival's recorded score against the player's, and who won.
/// </summary>
public class challengeResult : MonoBehaviour
{
    public UILabel RivalScore;
    public UILabel PlayerScore;
    public UILabel ResultLabel;

    public void showResult(int iRivalScore, int iPlayerScore)
    {
        RivalScore.text = iRivalScore.ToString();
        PlayerScore.text = iPlayerScore.ToString();

        // Equal scores are a draw.
        string szResult = (iPlayerScore > iRivalScore) ? "Win" : ((iPlayerScore < iRivalScore) ? "Lose" : "Draw");
        ResultLabel.text = Localization.Get(szResult);
    }
}
