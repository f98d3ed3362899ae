/*
 * Setting backdrops; GameLogic activates the one whose type matches the conversation.
 */
using UnityEngine;

public enum EnvironmentType
{
    Office,
    Pool,
    Elevator,
    Bar,
    Construction
}

public class Environment : MonoBehaviour
{
    public EnvironmentType type;

    public Animator[] playerAnimators;
}
