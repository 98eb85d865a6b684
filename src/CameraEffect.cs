/*
 * Fades a grayscale image effect in and out with a LeanTween value tween on this object, which
 * feeds effector.alpha through OnUpdateAlpha. Both methods cancel any running tween first so two
 * fades never run together. The tweens ignore time scale so they still run when the game is slowed
 * or stopped.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using PathologicalGames;

public class CameraEffect : MonoBehaviour
{
    public GrayscaleAlpha effector;

    public void SetDefault(float duration)
    {
        LeanTween.cancel(gameObject);
        if (duration > 0)
        {
            // Always starts from 1, whatever the current alpha is.
            LTDescr ltd = LeanTween.value(gameObject, 1.0f, 0.0f, duration);
            ltd.setEase(LeanTweenType.easeOutQuad);
            ltd.setIgnoreTimeScale(true);
            ltd.setOnUpdate(OnUpdateAlpha);
            // The effect is switched off only when the fade-out finishes; a zero or negative
            // duration turns it off at once.
            ltd.setOnComplete(OnCompleteSetDefault);
        }
        else
        {
            effector.enabled = false;
            effector.alpha = 0.0f;
        }
    }

    public void SetBlackAndWhite(float duration)
    {
        LeanTween.cancel(gameObject);
        effector.enabled = true;

        if (duration > 0)
        {
            LTDescr ltd = LeanTween.value(gameObject, 0.0f, 1.0f, duration);
            ltd.setEase(LeanTweenType.easeOutQuad);
            ltd.setIgnoreTimeScale(true);
            ltd.setOnUpdate(OnUpdateAlpha);
        }
        else
        {
            effector.alpha = 1.0f;
        }
    }

    private void OnUpdateAlpha(float t, object param)
    {
        effector.alpha = t;
    }

    private void OnCompleteSetDefault()
    {
        effector.enabled = false;
    }
}
