// The start: the host's part that Unity would do from scene 0 and the Conversation assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Read once by RegisterScenes and handed to each new GameLogic. Every reload of scene 0 reuses
    /// the same Conversation objects instead of reading the file again.
    /// </summary>
    static List<Conversation> conversations;

    public static void Main()
    {
        // Scenes must be registered first. LoadScene only records index 0, and the scene is built
        // at the end of the first frame that Engine.Run steps.
        RegisterScenes();
        SceneManager.LoadScene(0);
        Engine.Run();
    }

    /// <summary>Reads the conversations once, as assets are, and registers scene 0.</summary>
    public static void RegisterScenes()
    {
        // IncludeFields lets the serializer fill public fields as well as properties. The enum
        // converter lets enum values be written as their names in the JSON.
        JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };
        // The file is looked for beside the built program. If it is missing, File.ReadAllText
        // throws before any scene exists.
        conversations = JsonSerializer.Deserialize<List<Conversation>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Conversations.json")), options);
        Engine.scenes = new List<Action> { BuildScene0 };
    }

    /// <summary>
    /// Runs on every load of scene 0 and builds fresh objects. Creation order sets the order of
    /// Start, Update and FindObjectsOfType, so Ann comes before Lou.
    /// </summary>
    static void BuildScene0()
    {
        GameLogic gameLogic = new GameObject("Game").AddComponent<GameLogic>();
        gameLogic.conversations = conversations;
        gameLogic.currentConversationPiece = new ConversationPiece();
        gameLogic.positiveRatingTexts = new List<string> { "Okay", "Smooth", "Sharp", "Savage", "Legend" };
        gameLogic.negativeRatingTexts = new List<string> { "Newbie", "Awkward", "Cringe", "Hopeless" };

        UiControler ui = new GameObject("UI").AddComponent<UiControler>();
        ui.winObject = new GameObject("Win panel");
        ui.winAnimator = ui.winObject.AddComponent<Animator>();
        ui.winText = ui.winObject.AddComponent<Text>();
        ui.loseObject = new GameObject("Lose panel");
        ui.loseAnimator = ui.loseObject.AddComponent<Animator>();
        ui.loseText = ui.loseObject.AddComponent<Text>();
        ui.winScreen = new GameObject("Win screen");
        ui.winGameText = ui.winScreen.AddComponent<Text>();

        AudioControl audio = new GameObject("Audio").AddComponent<AudioControl>();
        audio.booClip = new AudioClip { name = "boo" };
        audio.thatsWhatSheSaidClip = new AudioClip { name = "that's what she said" };
        audio.effectSource = audio.gameObject.AddComponent<AudioSource>();

        gameLogic.speakers = new List<Speaker>();
        foreach (string name in new[] { "Sam", "Kim" })
        {
            Speaker speaker = new GameObject(name).AddComponent<Speaker>();
            speaker.speechBubble = new GameObject(name + "'s speech bubble");
            speaker.text = speaker.speechBubble.AddComponent<Text>();
            // AddComponent names the Text after its object, "Sam's speech bubble". Renaming it
            // makes the console print lines as "Sam: …".
            speaker.text.name = name;
            gameLogic.speakers.Add(speaker);
        }

        List<Animator> characters = new List<Animator>();
        foreach ((KeyCode key, string name) in new[] { (KeyCode.A, "Ann"), (KeyCode.L, "Lou") })
        {
            Player player = new GameObject(name).AddComponent<Player>();
            player.playerKey = key;
            player.playerName = name;
            player.playerNameText = new GameObject("Key " + key).AddComponent<Text>();
            player.playerScoreText = new GameObject(name + "'s rating").AddComponent<Text>();
            player.anim = player.gameObject.AddComponent<Animator>();
            characters.Add(player.anim);
        }

        gameLogic.environments = new List<Environment>();
        // One Environment is made per EnvironmentType value, all inactive, so FindObjectsOfType
        // sees none until one is shown. Every environment shares the same two player animators.
        foreach (EnvironmentType type in Enum.GetValues<EnvironmentType>())
        {
            Environment environment = new GameObject(type.ToString()).AddComponent<Environment>();
            environment.type = type;
            environment.playerAnimators = characters.ToArray();
            environment.gameObject.SetActive(false);
            gameLogic.environments.Add(environment);
        }
    }
}
