/*
 * Supplies login fields: a device identifier cached after the first lookup, device and phone type
 * labels, an MD5-hashed password, the app version and the package name, using AndroidFunc on
 * Android.
 */
using UnityEngine;
using System.Net.NetworkInformation;
using System.Security.Cryptography;

public class LoginData : MonoBehaviour {
    static string mac;

    public static string GetMacAddress() {
        // Cached in a static field; an empty result is looked up again on the next call.
        if (string.IsNullOrEmpty(mac)) {
            mac = _GetMacAddress();
        }
        return mac;
    }

    /// <summary>
    /// Tried in order: the activity's reply on Android; a fixed value in the macOS editor; the
    /// wlan0 interface address on Android; otherwise SystemInfo.deviceUniqueIdentifier. The
    /// interface loop only matches on Android.
    /// </summary>
    static string _GetMacAddress() {
        if (Application.platform == RuntimePlatform.Android) {
            string mac = AndroidFunc.Ins.GetMac();
            if (!string.IsNullOrEmpty(mac)) {
                return mac;
            }
        }
        if(Application.platform == RuntimePlatform.OSXEditor) {
            return "00:00:5e:00:53:01";
        }

        foreach (var netInterface in NetworkInterface.GetAllNetworkInterfaces()) {
            if (Application.platform == RuntimePlatform.Android && netInterface.Name.CompareTo("wlan0") == 0) {
                return GetStringFormat( netInterface.GetPhysicalAddress().ToString());
            }
        }
        return SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// Inserts a colon between character pairs, so "A1B2C3" becomes "A1:B2:C3"; the input is read
    /// two characters at a time, so its length is expected to be even.
    /// </summary>
    public static string GetStringFormat(string original) {
        string mac = "";
        for(int i = 0; i < original.Length; i+=2) {
            if (i < original.Length - 2) {
                mac += original[i] + "" + original[i + 1] + ":";
            } else {
                mac += original[i] + "" + original[i + 1];
            }
        }
        return mac;
    }

    public static string GetDeviceType() {
        if (Application.platform == RuntimePlatform.Android) {
            return "android_phone";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            return "iPhone";
        }
        else if(Application.platform == RuntimePlatform.OSXEditor) {
            return "android_phone";
        }
        return "";
    }

    public static string GetPhoneType() {
        return "phone";
    }

    public static string GetPassword(string time = "123456") {
        // A fixed suffix is appended to time before hashing.
        return GetMd5Str1(time + "YOUR_PASSWORD_SALT");
    }

    //MD5加密，输入utf8格式字符串，输出十六进制字符串
    public static string GetMd5Str1(string ConvertString) {
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        // BitConverter gives dash-separated uppercase hex bytes; removing the dashes leaves 32 hex
        // characters.
        string t2 = System.BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(ConvertString)));
        t2 = t2.Replace("-", "");
        return t2;
    }

    public static string GetVersion() {

        if (Application.platform == RuntimePlatform.Android) {
            return AndroidFunc.Ins.GetVersion();
        }

        return "vr.belsadex.ott.phone.lorvivik+20190417";
    }

    public static string GetPackageName() {
        if (Application.platform == RuntimePlatform.Android) {
            return AndroidFunc.Ins.GetPackageName();
        }
        return "";
    }
}
