/*
 * Runs a round: Start picks a conversation, activates the matching environment and starts
 * RunConversation, which plays each line through its speaker in turn. Player presses read the
 * shared piece and the pieceClaimed flag, which RunConversation resets for every line. The static
 * roundsPlayed and prevConvos survive the scene reloads between rounds, and after the fourth
 * finished round the highest scorer is shown as winner. A correct claim triggers finger guns,
 * which freeze scaled time for WAIT_TIME minus the fractional part of the level time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLogic : MonoBehaviour
{
    public List<Conversation> conversations;
    [HideInInspector]
    public ConversationPiece currentConversationPiece;

    public List<Speaker> speakers;

    public bool pieceClaimed;

    public List<Environment> environments;

    public List<string> positiveRatingTexts = new List<string>();
    public List<string> negativeRatingTexts = new List<string>();

    [HideInInspector]
    public Conversation currentConversation;
    [HideInInspector]
    public Environment currentEnvironment;

    public static int roundsPlayed = 0;
    public static List<Conversation> prevConvos = new List<Conversation>();

    void Awake()
    {
        The.gameLogic = this;
    }
    void Start()
    {
        // Up to 100 random picks look for an unplayed conversation; if every pick was already
        // played, the last pick is used anyway.
        for (int i = 0; i < 100; i++)
        {
            currentConversation = conversations[Random.Range(0, conversations.Count)];
            if (!prevConvos.Contains(currentConversation))
            {
                prevConvos.Add(currentConversation);
                break;
            }
        }

        StartConversation(currentConversation);
        foreach (Environment env in environments)
        {
            if (env.type == currentConversation.environment)
            {
                env.gameObject.SetActive(true);
                currentEnvironment = env;
            }
            else
            {
                env.gameObject.SetActive(false);
            }

        }
    }
    public string GetRatingText(int score)
    {
        // Zero counts as negative. The index is the absolute score clamped to the last entry, so a
        // score of 3 with two positive texts gives index 1.
        List<string> theList = (score > 0) ? positiveRatingTexts : negativeRatingTexts;
        return theList[Mathf.Clamp(Mathf.Abs(score), 0, theList.Count - 1)];
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.R))
        {
            ResetSave();
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
    public void SetFingerGuns()
    {
        foreach (Animator anim in currentEnvironment.playerAnimators)
        {
            anim.ResetTrigger("return");
            anim.SetTrigger("boom");
            StartCoroutine(ReturnToIdle(CalculateWaitTime()));
        }
    }
    IEnumerator ReturnToIdle(float waitTime)
    {
        // Zero timeScale pauses scaled waits, so Speaker typing halts, while the realtime wait
        // below still elapses.
        Time.timeScale = 0f;
        yield return new WaitForSecondsRealtime(waitTime);

        foreach (Animator anim in currentEnvironment.playerAnimators)
        {
            anim.SetTrigger("returnToIdle");
        }
        Time.timeScale = 1;
    }
    float CalculateWaitTime()
    {
        // Example: at 5.3 seconds since load, 1 - 0.3 gives a wait of 0.7 seconds.
        return Var.WAIT_TIME - (Time.timeSinceLevelLoad - (int)Time.timeSinceLevelLoad);
    }
    public void ResetSave()
    {
        GameLogic.roundsPlayed = 0;
        GameLogic.prevConvos = new List<Conversation>();
        // A reset during the finger-guns freeze ends its coroutine, so the freeze is lifted here.
        Time.timeScale = 1;
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene(0);
    }
    void StartConversation(Conversation conversation)
    {
        StartCoroutine(RunConversation(conversation));
    }
    IEnumerator RunConversation(Conversation conversation)
    {
        foreach (ConversationPiece cp in conversation.conversationPieces)
        {
            foreach (Speaker speaker in speakers)
            {
                speaker.DisableSpeechBubble();
            }
            // Only the flag is copied into the shared piece object that Player reads.
            currentConversationPiece.isRelevantText = cp.isRelevantText;
            pieceClaimed = false;
            // Waits for the whole line, including its two-second hold, before moving to the next
            // piece.
            yield return StartCoroutine(speakers[cp.speakerID].Speak(cp.text));
        }
        roundsPlayed++;
        // roundsPlayed counts finished rounds across reloads, so the fourth one ends the game.
        if (roundsPlayed > 3)
        {
            The.uiControler.ShowWinScreen(GetWinner().playerName);
        }
        else
        {
            currentConversationPiece = null;
        }
    }
    Player GetWinner()
    {
        Player winner = null;
        foreach (Player player in FindObjectsOfType<Player>())
        {
            if (winner == null)
            {
                winner = player;
            }
            // Strictly greater, so ties keep the earlier player found; with no players the result
            // is null.
            if (winner.score < player.score)
            {
                winner = player;
            }
        }
        return winner;
    }
}
