/*
 * Scrolls a Text to the left when its length exceeds limit, then holds, resets and repeats. The
 * scroll speed in units per second equals the text's preferred height. ReSize must run after the
 * text changes to decide whether to scroll and for how long. OnEnable sets the timer to -1, so the
 * text sits at the start for about one second before the first scroll.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextTween : MonoBehaviour
{
    public Text text;
    public int limit;
    bool tween;
    float time;
    float speed;
    float totalTime;
    private void OnEnable()
    {
        time = -1;
    }
    private void Start()
    {
    }
    public void ReSize()
    {
        if(text == null)
        {
            text = GetComponentInChildren<Text>();
        }
        int len = CommonFunc.GetTextLenth(text);
        speed = text.preferredHeight;
        // Scroll time is the excess length over speed; for example, length 40, limit 30 and speed
        // 20 give 0.5 s.
        totalTime = (len - limit) * 1.0f / speed;
        if (len > limit)
        {
            tween = true;
            return;
        }
        tween = false;
        // Short text does not scroll and is snapped back to the start.
        text.transform.localPosition = Vector3.zero;
    }
    // Update is called once per frame
    void Update()
    {
        if (tween)
        {
            time += Time.deltaTime;
            if (time > 0)
            {
                if (time > totalTime)
                {
                    time = totalTime;
                }
                text.transform.localPosition = new Vector3(-speed * time,0,0);
                if (time == totalTime)
                {
                    // -2 holds the text at its end for one second, then the -1 to 0 range keeps it
                    // at the start for another second before it scrolls again.
                    time = -2;
                }
            }
            else if (time > -1)
            {
                text.transform.localPosition = Vector3.zero;
            }
        }
    }
}
