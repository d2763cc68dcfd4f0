/*
 * Signs the local user in through Social and hands the result to the StartMenuGui on the same
 * object, or shows the leaderboard.
 */
using UnityEngine;

// Google Play Gamesへのサインインとリーダーボード。
[System.Serializable]
public class GPGScript : MonoBehaviour
{
    public virtual void OnSignIn()
    {
        Social.localUser.Authenticate((bool success) => {
            (GetComponent("StartMenuGui") as StartMenuGui).OnGPGAuthenticated(success);
        });
    }

    public virtual void OnShowLeaderBoard()
    {
        Social.ShowLeaderboardUI();
    }
}
