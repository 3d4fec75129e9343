/*
 * Builds a full-screen black overlay and animates its opacity over real time to fade the screen.
 * CreateFadePanel returns the overlay's CanvasGroup, starting transparent, and FadeTo (to opaque)
 * or FadeFrom (to transparent) run the shared fade coroutine on it, which the caller must drive as
 * a coroutine.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace bellebex.unity {
    /// <summary>
    /// Various utility methods for overlay transitions.
    /// </summary>
    public static class TransitionsUtil {
        public static CanvasGroup CreateFadePanel() {
            var go = new GameObject("__fader");
            var canvas = go.AddComponent<Canvas>();
            var group  = go.AddComponent<CanvasGroup>();

            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            canvas.sortingOrder = 10000; // draw in front of everything else.
            var rw = new GameObject("overlay");
            rw.transform.SetParent(go.transform);
            var rawImage = rw.AddComponent<RawImage>();
            rawImage.color = Color.black;

            // Corner anchors with zero offsets stretch the image over the whole canvas at any
            // resolution.
            var rt = rw.GetComponent<RectTransform>();
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.offsetMin = Vector2.zero;
            rt.offsetMax = Vector2.zero;

            group.alpha = 0.0f;
            return group;
        }

        public static IEnumerator FadeTo(float transitionTime, CanvasGroup fadePanel, Func<float, float> curve = null) {
            return FadeMasterFiveThousand(0, 1, transitionTime, fadePanel, curve);
        }

        public static IEnumerator FadeFrom(float transitionTime, CanvasGroup fadePanel, Func<float, float> curve = null) {
            return FadeMasterFiveThousand(1, 0, transitionTime, fadePanel, curve);
        }

        public static IEnumerator FadeMasterFiveThousand(float startAlpha, float endAlpha, float transitionTime, CanvasGroup fadePanel, Func<float,float> curve = null) {
            fadePanel.gameObject.SetActive(true);
            fadePanel.alpha = startAlpha;

            // Unscaled time keeps fading even while Time.timeScale is zero.
            float startTime = Time.unscaledTime;
            float endTime   = startTime + transitionTime;
            float alphaDelta = endAlpha - startAlpha;
            while (Time.unscaledTime < endTime) {
                // For example, one second into a two-second fade from 0 to 1, t is 0.5 and alpha
                // becomes 0.5; curve can reshape t for easing.
                float t = (Time.unscaledTime - startTime) / transitionTime;
                if (null != curve) {
                    t = curve(t);
                }
                fadePanel.alpha = startAlpha + (alphaDelta * t);
                yield return null;
            }
            // The loop stops before t reaches 1, so the exact end value is set here; a zero
            // transitionTime skips the loop entirely.
            fadePanel.alpha = endAlpha;
            yield return null;
        }
    }
}
