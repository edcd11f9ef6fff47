/*
 * StartCounting disables the button and starts the cooldown. Each frame, Update lowers the
 * remaining time and shows it on the child label rounded up to whole seconds, so 2.3 shows "3". At
 * zero it restores the label text saved in Awake.
 */
using UnityEngine;

public class UI_InviteFriendButton : MonoBehaviour
{
    public float cooldown = 30f;

    private UIButton button;
    private UILabel label;
    private string labelText;
    private float remaining;

    private void Awake()
    {
        button = GetComponent<UIButton>();
        label = GetComponentInChildren<UILabel>();
        labelText = label.text;
    }

    private void Update()
    {
        if (remaining <= 0)
        {
            return;
        }

        remaining -= Time.deltaTime;
        label.text = remaining > 0 ? Mathf.CeilToInt(remaining).ToString() : labelText;
    }

    public void StartCounting()
    {
        remaining = cooldown;
        button.isEnabled = false;
    }

    private void EnableButton()
    {
        button.isEnabled = remaining <= 0;
    }

    private void DisableButton()
    {
        button.isEnabled = false;
    }
}
