/*
 * Fits a string into a Text's rect, cutting it and appending "..." when it overflows, and reports
 * whether it cut anything.
 */
using UnityEngine;
using UnityEngine.UI;

static public class TextExtension
{
    /// <summary>
    /// 添加省略号的方式,这时候 字体的 HorizontalOverFlow和VerticalOverFlow，属性都要是ture
    /// 还有需要注意Text的中心点要是0.5,0.5
    /// </summary>
    /// <param name="textComponent"></param>
    /// <param name="value"></param>
    static public bool SetTextWithEllipsis(this Text textComponent, string value)
    {
        TextGenerator tg = new TextGenerator();
        RectTransform rect = textComponent.GetComponent<RectTransform>();
        Vector2 area = rect.rect.size;
        TextGenerationSettings setting = textComponent.GetGenerationSettings(area);
        {
            tg.Populate(value, setting);
            // Counts the characters visible when laid out at the rect's current size. For example,
            // 20 characters with 12 visible keep 11 and add "...", and 0 visible leaves only
            // "...".
            int charCount = tg.characterCountVisible;
            string updatedText = value;
            if (charCount < value.Length)
            {
                updatedText = updatedText.Substring(0, Mathf.Max(0, charCount - 1));
                updatedText += "...";
                textComponent.text = updatedText;
                return true;
            }

            textComponent.text = updatedText;
            return false;
        }
    }
}
