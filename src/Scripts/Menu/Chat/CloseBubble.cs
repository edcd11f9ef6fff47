/*
 * Fades the chat bubble out TimeToShutDown seconds after Close is called, then clears opened so
 * ChatButton can show it again.
 */
using UnityEngine;
using System.Collections;

public class CloseBubble : MonoBehaviour
{
    public bool opened;
    public float TimeToShutDown = 3;

    public void Close()
    {
        StartCoroutine(BubbleShutDown());
    }

    IEnumerator BubbleShutDown()
    {
        yield return new WaitForSeconds(TimeToShutDown);

        GetComponent<TweenAlpha>().Toggle();
        opened = false;
    }
}
