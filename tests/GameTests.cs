/*
 * Drives the game frame by frame through Engine.Step with fixed 0.02-second frames, instead of the
 * real-time Run loop. Keys go in through Engine.Press, and state is read through The, the players
 * found in the scene, PlayerPrefs and the GameLogic statics. Statics and the PlayerPrefs file
 * outlive each test. So the constructor rebuilds scene 0 and calls ResetSave before every test.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// One class, so the tests run one at a time: the game keeps its state in statics.
public class GameTests
{
    /// <summary>
    /// At 0.02 s per frame, the 10000-frame cap in RunUntil allows 200 s of real time.
    /// </summary>
    const float Frame = 0.02f;

    public GameTests()
    {
        // The first zero-length Step ends by building scene 0 and calling Awake on every
        // component. The second runs each Start and Update, still with no time passing. Only then
        // is The.gameLogic used.
        Program.RegisterScenes();
        SceneManager.LoadScene(0);
        Engine.Step(0);
        Engine.Step(0);
        The.gameLogic.ResetSave();
        Engine.Step(0);
        Engine.Step(Frame);
    }

    static Player[] Players() => Object.FindObjectsOfType<Player>();

    /// <summary>
    /// The check after the loop turns a condition that never comes true into a failed assertion
    /// rather than an endless loop.
    /// </summary>
    static void RunUntil(System.Func<bool> done)
    {
        for (int frame = 0; frame < 10000 && !done(); frame++) Engine.Step(Frame);
        Assert.True(done());
    }

    /// <summary>
    /// A pressed key becomes visible to GetKeyDown only inside the following Step, which moves it
    /// from pressed to down. It stays visible for that single frame.
    /// </summary>
    static void PressAndStep(KeyCode key)
    {
        Engine.Press(key);
        Engine.Step(Frame);
    }

    /// <summary>
    /// A round counts as finished when no piece is current, or when the last round has shown the
    /// win screen.
    /// </summary>
    static void FinishRound() => RunUntil(() => The.gameLogic.currentConversationPiece == null || The.uiControler.winScreen.activeSelf);

    [Fact]
    public void ARoundTypesAnUnusedConversationInItsOwnEnvironment()
    {
        Conversation conversation = The.gameLogic.currentConversation;
        Assert.Equal(new[] { conversation }, GameLogic.prevConvos);
        Assert.Equal(conversation.environment, Assert.Single(Object.FindObjectsOfType<Environment>()).type);
        ConversationPiece first = conversation.conversationPieces[0];
        Speaker speaker = The.gameLogic.speakers[first.speakerID];
        // One frame after the constructor, only the first character of the opening line is in the
        // speaker's bubble. The rest is typed over later frames.
        Assert.Equal(first.text.Substring(0, 1), speaker.text.text);
        RunUntil(() => speaker.text.text == first.text);
    }

    [Fact]
    public void AClaimScoresOnAFittingLineLosesOnAnotherAndOnlyTheFirstKeyCounts()
    {
        Player ann = Players()[0], lou = Players()[1];
        // Claiming during a line that does not fit costs one point.
        RunUntil(() => !The.gameLogic.currentConversationPiece.isRelevantText);
        PressAndStep(lou.playerKey);
        Assert.Equal(-1, lou.score);
        Assert.Equal(lou.playerName + " is a dumdum!", The.uiControler.loseText.text);
        Assert.Equal(The.gameLogic.GetRatingText(-1), lou.playerScoreText.text);

        RunUntil(() => The.gameLogic.currentConversationPiece.isRelevantText);
        PressAndStep(ann.playerKey);
        float claimedAt = Time.timeSinceLevelLoad;
        Assert.Equal(1, ann.score);
        Assert.Equal("Big moves " + ann.playerName + "!", The.uiControler.winText.text);
        Assert.True(The.uiControler.winObject.activeSelf);
        Assert.Equal(The.gameLogic.GetRatingText(1), ann.playerScoreText.text);
        Animator[] characters = The.gameLogic.currentEnvironment.playerAnimators;
        Assert.All(characters, anim => Assert.Contains("boom", anim.triggers));

        // A second claim after Ann's already-scored one changes neither score.
        PressAndStep(lou.playerKey);
        Assert.Equal(-1, lou.score);
        Assert.Equal(1, ann.score);

        // The frame of the claim counts as the first frozen frame. Game time stands still while
        // timeScale is 0. The freeze lasts until the next whole second after claimedAt: for
        // claimedAt 3.30, 1 − 0.30 = 0.70, so 35 or 36 frames of 0.02 s pass the range check.
        int frozenFrames = 1;
        for (; Time.timeScale == 0; frozenFrames++) Engine.Step(Frame);
        Assert.Equal(claimedAt, Time.timeSinceLevelLoad);
        Assert.InRange(frozenFrames * Frame, 1 - (claimedAt % 1), 1 - (claimedAt % 1) + Frame);
        Assert.All(characters, anim => Assert.Contains("returnToIdle", anim.triggers));
    }

    [Fact]
    public void AScoreIsSavedAndComesBackAtTheNextLoad()
    {
        Player lou = Players()[1];
        PressAndStep(lou.playerKey);
        Assert.Equal(-1, PlayerPrefs.GetInt(lou.playerName));
        // The reload happens at the end of the next Step. The fresh Player objects there must take
        // their score from PlayerPrefs.
        SceneManager.LoadScene(0);
        Engine.Step(Frame);
        Player loaded = Players()[1];
        Assert.Equal(-1, loaded.score);
        Assert.Equal(The.gameLogic.GetRatingText(-1), loaded.playerScoreText.text);
    }

    [Fact]
    public void AKeyAfterTheLastLineStartsARoundInAnUnplayedConversation()
    {
        Conversation first = The.gameLogic.currentConversation;
        FinishRound();
        PressAndStep(Players()[0].playerKey);
        Engine.Step(Frame);
        Assert.Equal(1, GameLogic.roundsPlayed);
        Assert.NotSame(first, The.gameLogic.currentConversation);
        Assert.Equal(new[] { first, The.gameLogic.currentConversation }, GameLogic.prevConvos);
    }

    [Fact]
    public void AfterTheFourthConversationTheWinScreenNamesTheTopScore()
    {
        Player lou = Players()[1];
        RunUntil(() => The.gameLogic.currentConversationPiece.isRelevantText);
        PressAndStep(lou.playerKey);
        // Rounds one to three end without the win screen. After the fourth, Lou's single point is
        // the top score.
        for (int round = 1; round < 4; round++)
        {
            FinishRound();
            Assert.False(The.uiControler.winScreen.activeSelf);
            PressAndStep(lou.playerKey);
            Engine.Step(Frame);
        }
        FinishRound();
        Assert.True(The.uiControler.winScreen.activeSelf);
        Assert.Equal(lou.playerName + " has won the game!", The.uiControler.winGameText.text);
    }

    [Fact]
    public void OnATieTheEarlierPlayerWins()
    {
        // Setting three rounds played makes the current round the last one. Both scores stay 0, so
        // the tie goes to the first player found.
        GameLogic.roundsPlayed = 3;
        FinishRound();
        Assert.Equal(Players()[0].playerName + " has won the game!", The.uiControler.winGameText.text);
    }

    [Fact]
    public void RClearsRoundsConversationsScoresAndAFreezeAndEscapeQuits()
    {
        FinishRound();
        PressAndStep(Players()[0].playerKey);
        Engine.Step(Frame);
        RunUntil(() => The.gameLogic.currentConversationPiece.isRelevantText);
        PressAndStep(Players()[0].playerKey);
        Assert.Equal(0, Time.timeScale);

        // R is pressed after a claim, while timeScale is still 0. The checks below show that the
        // freeze is lifted along with the reset.
        PressAndStep(KeyCode.R);
        Engine.Step(Frame);
        Assert.Equal(0, GameLogic.roundsPlayed);
        Assert.Equal(new[] { The.gameLogic.currentConversation }, GameLogic.prevConvos);
        Assert.Equal(0, PlayerPrefs.GetInt(Players()[0].playerName));
        Assert.Equal(1, Time.timeScale);

        PressAndStep(KeyCode.Escape);
        Assert.True(Application.quitting);
    }

    [Fact]
    public void RatingTextsFollowTheSignAndStopAtTheLast()
    {
        GameLogic logic = The.gameLogic;
        // Zero counts with the negative texts. A magnitude picks the index, so 2 and −2 both take
        // entry 2 of their list. A score past the end, such as 100, stays on the last entry.
        Assert.Equal(logic.negativeRatingTexts[0], logic.GetRatingText(0));
        Assert.Equal(logic.positiveRatingTexts[2], logic.GetRatingText(2));
        Assert.Equal(logic.negativeRatingTexts[2], logic.GetRatingText(-2));
        Assert.Equal(logic.positiveRatingTexts.Last(), logic.GetRatingText(100));
    }
}
