/*
 * Extension helpers: null-returning key and index access on LitJson JsonData, cutting strings to a
 * character count, and cutting UI Text to a pixel width using glyph advances from its font.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.UI;


public static class ExpandFunc {
    /// <summary>
    /// Returns null for a non-object; HeadTitleInfo compares the result with null to tell whether a
    /// key such as logo is present.
    /// </summary>
    public static JsonData GetValue(this JsonData data, string key) {
        if (data.IsObject) {
            return (JsonData)((IDictionary)data)[key];
        }

        return null;
    }

    /// <summary>
    /// Returns null for a non-array instead of indexing it.
    /// </summary>
    public static JsonData GetValue(this JsonData data, int idx) {
        if (data.IsArray) {
            return data[idx];
        }

        return null;
    }

    /// <summary>
    /// Strings no longer than Lenth come back unchanged; only a longer string is cut, and with
    /// addPoint gains "...".
    /// </summary>
    public static string GetLimitCountString(this string orginal, int Lenth, bool addPoint = false) {
        if (orginal.Length <= Lenth) {
            return orginal;
        } else {
            if (addPoint) {
                return orginal.Substring(0, Lenth) + "...";
            } else {
                return orginal.Substring(0, Lenth);
            }
        }
    }

    /// <summary>
    /// Glyph advances are read after RequestCharactersInTexture has loaded the glyphs. The width
    /// test runs before each character is counted, so the character that first passes Lenth is
    /// kept: with advances of 10 and Lenth 25, three characters (width 30) remain. "..." is added
    /// only when text was cut.
    /// </summary>
    public static void SetLimitLenthString(this Text text, string orginal, int Lenth, bool addPoint = true) {
        Font font = text.font;
        font.RequestCharactersInTexture(orginal, text.fontSize);
        int width = 0;
        int keepCount = 0;
        CharacterInfo character;
        for (int i = 0; i < orginal.Length; i++) {
            if (width > Lenth) {
                break;
            }
            keepCount++;

            font.GetCharacterInfo(orginal[i], out character, text.fontSize);
            width += character.advance;
        }

        string str = orginal.Substring(0, keepCount);
        if (addPoint && keepCount != orginal.Length) {
            str += "...";
        }
        text.text = str;
    }

    public static void SetLimitLinesString(this Text text, string orginal, int lines, bool addPoint = true) {
        Font font = text.font;
        font.RequestCharactersInTexture(orginal, text.fontSize);
        int width = 0;
        int keepCount = 0;
        RectTransform rt = text.GetComponent<RectTransform>();
        // The budget is the RectTransform width minus one fontSize, times lines: width 300,
        // fontSize 20 and 2 lines give 560. Line wrapping is not measured, only total advance.
        int Lenth = ((int)rt.sizeDelta.x - text.fontSize) * lines;
        CharacterInfo character;
        for (int i = 0; i < orginal.Length; i++) {
            if (width > Lenth) {
                break;
            }
            keepCount++;

            font.GetCharacterInfo(orginal[i], out character, text.fontSize);
            width += character.advance;
        }

        string str = orginal.Substring(0, keepCount);
        if (addPoint && keepCount != orginal.Length) {
            str += "...";
        }
        text.text = str;
    }

    public static void SetCustomShaderTex(this RawImage rawImage, Texture tex) {
        rawImage.gameObject.SetActive(false);
        rawImage.material.mainTexture = tex;
        rawImage.gameObject.SetActive(true);
    }

}
