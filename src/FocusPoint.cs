/*
 * Shows a circular progress ring for gaze focus. StartFocus resets the timer, Update fills the
 * ring, and the ring hides when the shared RayEventListener.focusTime passes or EndFocus is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;

public class FocusPoint : MonoBehaviour
{
    public static FocusPoint Ins;
    public static FocusPoint Ins2;
    float focusDelay = 0.5f;

    public Image circle;

    float _time = -1;

    void Start()
    {
        if (Ins == null)
            Ins = this;
    }

    public void StartFocus()
    {
        _time = 0;
        circle.gameObject.SetActive(true);
        circle.fillAmount = 0;
    }

    public void EndFocus()
    {
        _time = -1;
        circle.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (_time >= 0)
        {
            _time += Time.deltaTime;
            if (_time > focusDelay)
            {
                // The ring stays empty for the first 0.5 s and then fills linearly: at 0.75 s it
                // is (0.75-0.5)/(1-0.5) = 0.5.
                circle.fillAmount = (_time - focusDelay) / (RayEventListener.focusTime - focusDelay);
            }
            if (_time > RayEventListener.focusTime)
            {
                _time = -1;
                circle.gameObject.SetActive(false);
            }
        }
    }
}
