/*
 * Fits UI elements to the real screen, measured against a 1125x2436 design. InitSize fills the
 * static fields: the scale rate, the screen height in design units and, on Android, the status bar
 * height. Each instance's Start reads those fields, so InitSize must run before any AdjustScreen
 * starts; until it does, every static value is 0. Start picks its adjustment from the element's
 * vertical anchors together with alignMode, and any other combination leaves the element
 * untouched.
 */
using UnityEngine;

public class AdjustScreen : MonoBehaviour
{
    public const int BaseHeight = 2436;
    public const int BaseWidth = 1125;
    public const int BottomButtonHieght = 180;
    public static int TopHeight;
    public static int BottomHeight;
    public static int ScreenHeight;
    public static int ScreenWidth;
    public static int CurrentHeight;
    public static int CurrentWidth;

    public static float rate;
    public static void InitSize()
    {
        ScreenHeight = Screen.height;
        ScreenWidth = Screen.width;
        rate = ScreenWidth * 1f / BaseWidth;
        CurrentWidth = BaseWidth;
        // Screen height in design units at the design width; for example, a 1080x1920 screen gives
        // round(1125*1920/1080) = 2000.
        CurrentHeight = Mathf.RoundToInt(BaseWidth * ScreenHeight * 1f / ScreenWidth);
        // On other platforms this method does not assign TopHeight or BottomHeight, so they keep
        // their prior values.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (AndroidFunc.Ins.HasNotchInScreen())
            {
                TopHeight = 0;
            }
            else
            {
                TopHeight = AndroidFunc.Ins.GetStatusBarHeight();
            }
            BottomHeight = 0;
        }
    }

    public AlignMode alignMode = AlignMode.Center;
    private void Start()
    {
        // Anchors are compared exactly, so only pure middle (0.5), top (1), bottom (0) or
        // full-stretch (0 to 1) anchors match. In Center mode the height shrinks by
        // BaseHeight*rate minus ScreenHeight, which is 2436*0.96-1920 = 418.56 on a 1080x1920
        // screen.
        RectTransform rect = transform.GetComponent<RectTransform>();
        // 单纯判断上下 //上：1，1-1  中:0.5,0.5-0,5  下：0,0-0,0  上下：1,0-1,0 ,0.5,0-?
        if (rect.anchorMax.y == 0.5f && rect.anchorMin.y == 0.5f)
        {
            //按中心处理   按中心分常规偏上 和 Android的无刘海成正常的
            if (alignMode == AlignMode.Center)
            {
                //完全显示
                rect.sizeDelta = new Vector2(rect.sizeDelta.x, rect.sizeDelta.y - (BaseHeight * rate - ScreenHeight));
            }
            else if (alignMode == AlignMode.Top)
            {
                //适配手机头部标题框   label黑线   贴图1305
                Debug.LogError(this.transform.GetComponent<BaseFrame>()?.name);
                var screenPos = transform.localPosition;
                // CurrentHeight/2 uses integer division. A CurrentHeight of 2436 leaves y
                // unchanged, while 2000 moves the element down by 218.
                transform.localPosition = new Vector3(screenPos.x, CurrentHeight / 2 + screenPos.y - 1218, screenPos.z);
            }
            else if (alignMode == AlignMode.AdjustToScreenRate)
            {
                //消除设计图 与屏幕不等比的情况  保持宽度比例别变
                rect.sizeDelta = new Vector2(rect.sizeDelta.x, rect.sizeDelta.x * 1.0f * ScreenHeight / ScreenWidth);
            }
        }
        else if (rect.anchorMax.y == 1f && rect.anchorMin.y == 1f)
        {
            //全部都按上方处理
            if (alignMode == AlignMode.Top)
            {
                //适配手机头部 label
                transform.localPosition -= new Vector3(0, TopHeight, 0);
            }
        }
        else if (rect.anchorMax.y == 0f && rect.anchorMin.y == 0f)
        {
            //全部都按下方处理
            if (alignMode == AlignMode.Botttom)
            {
                transform.localPosition += new Vector3(0, BottomHeight, 0);
            }
        }
        else if (rect.anchorMax.y == 1f && rect.anchorMin.y == 0f)
        {
            //按照上下处理
            if (alignMode == AlignMode.Top)
            {
                // Shifting by half of TopHeight and shrinking by all of it keeps the bottom edge
                // fixed and frees TopHeight at the top. A TopHeight of 75 moves the element down
                // 37 and shrinks it by 75.
                transform.localPosition -= new Vector3(0, TopHeight / 2, 0);
                rect.sizeDelta = new Vector2(rect.sizeDelta.x, rect.sizeDelta.y - TopHeight);
            }
            else if (alignMode == AlignMode.Botttom)
            {
                // This mirrors the top case: the top edge stays fixed and BottomHeight is freed at
                // the bottom.
                transform.localPosition += new Vector3(0, BottomHeight / 2, 0);
                rect.sizeDelta = new Vector2(rect.sizeDelta.x, rect.sizeDelta.y - BottomHeight);
            }
        }
    }
    private void Update()
    {
    }

    public enum AlignMode
    {
        Top, Center, Botttom, AdjustToScreenRate
    }
}
