/*
 * Handles one contestant: a press of its key claims the current line, scoring +1 for a relevant
 * line and -1 otherwise. Each score change is shown as rating text and saved to PlayerPrefs under
 * the player's name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    public KeyCode playerKey;
    public string playerName;
    [HideInInspector]
    public int score;

    public Text playerNameText;
    public Text playerScoreText;

    public Animator anim;

    void Awake()
    {
        // A missing key reads as 0; players need distinct names or they share a saved score.
        score = PlayerPrefs.GetInt(playerName);
        playerNameText.text = playerName;
        UpdateScore();
    }

    public void SetCrown()
    {
    }
    void Update()
    {
        if (Input.GetKeyDown(playerKey))
        {
            PlayerClick();
        }
    }

    public void PlayerClick()
    {
        if (The.gameLogic.currentConversationPiece != null)
        {
            // Only the first press after a line starts counts, and RunConversation clears the flag
            // for each line.
            if (!The.gameLogic.pieceClaimed)
            {
                The.gameLogic.pieceClaimed = true;
                if (The.gameLogic.currentConversationPiece.isRelevantText)
                {
                    The.uiControler.TriggerWin(playerName);
                    UpdateScore(1);
                    The.audioControl.PlayWin();
                    The.gameLogic.SetFingerGuns();
                }
                else
                {
                    The.uiControler.TriggerLose(playerName);
                    UpdateScore(-1);
                    The.audioControl.PlayBoo();
                }
            }
        }
        else
        {
            // A null piece means the round has ended, so a key press reloads the scene to start
            // the next one.
            SceneManager.LoadScene(0);
        }
    }

    void UpdateScore(int updateBy = 0)
    {
        score += updateBy;
        playerScoreText.text = The.gameLogic.GetRatingText(score);
        Save();
    }

    void Save()
    {
        PlayerPrefs.SetInt(playerName, score);
        PlayerPrefs.Save();
    }
}
