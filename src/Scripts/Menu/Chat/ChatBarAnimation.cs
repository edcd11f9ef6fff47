/*
 * Toggles the chat bar's slide tween when clicked, and ignores further clicks for half a second so
 * a click arriving mid-slide cannot reverse it.
 */
using UnityEngine;
using System.Collections;

public class ChatBarAnimation : MonoBehaviour
{
    public GameObject MainContainer;
    public GameObject Container;
    public bool Active;

    EventDelegate.Callback MyAction;

    [SerializeField]
    public bool Clicked = true;
        
    void Awake()
    {
      
    }
    public void Click()
    {
        // Clicked acts as a ready flag; ActivateMe sets it back to true after 0.5 s.
        if (Clicked)
        {
            Container.GetComponent<TweenPosition>().Toggle();
            Clicked = false;
            StartCoroutine(ActivateMe());
        }
    }

    IEnumerator ActivateMe()
    {
        yield return new WaitForSeconds(.5f);
        Clicked = true;
    }
}
