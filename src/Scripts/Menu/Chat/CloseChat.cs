/*
 * Reads the Active flag of the ChatBarAnimation on ChatButton when pressed, and takes no action on
 * either result.
 */
using UnityEngine;

public class CloseChat : MonoBehaviour
{
    public GameObject MainContainer;
    public GameObject ChatButton;

    void OnPress()
    {
        if (!ChatButton.GetComponent<ChatBarAnimation>().Active)
        {
        }
    }
}
