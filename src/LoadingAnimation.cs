/*
 * Moves self across its parent mask from the left edge to the right edge, restarting at the left
 * every during seconds.
 */
using UnityEngine;

public class LoadingAnimation : MonoBehaviour
{
    /// <summary>
    /// 持续时间
    /// </summary>
    public float during = 1;

    /// <summary>
    /// 遮罩层
    /// </summary>
    public RectTransform parent;
    public RectTransform self;
    private float startX;
    private float speed;

    private float currentTime;
    void Start()
    {
    }

    void Update()
    {
        if (startX == 0)
        {
            return;
        }
        currentTime += Time.deltaTime;
        // Time loops over during, one pass across the mask.
        if (currentTime > during)
        {
            currentTime %= during;
        }
        transform.localPosition = new Vector3(startX + currentTime * speed, 0, 0);
    }

    private void OnEnable()
    {
        if (startX == 0)
        {
            //得到长度
            startX = (parent.sizeDelta.x - self.sizeDelta.x) / -2;
            if (during == 0)
            {
                during = 1;
            }
            speed = startX * -2 / during;
        }
        transform.localPosition = new Vector3(startX, 0, 0);
        currentTime = 0;
    }

}
