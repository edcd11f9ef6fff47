/*
 * Toggles the icon's TweenScale every 15 seconds for as long as Active stays true, starting anew
 * each time the object is enabled.
 */
using UnityEngine;
using System.Collections;

public class ChatIconAnimation : MonoBehaviour
{
    public bool Active;

    void OnEnable()
    {
        Active = true;
        StartCoroutine(ScaleMe());
    }

    IEnumerator ScaleMe()
    {
        while (Active)
        {
            yield return new WaitForSeconds(15);
            GetComponent<TweenScale>().Toggle();
        }
    }


}
