/*
 * Tweens the alpha of every Graphic under this object toward to at a fixed rate of (to -
 * from)/during per second. It also writes "_Alpha" on the RawImage material of the first child
 * CustomShader. StartTween sets the rate and targets, and Update steps the value. The tween stops
 * once the value is farther from from than to is, and then the callback runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TweenAlpha : MonoBehaviour
{
    public float from, to;
    public float during;
    bool startTween;
    float delta = 0;
    private float current;
    private float currentTime;
    private CustomShader customShader;
    Material mat;
    Graphic[] graphic;
    Action end;
    private void Start()
    {
    }

    public void StartTween(Action action = null)
    {
        this.end = action;
        startTween = true;
        // Rate per second; for example, from 0 to 1 over 0.5 s gives 2 per second.
        delta = (to - from) / during;
        currentTime = 0;
        if(graphic == null)
        {
            // Fetched only on the first call, so Graphics added later are not faded.
            graphic = transform.GetComponentsInChildren<Graphic>(true);
        }
       customShader = transform.GetComponentInChildren<CustomShader>(true);
        if (customShader != null)
        {
            mat = customShader.GetComponent<RawImage>()?.material;
        }
        else
        {
            mat = null;
        }
        // Starts from the first Graphic's current alpha, not from from; at least one Graphic must
        // exist under this object.
        current = graphic[0].color.a;
    }

    // Update is called once per frame
    void Update()
    {
        if (!startTween)
        {
            return;
        }
        current += delta * Time.deltaTime;
        // The stop test measures distance from from: going 0 to 1, the tween ends on the frame the
        // value passes 1. That frame still writes the clamped value below.
        if (Mathf.Abs(current - from) > Mathf.Abs(to - from))
        {
            startTween = false;
            end?.Invoke();
        }
        if (current > 1)
        {
            current = 1;
        }
        for (int j = 0; j < graphic.Length; j++)
        {
            Color c = graphic[j].color;
            // Clamped to 0..1 so that an overshoot on the last frame writes the end value.
            if (current > 1)
            {
                current = 1;
            }
            else if (current < 0)
            {
                current = 0;
            }
            graphic[j].color = new Color(c.r, c.g, c.b, current);
            if (mat != null)
            {
                mat.SetFloat("_Alpha", current);
            }
        }
    }
}
