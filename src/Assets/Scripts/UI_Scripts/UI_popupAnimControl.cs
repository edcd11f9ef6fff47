/*
 * Scales a popup from zero to full size on open and back to zero on close, over duration seconds
 * in a coroutine. An inactive object can't run coroutines, so it gets the end state at once. A
 * close ends with panel alpha 0 and scale 1, leaving the popup hidden but at normal size for the
 * next open.
 */
using UnityEngine;
using System;
using System.Collections;

public class UI_popupAnimControl : MonoBehaviour
{
    public float duration = 0.2f;

    public void AnimateOpen()
    {
        // Stops any running open or close first so two scale coroutines never run together.
        StopAllCoroutines();
        if (gameObject.activeInHierarchy)
            StartCoroutine(ScaleTo(Vector3.zero, Vector3.one, null));
        else
            transform.localScale = Vector3.one;
    }

    public void AnimateOpenEnableAlpha(UIPanel panel)
    {
        panel.alpha = 1f;
        AnimateOpen();
    }

    // immediate: the popup's parent is about to be hidden, so there is no time to animate
    public void AnimateClose(Action onClosed, UIPanel panel, bool immediate)
    {
        StopAllCoroutines();
        if (immediate || !gameObject.activeInHierarchy)
            Closed(onClosed, panel);
        else
            StartCoroutine(ScaleTo(Vector3.one, Vector3.zero, () => Closed(onClosed, panel)));
    }

    void Closed(Action onClosed, UIPanel panel)
    {
        panel.alpha = 0f;
        transform.localScale = Vector3.one;
        if (onClosed != null)
            onClosed();
    }

    IEnumerator ScaleTo(Vector3 from, Vector3 to, Action done)
    {
        // With a duration of zero or less the loop is skipped and the scale jumps to the target.
        for (float t = 0f; t < duration; t += Time.deltaTime)
        {
            transform.localScale = Vector3.Lerp(from, to, t / duration);
            yield return null;
        }
        transform.localScale = to;
        if (done != null)
            done();
    }
}
