/*
 * Drives the per-claim banners and the end-of-game screen. TriggerWin and TriggerLose each show
 * one banner, hide the other, restart its animation and put the player's name into its text.
 * ShowWinScreen names the overall winner.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiControler : MonoBehaviour
{
    public GameObject winObject;
    public Animator winAnimator;
    public Text winText;

    public GameObject loseObject;
    public Animator loseAnimator;
    public Text loseText;

    public GameObject winScreen;
    public Text winGameText;

    public GameObject[] androidComponents;

    [HideInInspector]
    public bool waiting;

    void Awake()
    {
        The.uiControler = this;

        // Hidden at start so nothing shows until the first claim or the end of the game.
        winObject.SetActive(false);
        loseObject.SetActive(false);
        winScreen.SetActive(false);
    }
    public void TriggerWin(string playerName)
    {
        winObject.gameObject.SetActive(true);
        loseObject.gameObject.SetActive(false);
        winAnimator.SetTrigger("start");
        winText.text = "Big moves " + playerName + "!";
        waiting = true;
    }
    public void TriggerLose(string playerName)
    {
        winObject.gameObject.SetActive(false);
        loseObject.gameObject.SetActive(true);
        loseAnimator.SetTrigger("start");
        waiting = true;
        loseText.text = playerName + " is a dumdum!";
    }
    public void ShowWinScreen(string winnerName)
    {
        winScreen.SetActive(true);
        winGameText.text = winnerName + " has won the game!";
    }
}
