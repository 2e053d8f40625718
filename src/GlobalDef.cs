/*
 * Holds shared string keys and messages, the PublicNetWorkVersion switch and a table of display
 * labels for quality codes, which Init fills.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// 1.定义一个全局结构体支持数据传递
/// </summary>
public class GlobalDef
{
    public const string SNCocde = "SNCocde";
    public const string IPAndPort = "IPAndPort";
    public const string CityCode = "CityCode";
    public const string Province = "Province";
    public const string City = "City";
    public const string ConbineTips = "请先绑定机顶盒";
    public const string NetWorkError = "网络连接异常,请联系客服";
    public static Dictionary<string, string> RateName;
    public static readonly bool PublicNetWorkVersion = true;
    public void Init()
    {
        InitRateName();
    }
    /// <summary>
    /// 未来的数据读入都由此读入
    /// 这种结构设计是为了数据结构的稳定。
    /// </summary>
    public void InitRateName()
    {
        // A new dictionary is built on each call, so a second Init replaces the table instead of
        // failing on duplicate Add keys.
        RateName = new Dictionary<string, string>();
        RateName.Add("SD", "1440P");
        RateName.Add("HD", "2160P（2D）");
        RateName.Add("FHD", "2160P（3D）");
    }
}
