/*
 * Loops an Image's fillAmount from 0 to 1 once per second, restarting from empty each time the
 * object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogoTween : MonoBehaviour
{
    float during = 1;
    float current = 0;
    public Image image;
    // Start is called before the first frame update
    void Start()
    {
        if (image == null)
        {
            image = this.transform.GetComponent<Image>();
        }
    }

    private void OnEnable()
    {
        current = 0;
    }
    void Update()
    {
        if (image == null)
        {
            return;
        }
        current += Time.deltaTime;
        if (current > during)
        {
            // Subtracting instead of zeroing keeps the overshoot, so a current of 1.02 becomes
            // 0.02 and the loop keeps an even pace.
            current -= during;
        }
        image.fillAmount = current / during;
    }
}
