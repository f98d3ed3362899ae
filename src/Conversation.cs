/*
 * Asset describing one round: its ordered lines, each naming its speaker by index into
 * GameLogic.speakers and marking whether claiming it scores, plus its setting.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Conversation 1", menuName = "Conversation")]
public class Conversation : ScriptableObject
{
    [SerializeField]
    public List<ConversationPiece> conversationPieces;

    public EnvironmentType environment;
}
[System.Serializable]
public class ConversationPiece
{
    public string text;
    public bool isRelevantText;
    public int speakerID;
}
