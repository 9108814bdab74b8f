/*
 * Coroutines that move a CanvasGroup's alpha linearly from its current value to a target over a
 * duration, one step per frame; FadeIn and FadeOut run the same steps.
 */
using UnityEngine;
using System.Collections;

namespace Ricimi
{
    public static class Utils
    {
        public static IEnumerator FadeIn(CanvasGroup group, float alpha, float duration)
        {
            var time = 0.0f;
            var originalAlpha = group.alpha;
            while (time < duration)
            {
                time += Time.deltaTime;
                // Lerp clamps the ratio at 1, and with duration 0 the loop is skipped and the
                // target is set at once.
                group.alpha = Mathf.Lerp(originalAlpha, alpha, time / duration);
                yield return new WaitForEndOfFrame();
            }
            group.alpha = alpha;
        }
    
        public static IEnumerator FadeOut(CanvasGroup group, float alpha, float duration)
        {
            var time = 0.0f;
            var originalAlpha = group.alpha;
            while (time < duration)
            {
                time += Time.deltaTime;
                group.alpha = Mathf.Lerp(originalAlpha, alpha, time / duration);
                yield return new WaitForEndOfFrame();
            }
            group.alpha = alpha;
        }
    }
}
