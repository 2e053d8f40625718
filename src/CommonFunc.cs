/*
 * Static helpers for Unity UI text width, time formatting and parsing, play-count display,
 * phone-number validation and a bound-box check. Only the three compiled phone regexes are stored;
 * everything else is worked out from the arguments or from DataMgr.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class CommonFunc
{
    /// <summary>
    /// Returns the text before the first ';', or the whole string if there is none.
    /// </summary>
    public static string StringGetFirstURL(string s)
    {
        string[] tmpStr = s.Split(';');
        return tmpStr[0];
    }

    /// <summary>
    /// Adds up the advance of each character in pixels at the text's font size.
    /// RequestCharactersInTexture runs first so that GetCharacterInfo finds the glyphs.
    /// </summary>
    public static int GetTextLenth(Text text)
    {
        var font = text.font;
        font.RequestCharactersInTexture(text.text, text.fontSize);
        int length = 0;

        for (int i = 0; i < text.text.Length; i++)
        {
            CharacterInfo character;
            font.GetCharacterInfo(text.text[i], out character, text.fontSize);
            length += character.advance;
        }

        return length;
    }

    public static string FormatTime(float ms)
    {
        // Milliseconds are cut to whole seconds. For example, 3725000 gives hour 1, min 2, sec 5,
        // which is "01:02:05". 65000 has no hour, so it gives "01:05".
        int sec = (int)(ms / 1000);
        int min = sec / 60;
        sec = sec % 60;
        int hour = min / 60;
        min = min % 60;
        if (hour > 0)
            return string.Format("{0:00}:{1:00}:{2:00}", hour, min, sec);
        else
            return string.Format("{0:00}:{1:00}", min, sec);
    }

    public static string FormatTimeCN(int sec)
    {
        // Same split without zero padding. For example, 3725 gives 1 hour, 2 minutes, 5 seconds;
        // under an hour, only minutes and seconds are shown.
        int min = sec / 60;
        sec = sec % 60;
        int hour = min / 60;
        min = min % 60;
        if (hour > 0)
            return string.Format("{0}小时{1}分钟{2}秒", hour, min, sec);
        else
            return string.Format("{0}分钟{1}秒", min, sec);
    }

    public static long GetTime()
    {
        // The epoch is turned into local time to match DateTime.Now. The difference is rounded to
        // whole milliseconds, with halves going away from zero.
        DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));

        return (long)Math.Round((DateTime.Now - dtStart).TotalMilliseconds, MidpointRounding.AwayFromZero);
    }

    public static int StringGetTime(string s)
    {
        // "mm:ss" or "hh:mm:ss" become seconds: "01:02:05" gives 3725. Any other number of parts
        // gives 0, and a part that is not a number makes int.Parse throw.
        string[] tmp = s.Split(':');
        if (tmp.Length == 2)
            return int.Parse(tmp[0]) * 60 + int.Parse(tmp[1]);
        else if (tmp.Length == 3)
            return int.Parse(tmp[0]) * 3600 + int.Parse(tmp[1]) * 60 + int.Parse(tmp[2]);
        else
            return 0;
    }

    public static string SortTime(string s)
    {
        string[] tmp = s.Split(':');
        if (tmp.Length == 2)
            return s;
        else
        {
            // Drops a zero hour: "00:12:30" becomes "12:30", while "01:12:30" is returned as it
            // is.
            if (tmp[0] == "00")
                return tmp[1] + ":" + tmp[2];
        }
        return s;
    }

    public static string GetPlayCount(int count)
    {
        // Up to 1000 the count is shown as it is. Above that it shows thousands and one truncated
        // tenth: 1250 gives "1.2K" and 15999 gives "15.9K".
        if (count <= 1000)
            return count.ToString();
        else
        {
            return string.Format("{0}.{1}K", count / 1000, count / 100 % 10);
        }
    }

    /// <summary>
    /// Each pattern is a '1', one of its listed two-digit prefixes and eight more digits, so 11
    /// digits in all.
    /// </summary>
    static string dianxin = "^1(3[3]|5[3]|7[7]|8[019])\\d{8}$";
    static Regex dianxinReg = new Regex(dianxin);
    static string liantong = "^1(3[0-2]|4[5]|7[6]|5[56]|8[56])\\d{8}$";
    static Regex liantongReg = new Regex(liantong);
    static string yidong = "^1(3[4-9]|4[7]|5[012789]|8[23478])\\d{8}$";
    static Regex yidongReg = new Regex(yidong);

    public static void SetStatusBarView(bool view)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidFunc.Ins.SetStatusBarView(view);
        }
    }

    /// <summary>
    /// 监测手机号码 是否合法
    /// </summary>
    public static bool UserTelNumeIsLegal(string userTelNum)
    {
        bool isLegal = false;
        if (userTelNum.Trim() != null)
        {
            // Legal when any of the three patterns matches the untrimmed input. For example,
            // "13312345678" matches the first.
            if (dianxinReg.IsMatch(userTelNum) || liantongReg.IsMatch(userTelNum)
                || yidongReg.IsMatch(userTelNum))
            {
                isLegal = true;
            }
            else
            {
                isLegal = false;
            }
        }
        else
        {
            isLegal = false;
        }

        return isLegal;
    }


    /// <summary>
    /// OTT 一体机是否绑定
    /// </summary>
    public static bool OTTHaveCombine()
    {
        // With no bound box, shows the bind tip, whose action opens the scanning frame, and
        // reports false.
        if (string.IsNullOrEmpty(DataMgr.userInfo.SnCode))
        {
            TipsFrame.Ins.SetBindTips(() =>
            {
                FrameMgr.ActiveFrame("AndroidScanningCode");
            });
            return false;
        }

        return true;
    }

}
