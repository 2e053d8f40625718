/*
 * Fades a CanvasGroup between fully visible and hidden over a fixed 0.3 s. Each frame it copies
 * the same alpha into the "_Alpha" float of the material on every child CustomShader, so
 * custom-shader images fade along with the group. FadeIn or FadeOut sets the direction and starts
 * the clock, and Update advances it and writes the alpha. Once the time passes the duration,
 * Update calls the stored callback. A currentTime of -1 means idle, which lets a new call that
 * arrives mid-fade reverse from the current point.
 */
using System;
using UnityEngine;

public class CanvasTweenAlpha : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public const float during = 0.3f;
    private Action action;
    float from;
    float to;
    /// <summary>
    /// -1 marks that no fade is running; Update does nothing while the value is at or below -1.
    /// </summary>
    float currentTime = -1;
    CustomShader[] customShaders;

    private void Awake()
    {
    }
    public void FadeOut(Action action = null)
    {
        if (canvasGroup == null)
        {
            return;
        }
        // Gathered again on every call, inactive children included, so shaders added since the
        // last fade are also driven.
        customShaders = transform.GetComponentsInChildren<CustomShader>(true);
        this.action = action;
        // Reversing mid-fade runs the full 1 to 0 fade with elapsed set to during minus elapsed,
        // e.g. 0.1 s into a fade-in becomes 0.2 s into the fade-out, so it goes on from the
        // current alpha and the turn takes the time already spent.
        if (currentTime != -1)
        {
            currentTime = during - currentTime;
            from = 1;
            to = 0;
        }
        else
        {
            currentTime = 0;
            from = 1;
            to = 0;
        }
    }

    public void FadeIn(Action action = null)
    {
        if (canvasGroup == null)
        {
            return;
        }
        customShaders = transform.GetComponentsInChildren<CustomShader>(true);
        this.action = action;
        // Same reversal as in FadeOut: 0.25 s into a fade-out carries on as 0.05 s into this
        // fade-in.
        if (currentTime != -1)
        {
            currentTime = during - currentTime;
            from = 0;
            to = 1;
        }
        else
        {
            currentTime = 0;
            from = 0;
            to = 1;
        }
    }

    public void InitAlpha(float alpha)
    {
        canvasGroup.alpha = alpha;
        // Sets the alpha at once without starting a tween; it also refreshes the shader list that
        // Update uses.
        customShaders = transform.GetComponentsInChildren<CustomShader>(true);
        for (int i = 0; i < customShaders.Length; i++)
        {
            if (customShaders[i].mat != null)
            {
                customShaders[i].mat.SetFloat("_Alpha", canvasGroup.alpha);
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (currentTime > -1)
        {
            currentTime += Time.deltaTime;
            // Mathf.Lerp clamps t to 1, so the frame that passes during still writes exactly the
            // target alpha.
            canvasGroup.alpha = Mathf.Lerp(from, to, currentTime / during);
            for (int i = 0; i < customShaders.Length; i++)
            {
                if (customShaders[i].mat != null)
                {
                    customShaders[i].mat.SetFloat("_Alpha", canvasGroup.alpha);
                }
            }
            if (currentTime > during)
            {
                // Reset before the callback runs, so the callback may start a new fade without it
                // being cancelled.
                currentTime = -1;
                action?.Invoke();
            }
        }
    }
}
