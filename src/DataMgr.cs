/*
 * Holds the app's cached catalogue data in static state: a dictionary of named proxies, each with
 * an ordered key list and a key-to-data dictionary, plus login, user and play info. Init must run
 * first to create the fixed proxies and upload labels; GetProxy creates a VideoProxy for any other
 * id on first request. Playback is driven by CurrentPlayNodeIdx, which picks the proxy, and
 * CurrentPlayIdx, which picks the position in its key list; GetDatas, GetNextData and Play read
 * both. HeadTitleInfo parses the server's column list, requests or prepares a proxy per column,
 * and rebuilds the full-image column's proxy as an ImageProxy.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;


/// <summary>
/// 该类用来整理需要缓存的数据
/// </summary>
public static class DataMgr {
    public static bool HaveNormalVideo = false;

    /// <summary>
    /// Keys into AllData; NormalVideo, BookMark and History also key UploadInfos.
    /// </summary>
    public const string NormalVideo = "NormalVideo";
    public const string NormalVideo_New = "NormalVideo_New";
    public const string BookMark = "BookMark";
    public const string History = "History";
    public const string MoviewInfo = "MoviewInfo";
    public const string WeekRank = "WeekRank";
	public const string LoveRank = "LoveRank";
    public const string SearchList = "SearchList";
    public const string CurrentPlayImageList = "CurrentPlayImageList";
    public const string ProjectionScreen = "ProjectionScreen";

    public static LoginInfo loginInfo;
    public static UserInfo userInfo;
    public static PlayInfo playInfo;

    [System.ObsoleteAttribute("不建议直接使用，可以使用GetProxy代替", false)]
    public static Dictionary<string, BaseProxy> AllData = new Dictionary<string, BaseProxy>();
    /// <summary>
    /// Maps the fixed keys to the column id and title used in uploads.
    /// </summary>
    public static Dictionary<string ,UpLoadInfo> UploadInfos = new Dictionary<string ,UpLoadInfo>();

    //记录当前播放的标题(父id)
    private static string currentPlayNodeIdx;
    //在集合中的索引
    public static int _CurrentPlayIdx;

    //图片浏览
    public static int CurrentImageIdx;

    public static void Init() {
        loginInfo = new LoginInfo();
        userInfo = new UserInfo();

        // Dictionary.Add throws on an existing key. A second Init call therefore fails here, and
        // so does Init after GetProxy or AddAuthologyKey has already created one of these ids.
        AllData.Add(NormalVideo, new NormalProxy());
        AllData.Add(NormalVideo_New, new NormalProxy());
        AllData.Add(BookMark, new BookMarkProxy());
        AllData.Add(History, new HistoryProxy());
        AllData.Add(MoviewInfo, new MovieInfoProxy());
        AllData.Add(ProjectionScreen, new ProjectionScreenProxy());
        // WeekRank, LoveRank and SearchList share the VideoProxy type but each gets its own
        // instance.
        AllData.Add(WeekRank, new VideoProxy());
        AllData.Add(LoveRank, new VideoProxy());
        AllData.Add(SearchList, new VideoProxy());
        AllData.Add(CurrentPlayImageList, new ImageProxy());

        // The UpLoadInfo constructor reads loginInfo.MovieRootId, which is why loginInfo is
        // created first.
        UploadInfos.Add(NormalVideo, new UpLoadInfo("-8", "直播"));
        UploadInfos.Add(BookMark, new UpLoadInfo("-5", "我的收藏"));
        UploadInfos.Add(History, new UpLoadInfo("-6", "历史记录"));
    }

    public static string CurrentPlayNodeIdx {
        set { currentPlayNodeIdx = value; }
        get {
            return currentPlayNodeIdx;
        }
    }

    /// <summary>
    /// Backs onto the public _CurrentPlayIdx field, so a write through either one is seen by both.
    /// </summary>
    public static int CurrentPlayIdx {
        set { _CurrentPlayIdx = value; }
        get {
            return _CurrentPlayIdx;
        }
    }

    /// <summary>
    /// 获取代理
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static BaseProxy GetProxy(string id) {
        // Unknown ids get an empty VideoProxy on first access, so this never returns null and
        // every queried id stays in AllData; a null id throws from ContainsKey.
        if (!AllData.ContainsKey(id)) {
            AllData.Add(id, new VideoProxy());
        }
        return AllData[id];
    }

    /// <summary>
    /// 获取上传的数据(标题名称与栏目id)
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static UpLoadInfo GetUploadInfo(string id) {
        // Checks run in a fixed order, and the first match wins. First the screen-projection key,
        // which gets a fresh id "0". Then the fixed upload keys, then the recommend root. Then the
        // column tables of HeadTitleInfo, V3DTreeProxy and FindProxy. If none match, the result is
        // null. For the root, UpLoadInfo's constructor rewrites the id: with MovieRootId "12", a
        // call with "12" yields id "-1".
        if (id.CompareTo(ProjectionScreen) == 0) {
            return new UpLoadInfo("0", "同屏");
        }
        if (UploadInfos.ContainsKey(id)) {
            return UploadInfos[id];
        }
        //当进入了推荐时，使用推荐的ID
        if(id == loginInfo.MovieRootId) {
            return new UpLoadInfo(id, "推荐");
        }

        //这个意味着从HeadTitle订阅的影片中(或者使用从服务器下发信息)
        if (HeadTitleInfo.headTitleInfo.ContainsKey(id)) {
            return new UpLoadInfo(id, HeadTitleInfo.headTitleInfo[id].name);
        } else if(V3DTreeProxy.headTitleInfo.ContainsKey(id)){
            return new UpLoadInfo(id, V3DTreeProxy.headTitleInfo[id].name);
        } else if (FindProxy.headTitleInfo.ContainsKey(id)) {
            return new UpLoadInfo(id, FindProxy.headTitleInfo[id].name);
        }
        return null;
    }

    /// <summary>
    /// 增加Authology的代理
    /// </summary>
    /// <param name="key"></param>
    public static void AddAuthologyKey(string key) {
        // Has no effect if the key already exists, including when GetProxy created a VideoProxy
        // for that key earlier.
        if (!AllData.ContainsKey(key)) {
            AllData.Add(key, new AuthologyProxy());
        }
    }

    /// <summary>
    /// 获取数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static Dictionary<string, BaseData> GetDatas(string id) {
        return GetProxy(id).vidoDatas;
    }

    /// <summary>
    /// 获取数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static BaseData GetDatas(string id, int idx) {
        BaseProxy temp = GetProxy(id);
        // idx indexes the proxy's ordered key list, and the key found there looks up the data; an
        // idx outside the list throws ArgumentOutOfRangeException.
        return temp.vidoDatas[temp.keys[idx]];
    }

    public static BaseData GetDatas() {
        // Requires CurrentPlayNodeIdx to be set first; while it is null, GetProxy throws.
        return GetDatas(currentPlayNodeIdx, CurrentPlayIdx);
    }

    public static BaseData GetNextData() {
        BaseProxy temp = GetProxy(currentPlayNodeIdx);
        // Scans forward from the entry after the current one and skips VR images. Example: keys
        // [a, b, c], a playing and b a VR image, returns c; with no qualifying later entry it
        // returns null. CurrentPlayIdx is not moved.
        for (int i = CurrentPlayIdx + 1; i < temp.keys.Count; i++) {
            string key = temp.keys[i];
            if (temp.vidoDatas[key].GetVideoType() != DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE) {
                return temp.vidoDatas[key];
            }
        }
        return null;
    }

    public static void Play() {
        BaseData temp = GetDatas();
        // Listeners learn of the new item before its stream URL is requested.
        Notifications.SendNotification("CurrentPlayUpdate", temp);
        DevideScreenPlayer.Ins.CurrentVideoType = temp.GetVideoType();
        if (temp.IsLiveVideo()) {
            //直播特有的请求视频流地址的端口
            ClientCommond.GetLiveVideoURL(string.Format("{0}json_play_channel&user_code={1}&channel_code={2}&service_code=OTT&channel_type=1",
                ClientCommond.Host, userInfo.UserCode, temp.GetChannelCode()));
        }else if (temp.GetVideoType() == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE) {
            // For an image entry, the request is for its child at CurrentImageIdx, at SD quality,
            // not for the entry itself.
            BaseData image = ((ImageData)temp).GetChild(CurrentImageIdx);
            ClientCommond.GetVideoURL(image.GetAssetId(), image.GetPoid(), "SD");
        } else {
            ClientCommond.GetVideoURL(temp.GetAssetId(), temp.GetPoid());
        }
    }

    /// <summary>
    /// 将单个ImageData添加到图片浏览列表中
    /// </summary>
    /// <param name="data"></param>
    public static void SetSingleImageDataToList(ImageData data) {
        // Init puts an ImageProxy in this slot; any other proxy type there would make the cast
        // throw InvalidCastException.
        ImageProxy currentImageProxy = (ImageProxy)GetProxy(CurrentPlayImageList);
        // New collections replace the old list; current play is then pointed at this single entry
        // at index 0.
        currentImageProxy.keys = new List<string>();
        currentImageProxy.vidoDatas = new Dictionary<string, BaseData>();
        currentImageProxy.keys.Add(data.GetAssetId());
        currentImageProxy.vidoDatas.Add(data.GetAssetId(), data);
        currentPlayNodeIdx = CurrentPlayImageList;
        CurrentPlayIdx = 0;
    }

    /// <summary>
    /// 将ImageData全部添加到图片浏览列表中
    /// </summary>
    /// <param name="currentProxy"></param>
    /// <param name="currentPlayIdx"></param>
    public static void SetImageDataToList(BaseProxy currentProxy, string currentPlayIdx) {
        // Copies only the VR-image entries of currentProxy, in order, into the image list and
        // selects the one whose asset id equals currentPlayIdx. Example: keys [v1, i1, v2, i2]
        // with currentPlayIdx "i2" give the list [i1, i2] and CurrentPlayIdx 1. With no match the
        // index stays 0, and a repeated asset id makes Dictionary.Add throw.
        ImageProxy currentImageProxy = (ImageProxy)GetProxy(CurrentPlayImageList);

        currentImageProxy.keys = new List<string>();
        currentImageProxy.vidoDatas = new Dictionary<string, BaseData>();

        // Starts at -1 so that the first image added becomes index 0.
        int currentImageIdx = -1;
        int currentIdx = 0;

        for (int i = 0; i < currentProxy.keys.Count; i++) {
            var info = currentProxy.vidoDatas[currentProxy.keys[i]];
            if (currentProxy.vidoDatas[currentProxy.keys[i]].GetVideoType() == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE) {
                ImageData temp = (ImageData)info;
                currentImageProxy.keys.Add(temp.GetAssetId());
                currentImageProxy.vidoDatas.Add(temp.GetAssetId(), temp);

                currentImageIdx++;
                if (temp.GetAssetId() == currentPlayIdx) {
                    currentIdx = currentImageIdx;
                }

            }
        }
        currentPlayNodeIdx = CurrentPlayImageList;
        CurrentPlayIdx = currentIdx;
    }

    /// <summary>
    /// 清空数据
    /// </summary>
    public static void Clear() {
        // Empties each proxy but keeps it registered, then clears the column list; the static
        // _3DVdieoId and FullImageId keep their values.
        foreach(var kv in AllData) {
            kv.Value.Clear();
        }
        HeadTitleInfo.Clear();
    }
}

/// <summary>
/// Pairs a column id with its title for uploads. An id equal to loginInfo.MovieRootId is stored as
/// "-1", so loginInfo must exist before construction.
/// </summary>
public class UpLoadInfo {
    public string id;
    public string name;

    public UpLoadInfo(string id, string name) {
        this.id = id;
        this.name = name;
        if (DataMgr.loginInfo.MovieRootId == id) {
            this.id = "-1";
        }
    }
}

/// <summary>
/// 头信息
/// </summary>
public class HeadTitleInfo {
    public string id;
    public string tag;
    public string name;
    public List<string> posters;

    private JsonData Data;

    //判断标签的名称
    public const string _3DVideo = "巨幕";
    public const string FullImage = "全景图";
    public static string _3DVdieoId;
    public static string FullImageId;

    /// <summary>
    /// Reads id, title (stored as tag) and name. When logo is present it is split on ';' into
    /// posters; otherwise posters stays null. A tag equal to one of the two constants stores this
    /// id in the matching static field, so the last matching node parsed wins.
    /// </summary>
    public HeadTitleInfo(JsonData data) {
        Data = data;
        this.id = data.GetValue("id").ToString();
        this.tag = data.GetValue("title").ToString();
        this.name = data.GetValue("name").ToString();
        if(data.GetValue("logo") != null) {
            string tempStr = data.GetValue("logo").ToString();
            posters = new List<string>(tempStr.Split(';'));
        }  

        if (tag.CompareTo(_3DVideo) == 0) {
            _3DVdieoId = id;
        } else if(tag.CompareTo(FullImage) == 0) {
            FullImageId = id;
        }
    }

    public void DeleteData() {
        Data = null;
    }

    /// <summary>
    /// nodes keeps column ids in arrival order; headTitleInfo maps each id to its parsed entry.
    /// </summary>
    public static List<string> nodes = new List<string>();
    public static Dictionary<string, HeadTitleInfo> headTitleInfo = new Dictionary<string, HeadTitleInfo>();


    /// <summary>
    /// 更新信息 
    /// </summary>
    /// <param name="jsonData"></param>
    public static void UpdateInfo(JsonData jsonData ,bool localJson = false) {
        // The previous column list is cleared before parsing, so when NodeInfo is missing the list
        // stays empty.
        Clear();
        JsonData titleJson = jsonData.GetValue("NodeInfo");

        //提前初始化，主要是AppStruct中的FindinitDatas数组中的初始化
        if (localJson) {
            // When loading from local JSON, the "-1" proxy is created ahead of the columns.
            DataMgr.GetProxy("-1");
        }

        if(titleJson == null) {
            // Returns before the HeadInfoUpdate notification, so listeners are not told in this
            // case.
            TipsFrame.Ins.SetRectTips(true, "服务器没有栏目", "温馨提示", "确定", "取消", "确定", null, null, null, null, null);
            return;
        }
        for (int i = 0; i < titleJson.Count; i++) {
            HeadTitleInfo info = new HeadTitleInfo(titleJson.GetValue(i));
            // A repeated id keeps its first entry. The constructor above has still run for the
            // repeat, so it can still update _3DVdieoId or FullImageId.
            if (!headTitleInfo.ContainsKey(info.id)) {
                // Local JSON only prepares an empty proxy; otherwise the column's tree is
                // requested from the server with the id parsed as int, which throws
                // FormatException for a non-numeric id.
                if (localJson) {
                    DataMgr.GetProxy(info.id);
                } else {
                    ClientCommond.GetTree(int.Parse(info.id),null ,null, 1);
                }
                nodes.Add(info.id);
                headTitleInfo.Add(info.id, info);
            }
        }

        // Replaces the full-image column's proxy with an ImageProxy and re-adds each stored
        // entry's raw Data through AddOrUpdateDatas, so the image proxy rebuilds those entries.
        // FullImageId is static and Clear does not reset it, so a value from an earlier update can
        // still apply.
        if(!string.IsNullOrEmpty(FullImageId) && DataMgr.AllData.ContainsKey(FullImageId)) {
            Dictionary<string, BaseData> temp = new Dictionary<string, BaseData>();
            if (DataMgr.AllData.ContainsKey(FullImageId)) {
                temp = DataMgr.AllData[FullImageId].vidoDatas;
                DataMgr.AllData.Remove(FullImageId);
            }
            DataMgr.AllData.Add(FullImageId, new ImageProxy());
            if(temp.Count != 0) {
                foreach (var kv in temp) {
                    DataMgr.AllData[FullImageId].AddOrUpdateDatas(FullImageId, kv.Value.Data);
                }
            }
        }
        Notifications.SendNotification("HeadInfoUpdate");
    }

    public static void Clear() {
        nodes.Clear();
        headTitleInfo.Clear();
    }
}
