/*
 * Static registry that GameLogic, UiControler and AudioControl fill in their Awake methods.
 */
using UnityEngine;

public class The : MonoBehaviour
{
    public static GameLogic gameLogic;
    public static UiControler uiControler;
    public static AudioControl audioControl;
}
