/*
 * Fades a CanvasGroup's alpha between 0 (hidden) and 1 (shown) by passing iTween a value tween.
 * iTween calls TweenAlpha on each update and OnComplete at the end, both looked up by name on this
 * GameObject. The CanvasGroup is found lazily and reset to opaque before it is used.
 */
using UnityEngine;
using System.Collections;

public class PanelFader_uGUI : MonoBehaviour
{
    CanvasGroup uiCanvasGroup;
    const float FADE_OUT_AMOUNT = 0f;
    const float FADE_IN_AMOUNT = 1f;
    const float FADE_IN_TIME = 0.25f; 
    const float FADE_OUT_TIME = 0.25f; 

    public bool StartFadedOut = true;

    /// <summary>
    /// Resolves the group and forces alpha to 1, then drops it to 0 when StartFadedOut is set.
    /// </summary>
    void Awake ()
    {
        EnsureFreshUIPanelAlpha();
        if (StartFadedOut)
        {
            uiCanvasGroup.alpha = FADE_OUT_AMOUNT;
        }
    }

    public void FadeInInstantly()
    {
        TweenAlpha(FADE_IN_AMOUNT);
    }


    public void FadeIn() { FadeIn(() => {});}
    public void FadeIn (System.Action onComplete)
    {
        Fade(FADE_OUT_AMOUNT, FADE_IN_AMOUNT, onComplete);
    }

    public void FadeOut () { FadeOut(() => {}); } 
    public void Toggle() { if (IsShowing()) FadeOut(); else FadeIn(); }
    /// <summary>
    /// Any alpha above zero counts as showing, so calling Toggle during a fade-in starts a
    /// fade-out.
    /// </summary>
    public bool IsShowing() { return uiCanvasGroup.alpha > 0f; }
    public void FadeOut (System.Action onComplete)
    {
        // Resetting alpha to 1 first means a fade-out always starts from fully opaque.
        EnsureFreshUIPanelAlpha();
        Fade(FADE_IN_AMOUNT, FADE_OUT_AMOUNT, onComplete);
    }

    void Fade (float from, float to, System.Action onComplete)
    {
        var args = new Hashtable();
        args.Add("from", from);
        args.Add("to", to);
        args.Add("time", FADE_IN_TIME);

        args.Add("onupdate", "TweenAlpha");
        args.Add("onupdatetarget", gameObject);

        args.Add("oncomplete", "OnComplete");
        args.Add("oncompletetarget", gameObject);
        // The caller's callback is passed through iTween as the argument to OnComplete.
        args.Add("oncompleteparams", onComplete);

        iTween.ValueTo(gameObject, args);
    }

    public void EnsureFreshUIPanelAlpha()
    {
        // Searches the whole scene, so the group found need not be on this GameObject.
        if (uiCanvasGroup == null) uiCanvasGroup = FindObjectOfType<CanvasGroup>();

        if (uiCanvasGroup != null)
            uiCanvasGroup.alpha = 1f;
        else
            Debug.LogError("CanvasGroup not found!");
    }

    void TweenAlpha (float alpha)
    {
        uiCanvasGroup.alpha = alpha;
    }

    void OnComplete (System.Action callback)
    {
        callback();
    }

}
