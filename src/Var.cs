/*
 * Holds the seconds constant from which the length of the finger-guns freeze is derived.
 */
using UnityEngine;

public class Var : MonoBehaviour
{
    public const float WAIT_TIME = 1;
}
