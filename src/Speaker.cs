/*
 * Shows a speech bubble and types a line into it one character at a time, and RunConversation
 * waits on this coroutine until the line is done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Speaker : MonoBehaviour
{
    public Text text;
    public GameObject speechBubble;

    void Start()
    {

    }
    public void DisableSpeechBubble()
    {
        speechBubble.SetActive(false);
    }
    public IEnumerator Speak(string thingToSay)
    {
        speechBubble.SetActive(true);

        string textString = "";
        foreach (char c in thingToSay)
        {
            textString += c;
            text.text = textString;
            // This is a scaled-time wait, so 40 characters take one second.
            yield return new WaitForSeconds(0.025f);
        }
        // Holds the finished line two seconds before the next piece starts.
        yield return new WaitForSeconds(2);
    }
}
