/*
 * Wraps HTTP calls to the content server in coroutines run on a single hidden, persistent
 * MonoBehaviour, and offers one static method per server call. Each static method builds a URL, or
 * a JSON body for the POST calls, from IP/Port, Host or the NMS/NGINX endpoints plus values held
 * in DataMgr and LoginData, then passes it to Commder or CommderPost. Commder tags the request
 * with a ClientInvoked.RequestID and extra data, and on success hands the response text to
 * ClientInvoked.Received. For IDs listed in RemindErrors, a failure also raises a network-off tip
 * and stores a retry closure in ReConnect. The NMS_ methods send only when LoginNMS is
 * LoginState.LoginNMS and the matching IP field is non-empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

public class ClientCommond : MonoBehaviour
{
    /// <summary>
    /// Lazily created singleton backing Ins; it stays null until the first access to Ins.
    /// </summary>
    private static ClientCommond ins;
    /// <summary>
    /// Explicit host prefix. While it is null, Host builds one from IP and Port on each read.
    /// </summary>
    private static string host;

    /// <summary>
    /// The first read creates a GameObject hidden from the hierarchy and kept across scene loads,
    /// attaches this component and fills RemindErrors. Every static request method goes through
    /// this property, so the first request of any kind sets all of this up.
    /// </summary>
    public static ClientCommond Ins
    {
        get
        {
            if (ins == null)
            {
                GameObject obj = new GameObject("ClientCommond");
                obj.hideFlags = HideFlags.HideInHierarchy;
                DontDestroyOnLoad(obj);
                ins = obj.AddComponent<ClientCommond>();
                Init();
            }
            return ins;
        }
    }

    /// <summary>
    /// Appends without clearing, so a second call adds duplicate IDs. The Contains checks in
    /// _Commder give the same result either way.
    /// </summary>
    public static void Init()
    {
        RemindErrors.Add(ClientInvoked.RequestID.GetAsgInfo);
        RemindErrors.Add(ClientInvoked.RequestID.GetTree);
        RemindErrors.Add(ClientInvoked.RequestID.GetAssociated);
        RemindErrors.Add(ClientInvoked.RequestID.Getmybookmark);
        RemindErrors.Add(ClientInvoked.RequestID.Get_movieInfo);
        RemindErrors.Add(ClientInvoked.RequestID.Get_SearchmovieInfo);
        RemindErrors.Add(ClientInvoked.RequestID.Get_TypehmovieInfo);
        RemindErrors.Add(ClientInvoked.RequestID.GetVideoURL);
        RemindErrors.Add(ClientInvoked.RequestID.GetRecommend);
        RemindErrors.Add(ClientInvoked.RequestID.GetAuthology);
        RemindErrors.Add(ClientInvoked.RequestID.Get3DTree);
        RemindErrors.Add(ClientInvoked.RequestID.GetFindData);
        RemindErrors.Add(ClientInvoked.RequestID.CpuCalidate);
        RemindErrors.Add(ClientInvoked.RequestID.Feedback);
        RemindErrors.Add(ClientInvoked.RequestID.GetVRplayBitrate);
        RemindErrors.Add(ClientInvoked.RequestID.SendPhoneNumber);
        RemindErrors.Add(ClientInvoked.RequestID.PhoneNumberLogin);
        RemindErrors.Add(ClientInvoked.RequestID.GetCity);
    }

    //IP与端口
    public static string IP = "0.0.0.0";
    public static int Port = 0;
    public static int timeOut = 5;
    public static string Host
    {
        get { return host ?? string.Format("http://{0}:{1}/asg?attribute=", IP, Port); }
        set { host = value; }
    }

    /// <summary>
    /// Request IDs whose failure shows the network-off tip and arms ReConnect. Failures of other
    /// IDs are only logged, apart from the OTTCombine tip.
    /// </summary>
    public static List<ClientInvoked.RequestID> RemindErrors = new List<ClientInvoked.RequestID>();
    /// <summary>
    /// Holds a retry of the most recent reminded failure. Each such failure replaces it, so only
    /// the last one can be replayed.
    /// </summary>
    public System.Action ReConnect;


    static string _categoryId;
    static string _categoryName;
    public static string LocalRecordUrl;
    /// <summary>
    /// Counts GetCityInfo calls; the guard in that method allows at most three requests.
    /// </summary>
    static int GetCityInfoTimes = 0;

    /// <summary>
    /// Sends a GET with a timeout of timeOut seconds and then sends the result two ways. On
    /// success, the body and the caller's datas go to ClientInvoked.Received. On failure, the
    /// reaction depends on the request ID.
    /// </summary>
    IEnumerator _Commder(string url, ClientInvoked.RequestID id, params object[] datas)
    {
        using (UnityWebRequest uwr = UnityWebRequest.Get(url))
        {
            uwr.timeout = timeOut;
            yield return uwr.SendWebRequest();

            // Runs before the error branch, so the login status is updated on both success and
            // failure.
            DataMgr.loginInfo.ChangeStatus(id, uwr.error == null);
            //request error
            if (!string.IsNullOrEmpty(uwr.error) || uwr.isNetworkError || uwr.isHttpError)
            {
                // Only the OTTCombine request (sent by User_Logon) shows this failure tip.
                if (id == ClientInvoked.RequestID.OTTCombine)
                {
                    TipsFrame.Ins.SetFlowTips("绑定失败");
                }
                // Marks the network as unreachable and shows the tip in NetOff mode. That mode is
                // closed again on the next successful request of any ID.
                if (RemindErrors.Contains(id))
                {
                    Notifications.SendNotification("WebrequestError", url, uwr.error);
                    AppConst.NetCanArrived = false;
                    // The closure captures the same url, id and datas, so calling ReConnect
                    // re-sends the same request through Commder.
                    ReConnect = () =>
                    {
                        Commder(url, id, datas);
                    };
                    // The tip text depends on whether the last recorded reachability was
                    // ReachableViaLocalAreaNetwork.
                    string content = AppConst.lastStatus == NetworkReachability.ReachableViaLocalAreaNetwork ? "网络连接异常,请联系客服" : "wifi已断开";
                    TipsFrame.Ins.SetFlowTips(content, null, null, -1, TipsFrame.Mode.NetOff);
                }
                Debug.LogError("网络连接错误the url is : + " + url + ". " + uwr.error);
            }
            else
            {
                // Any successful request marks the network reachable again and closes the NetOff
                // tip, even if it was not the one that failed.
                AppConst.NetCanArrived = true;
                TipsFrame.Ins.CloseFlowTips(TipsFrame.Mode.NetOff);
                // The extra datas given by the caller, such as node IDs, asset IDs or flags, are
                // passed through unchanged, so the handler can match the response to its context.
                ClientInvoked.Received(id, url, uwr.downloadHandler.text, datas);
                Notifications.SendNotification("WebrequestOK", url);
            }
        }
    }

    /// <summary>
    /// Sends a POST with a JSON body. Unlike _Commder, it does not touch the login status,
    /// notifications or the network flag. A failure is only logged.
    /// </summary>
    IEnumerator _CommderPost(string url, string data, ClientInvoked.RequestID id, params object[] datas)
    {
        Debug.LogError("url:---" + url);

        using (UnityWebRequest uwr = UnityWebRequest.Post(url, data))
        {
            uwr.timeout = timeOut;
            uwr.SetRequestHeader("accept", "*/*");
            uwr.SetRequestHeader("connection", "Keep-Alive");
            uwr.SetRequestHeader("user-agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1;SV1)");
            uwr.SetRequestHeader("Content-type", "application/json");
            uwr.SetRequestHeader("charset", "utf-8");
            // Replaces the upload handler that UnityWebRequest.Post created, so the raw UTF-8
            // bytes of the JSON string are sent as the body under the JSON content type set above.
            uwr.uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(data));

            yield return uwr.SendWebRequest();
            if (uwr.error != null || uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.LogError(uwr.error);
            }
            else
            {
                ClientInvoked.Received(id, url, uwr.downloadHandler.text, datas);
            }
        }
    }

    /// <summary>
    /// Fire-and-forget: it returns at once, and the result arrives later through
    /// ClientInvoked.Received. Several calls may run at the same time, and their responses can come
    /// back in any order.
    /// </summary>
    public void Commder(string url, ClientInvoked.RequestID id, params object[] data)
    {
        StartCoroutine(_Commder(url, id, data));
    }

    public void CommderPost(string url, string data, ClientInvoked.RequestID id, params object[] datas)
    {
        StartCoroutine(_CommderPost(url, data, id, datas));
    }


    /// <summary>
    /// With no URL given, it asks the server for the logon time using the device MAC address as the
    /// user name.
    /// </summary>
    public static void GetLoginTime(string url = null)
    {
        if (url == null)
        {
            url = string.Format("{0}json_get_logon_time&user_name={1}", Host, LoginData.GetMacAddress());
        }
        Ins.Commder(url, ClientInvoked.RequestID.GetLoginTime);
    }

    public static void Login(string url)
    {
        Ins.Commder(url, ClientInvoked.RequestID.Login);
    }

    public static void WorkNumBind(string url)
    {
        Ins.Commder(url, ClientInvoked.RequestID.WorkNumBindLogin);
    }

    /// <summary>
    /// Only the parameters that are given are appended, and "&amp;ver=2" is always added. For
    /// example, GetTree(node_id: 5, page_size: 20) gives
    /// ".../asg?attribute=json_get_tree&amp;node_id=5&amp;page_size=20&amp;ver=2".
    /// </summary>
    public static void GetTree(int? node_id = null, int? current_page = null, int? page_size = null, int? depth = null, string user_code = null, int? show = null, string service_code = null, string client_type = null, object param = null)
    {
        string url = string.Format("http://{0}:{1}/asg?attribute=json_get_tree", IP, Port);
        if (node_id.HasValue) url += "&node_id=" + node_id;
        if (current_page.HasValue) url += "&current_page=" + current_page;
        if (page_size.HasValue) url += "&page_size=" + page_size;
        if (depth.HasValue) url += "&depth=" + depth;
        if (user_code != null) url += "&user_code=" + user_code;
        if (show.HasValue) url += "&show=" + show;
        if (service_code != null) url += "&service_code=" + service_code;
        if (client_type != null) url += "&client_type=" + client_type;
        url += "&ver=2";
        // node_id and param travel with the request, so the GetTree handler knows which node and
        // caller context the response belongs to.
        Ins.Commder(url, ClientInvoked.RequestID.GetTree, node_id, param);
    }

    public static void GetAssociated(int? node_id = null, int? current_page = null, int? page_size = null, int? depth = null, string user_code = null, int? show = null, string service_code = null, string client_type = null)
    {
        string url = string.Format("http://{0}:{1}/asg?attribute=json_getassociated", IP, Port);
        if (node_id.HasValue) url += "&node_id=" + node_id;
        if (current_page.HasValue) url += "&current_page=" + current_page;
        if (page_size.HasValue) url += "&page_size=" + page_size;
        if (depth.HasValue) url += "&depth=" + depth;
        if (user_code != null) url += "&user_code=" + user_code;
        if (show.HasValue) url += "&show=" + show;
        if (service_code != null) url += "&service_code=" + service_code;
        if (client_type != null) url += "&client_type=" + client_type;
        // node_id is sent as a string. For a null node_id, ToString on an empty nullable gives "".
        Ins.Commder(url, ClientInvoked.RequestID.GetAssociated, node_id.ToString());
    }

    public static void Getmybookmark(int? current_page = null, int? page_size = null, string user_code = null, string service_code = null)
    {
        string url = string.Format("http://{0}:{1}/asg?attribute=json_mybookmark", IP, Port);
        if (current_page.HasValue) url += "&current_page=" + current_page;
        if (page_size.HasValue) url += "&page_size=" + page_size;
        if (user_code != null) url += "&user_code=" + user_code;
        if (service_code != null) url += "&service_code=" + service_code;
        Ins.Commder(url, ClientInvoked.RequestID.Getmybookmark);
    }

    public static void Findmybookmark(int? current_page = null, int? page_size = null, string user_code = null, string service_code = null)
    {
        string url = string.Format("http://{0}:{1}/asg?attribute=json_mybookmark", IP, Port);
        if (current_page.HasValue) url += "&current_page=" + current_page;
        if (page_size.HasValue) url += "&page_size=" + page_size;
        if (user_code != null) url += "&user_code=" + user_code;
        if (service_code != null) url += "&service_code=" + service_code;
        Ins.Commder(url, ClientInvoked.RequestID.Findmybookmark);
    }

    /// <summary>
    /// Adds or removes a bookmark, always for the current user's code.
    /// </summary>
    public static void Isbookmark(string asset_id = null, string asset_name = null, string po_id = null, string type = null, int? id = null)
    {
        string url = string.Format("http://{0}:{1}/asg?attribute=json_bookmark", IP, Port);
        if (asset_id != null) url += "&asset_id=" + asset_id;
        if (asset_name != null) url += "&asset_name=" + asset_name;
        if (id.HasValue) url += "&id=" + id;
        if (po_id != null) url += "&po_id=" + po_id;
        if (type != null) url += "&type=" + type;
        url += "&user_code=" + DataMgr.userInfo.UserCode;
        // Only type "add" gives cancel false. Any other value, null included, is sent as a cancel
        // (true) along with asset_id for the response handler.
        bool cancel = true;
        if (type == "add")
        {
            cancel = false;
        }
        Ins.Commder(url, ClientInvoked.RequestID.Isbookmark, asset_id, cancel);
    }

    public static void Getmyplay(int? current_page = null, int? page_size = null, string user_code = null, string service_code = null)
    {
        string url = string.Format("http://{0}:{1}/asg?attribute=json_myplay", IP, Port);
        if (current_page.HasValue) url += "&current_page=" + current_page;
        if (page_size.HasValue) url += "&page_size=" + page_size;
        if (service_code != null) url += "&service_code=" + service_code;
        if (user_code != null) url += "&user_code=" + user_code;
        Ins.Commder(url, ClientInvoked.RequestID.Getmyplay);
    }

    /// <summary>
    /// Sends the playback resume point. PlayEndUpLoad passes it in seconds.
    /// </summary>
    public static void Report_resume_point(string asset_id = null, string po_id = null, int? resume_point = null, string service_code = null, long? exp = null, string user_code = null)
    {
        string url = string.Format("http://{0}:{1}/asg?attribute=json_report_resume_point", IP, Port);
        if (asset_id != null) url += "&asset_id=" + asset_id;
        if (po_id != null) url += "&po_id=" + po_id;
        if (resume_point.HasValue) url += "&resume_point=" + resume_point;
        if (service_code != null) url += "&service_code=" + service_code;
        if (exp.HasValue) url += "&exp=" + exp;
        if (user_code != null) url += "&user_code=" + user_code;
        Ins.Commder(url, ClientInvoked.RequestID.Report_resume_point);
    }

    public static void Save_Survey_User(string phone_number = null, string user_code = null)
    {
        string url = string.Format("http://{0}:{1}/asg?attribute=json_save_survey_user", IP, Port);
        if (phone_number != null) url += "&phone_number=" + phone_number;
        if (user_code != null) url += "&user_code=" + user_code;
        Ins.Commder(url, ClientInvoked.RequestID.Save_Survey_User);
    }

    public static void User_Logon(string serial_num)
    {
        string mac = LoginData.GetMacAddress();
        // The MAC address is used three times: in device_id (prefixed with "DeviceId_"), as mac,
        // and as user_name. The password is derived from the stored login time, and apk_version is
        // "package|version".
        string url = string.Format("{0}json_user_logon&apk_version={1}&device_id=DeviceId_{2}&device_type={3}&mac={4}&password={5}&serial_num={6}&user_name={7}", Host,
            LoginData.GetPackageName() + "|" + LoginData.GetVersion(),
            mac, LoginData.GetDeviceType(), mac,
            LoginData.GetPassword(DataMgr.loginInfo.loginTime), serial_num, mac);
        Ins.Commder(url, ClientInvoked.RequestID.OTTCombine);
    }

    public static void User_Logon_Work(string serial_num, string s_key, string s_str)
    {
        string mac = LoginData.GetMacAddress();
    }

    public static void Get_movieInfo(string asset_id = null, string user_code = null, object obj = null)
    {
        string url = string.Format("http://{0}:{1}/asg?attribute=json_get_movie", IP, Port);
        if (asset_id != null) url += "&asset_id=" + asset_id;
        if (user_code != null) url += "&user_code=" + user_code;
        Ins.Commder(url, ClientInvoked.RequestID.Get_movieInfo);
    }

    public static void Get_SearchmovieInfo(string asset_id = null, string user_code = null)
    {
        string url = string.Format("http://{0}:{1}/asg?attribute=json_get_movie", IP, Port);
        if (asset_id != null) url += "&asset_id=" + asset_id;
        if (user_code != null) url += "&user_code=" + user_code;
        Ins.Commder(url, ClientInvoked.RequestID.Get_SearchmovieInfo);
    }

    public static void Get_TypehmovieInfo(string asset_id = null, string user_code = null)
    {
        string url = string.Format("http://{0}:{1}/asg?attribute=json_get_movie", IP, Port);
        if (asset_id != null) url += "&asset_id=" + asset_id;
        if (user_code != null) url += "&user_code=" + user_code;
        Ins.Commder(url, ClientInvoked.RequestID.Get_TypehmovieInfo);
    }

    public static void Search(int? current_page = null, int? node_id = null, int? page_size = null, int? search_type = null, string service_code = null)
    {
        string url = string.Format("http://{0}:{1}/asg?attribute=json_search", IP, Port);
        if (current_page.HasValue) url += "&current_page=" + current_page;
        if (node_id.HasValue) url += "&node_id=" + node_id;
        if (page_size.HasValue) url += "&page_size=" + page_size;
        if (search_type.HasValue) url += "&search_type=" + search_type;
        if (service_code != null) url += "&service_code=" + service_code;
        Ins.Commder(url, ClientInvoked.RequestID.Search);
    }

    /// <summary>
    /// Sets the login status to the waiting-for-ASG state before sending, so the status shows that
    /// the request is in flight.
    /// </summary>
    public static void GetAsgInfo()
    {
        DataMgr.loginInfo.loginStatus = LoginInfo.LoginStatus.NetWorkWaitGetAsg;
        string url = "http://" + IP + ":" + Port + "/asg?attribute=json_get_asg_info";
        Ins.Commder(url, ClientInvoked.RequestID.GetAsgInfo);
    }

    /// <summary>
    /// Sends the play URL with the device type appended, then also reports the play to NMS. That
    /// report is dropped unless LoginNMS is LoginState.LoginNMS.
    /// </summary>
    public static void GetVideoURL(string url)
    {
        url += "&device_type=" + LoginData.GetDeviceType();
        Ins.Commder(url, ClientInvoked.RequestID.GetVideoURL);
        NMS_GetVideoUpload();
    }

    public static void GetLiveVideoURL(string url)
    {
        DevideScreenPlayer.Ins.IsPlay = true;
        url += "&device_type=" + LoginData.GetDeviceType();
        Ins.Commder(url, ClientInvoked.RequestID.GetVideoURL);
        NMS_GetVideoUpload();
    }

    /// <summary>
    /// Does not request the play URL directly. It builds the play URL and hands it to
    /// GetVRplayBitrate, which sends it along as extra data with the bitrate request, so the
    /// bitrate response comes first.
    /// </summary>
    public static void GetVideoURL(string assetId, string poId)
    {
        DevideScreenPlayer.Ins.IsPlay = true;
        string url = string.Format("{0}json_play&user_code={1}&po_id={2}&asset_id={3}&service_code=OTT", Host, DataMgr.userInfo.UserCode, poId, assetId);
        GetVRplayBitrate(assetId, url);
    }

    /// <summary>
    /// Used to switch to a given format. It stores the chosen format and the player's current
    /// position in milliseconds in playInfo, creating playInfo if it is missing, then requests the
    /// play URL for that format.
    /// </summary>
    public static void GetVideoURL(string assetId, string poId, string format)
    {
        DevideScreenPlayer.Ins.IsPlay = true;
        if (DataMgr.playInfo == null)
        {
            DataMgr.playInfo = new PlayInfo();
        }
        DataMgr.playInfo.currentRate = format;
        DataMgr.playInfo.jumpTime = DevideScreenPlayer.Ins.player.Control.GetCurrentTimeMs();
        string url = string.Format("{0}json_play&user_code={1}&po_id={2}&asset_id={3}&service_code=OTT&format={4}&device_type={5}", Host, DataMgr.userInfo.UserCode,
            poId, assetId, format, LoginData.GetPhoneType());
        Ins.Commder(url, ClientInvoked.RequestID.GetVideoURL);
    }

    public static void GetRecommend(string nodeId)
    {
        // Asks for the first page of the node's search results with search_type 1. nodeId is
        // passed along so the response can be tied to the node.
        GetRecommend(string.Format("{0}json_search&node_id={1}&current_page=1&search_type=1&service_code=OTT", Host, nodeId), nodeId);
    }

    static void GetRecommend(string url, string nodeId)
    {
        Ins.Commder(url, ClientInvoked.RequestID.GetRecommend, nodeId);
    }

    public static void GetNormalList(string url, object parma = null)
    {
        Ins.Commder(url, ClientInvoked.RequestID.GetNormalList, parma);
    }

    /// <summary>
    /// Posts a watch record to port 9091 on the content server IP, not the configured Port.
    /// </summary>
    public static void SetWatchRecordExt(string categoryId, string categoryName)
    {
        string url = string.Format("http://{0}:{1}/getWatchRecordExt", IP, 9091);
        JsonData json = new JsonData();
        json["userName"] = LoginData.GetMacAddress();
        json["categoryId"] = categoryId;
        // A placeholder is serialised first and then replaced in the JSON text, so categoryName is
        // inserted as raw text without LitJson escaping.
        json["categoryName"] = "%%%%";
        json["sourceName"] = Application.platform == RuntimePlatform.Android ? "android" : "ios";
        json["model"] = SystemInfo.deviceModel;
        // Ticks count 100 ns units, so dividing by 10000 gives milliseconds counted from the
        // subtracted tick value. The result is sent as a string.
        json["currentStamp"] = ((DateTime.Now.Ticks - 621356256000000000L) / 10000).ToString();
        Ins.CommderPost(url, json.ToJson().Replace("%%%%", categoryName), ClientInvoked.RequestID.SetWatchRecordExt);
    }

    /// <summary>
    /// Reports the end of playback. It returns early without sending anything if there is no
    /// playInfo, no SN code, no node ID, or no upload info for that node.
    /// </summary>
    public static void PlayEndUpLoad()
    {
        if (DataMgr.playInfo == null) return;
        if (string.IsNullOrEmpty(DataMgr.userInfo.SnCode)) return;
        if (DataMgr.playInfo.videoType != DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE)
        {
            DevideScreenPlayer.Ins.player.Control.GetCurrentTimeMs();
        }

        string url = string.Format("http://{0}:{1}/asg?attribute=json_ott_play_end", IP, Port);
        url += "&pt=" + DataMgr.playInfo.token;

        string nodeId = DataMgr.playInfo.nodeId;
        // Runs after the URL is started, so a missing node or missing upload info stops all three
        // reports below.
        if (string.IsNullOrEmpty(nodeId) || DataMgr.GetUploadInfo(nodeId) == null) return;

        string categoryCode = string.Format("&categoryId={0}&categoryName={1}", DataMgr.GetUploadInfo(nodeId).id, DataMgr.GetUploadInfo(nodeId).name);
        url += categoryCode;
        url += "&sourceName=phone";
        // The position is converted from milliseconds to whole seconds by truncation. For example,
        // 12345 ms gives 12.
        Report_resume_point(DataMgr.playInfo.data.GetAssetId(), DataMgr.playInfo.data.GetPoid(), (int)(DevideScreenPlayer.Ins.player.Control.GetCurrentTimeMs() / 1000f), "OTT", CommonFunc.GetTime(), DataMgr.userInfo.UserCode);
        // The same category query string is passed to the NMS report. That report is sent only
        // when LoginNMS is LoginState.LoginNMS and token2 is set.
        NMS_PlayEndUpLoad(DataMgr.playInfo.token, categoryCode);
        Debug.LogError("PlayEndUpLoad：" + url);
        Ins.Commder(url, ClientInvoked.RequestID.PlayEndUpLoad);
    }

    /// <summary>
    /// 获取人名信息
    /// </summary>
    public static void GetAuthology(string authId)
    {
        // node_id is the movie, find and live TV root IDs joined with commas, so the tag search
        // covers all three trees.
        string url = string.Format("{0}json_search_tag&node_id={1}&genre={2}", Host, DataMgr.loginInfo.MovieRootId + "," + DataMgr.loginInfo.FindRootId + "," + DataMgr.loginInfo.LivetvRootId, authId);
        Debug.LogError(url);
        // If the data is already in DataMgr.AllData under authId, it only raises the update
        // notification and sends no request.
        if (DataMgr.AllData.ContainsKey(authId))
        {
            Notifications.SendNotification("AuthologyDataUpdate", authId);
        }
        else
        {
            Ins.Commder(url, ClientInvoked.RequestID.GetAuthology, authId);
        }
    }

    /// <summary>
    /// 获取电视树
    /// </summary>
    public static void Get3DTree()
    {
        string url = string.Format("{0}json_get_tree&depth=-1&node_id={1}&service_code=OTT&show=0&ver=2", Host, DataMgr.loginInfo.LivetvRootId);
        Ins.Commder(url, ClientInvoked.RequestID.Get3DTree);
    }

    /// <summary>
    /// 获取发现数据
    /// </summary>
    public static void GetFindData()
    {
        string url = string.Format("{0}json_get_tree&depth=-1&node_id={1}&service_code=OTT&show=0&ver=2", Host, DataMgr.loginInfo.FindRootId);
        Ins.Commder(url, ClientInvoked.RequestID.GetFindData);
    }

    public static void GetWeekRank()
    {
        // Asks for the first page with page size 1000 in one request.
        string url = string.Format("{0}json_week_play_top&device_type={1}&current_page={2}&page_size={3}", Host, LoginData.GetPhoneType(), 1, 1000);
        Ins.Commder(url, ClientInvoked.RequestID.GetWeekRank);
    }

    public static void GetLoveRank()
    {
    }

    public static void GetSearchList()
    {
        string url = string.Format("{0}json_get_top_tag&device_type={1}", Host, LoginData.GetPhoneType());
        Ins.Commder(url, ClientInvoked.RequestID.GetLabelList);
    }

    /// <summary>
    /// Sets the waiting-for-city login status before the request, in the same way GetAsgInfo does.
    /// </summary>
    public static void GetCity(string url)
    {
        DataMgr.loginInfo.loginStatus = LoginInfo.LoginStatus.NetWorkWaitGetCity;
        Ins.Commder(url, ClientInvoked.RequestID.GetCity);
    }

    public static void GetCityInfo()
    {
        // The counter is tested before it is increased, so the calls made while it is 0, 1 and 2
        // send requests; the fourth and later calls return at once.
        if (GetCityInfoTimes > 2) return;
        GetCityInfoTimes++;

        string url = "http://vr.config-server.example:9005/config/asglist_v2.json";
        Ins.Commder(url, ClientInvoked.RequestID.GetCityInfo);
    }

    public static void CpuCalidate(string phoneType, string cpu)
    {
        string url = string.Format("{0}json_cpu_validate&phone_model={1}&cpu_code={2}", Host, phoneType, cpu);
        Ins.Commder(url, ClientInvoked.RequestID.CpuCalidate);
    }

    public static void Feedback(string data)
    {
        // data is placed straight after the attribute name, so callers must pass a query string
        // that starts with "&".
        string url = string.Format("{0}json_vr_user_feedback{1}&uid={2}", Host, data, LoginData.GetMacAddress());
        Debug.LogError(url);
        Ins.Commder(url, ClientInvoked.RequestID.Feedback);
    }

    /// <summary>
    /// 获取播放码率-》获取播放地址
    /// </summary>
    public static void GetVRplayBitrate(string asset_id, string videoUrl)
    {
        // asset_id and the already built play URL go along with the bitrate request, so its
        // handler can then ask for the play URL.
        string url = string.Format("{0}json_get_vrplay_bitrate&asset_id={1}&device_type={2}&service_code=OTT", Host, asset_id, LoginData.GetPhoneType());
        Ins.Commder(url, ClientInvoked.RequestID.GetVRplayBitrate, asset_id, videoUrl);
    }

    public static void SearchSingleNode(string searchKey)
    {
        string url = string.Format("{0}json_search&prog_name={1}&search_type={2}&node_id={3}", Host, searchKey, 2, DataMgr.loginInfo.MovieRootId);
        Ins.Commder(url, ClientInvoked.RequestID.Search);
    }

    /// <summary>
    /// Clears the search list once, then sends three searches with the same request ID for the
    /// movie, find and live TV roots. The results arrive separately, in any order.
    /// </summary>
    public static void SearchAllNode(string searchKey)
    {
        DataMgr.GetProxy("SearchList").Clear();
        string url = string.Format("{0}json_search&prog_name={1}&search_type={2}&node_id={3}", Host, searchKey, 2, DataMgr.loginInfo.MovieRootId);
        Ins.Commder(url, ClientInvoked.RequestID.Search);

        url = string.Format("{0}json_search&prog_name={1}&search_type={2}&node_id={3}", Host, searchKey, 2, DataMgr.loginInfo.FindRootId);
        Ins.Commder(url, ClientInvoked.RequestID.Search);

        url = string.Format("{0}json_search&prog_name={1}&search_type={2}&node_id={3}", Host, searchKey, 2, DataMgr.loginInfo.LivetvRootId);
        Ins.Commder(url, ClientInvoked.RequestID.Search);
    }

    public static void CancelBindNoLimit()
    {
        string url = string.Format("{0}json_cancel_bind_no_limit&user_name={1}", Host, LoginData.GetMacAddress());
        Ins.Commder(url, ClientInvoked.RequestID.CancelBindNoLimit);
    }

    //---------------------------------------------------公网数据上报--------------------------------------
    public enum LoginState
    {
        None,
        LoginASG,
        LoginNMS
    }

    //当前的登陆状态
    public static LoginState LoginNMS = LoginState.None;

    /// <summary>
    /// Built on every read from NNGINXIP and NNGINXPort, so changing those fields takes effect on
    /// the next call.
    /// </summary>
    public static string NNGINXURL
    {
        get
        {
            return string.Format("http://{0}:{1}/", NNGINXIP, NNGINXPort);
        }
    }

    /// <summary>
    /// The base path that the NMS calls extend with "getUserInfo?", "getJsonPlayData?" and
    /// "getOttPlayEndData?".
    /// </summary>
    public static string NMSURL
    {
        get
        {
            return string.Format("http://{0}:{1}/nms/vr/api/v1.0/", NMSIP, NMSPort);
        }
    }

    public static string NMSIP = "";
    public static string NMSPort = "";
    public static string NNGINXIP = "";
    public static string NNGINXPort = "";

    //登陆
    public static void NMS_GetUserInfo(string serial_num)
    {
        // An empty serial number stops the call before anything is built.
        if (string.IsNullOrEmpty(serial_num)) return;
        string param = "";
        param += "&user_name=" + LoginData.GetMacAddress();
        param += "&password=" + LoginData.GetPassword(DataMgr.loginInfo.loginTime);
        param += "&device_type=" + LoginData.GetDeviceType();
        param += "&mac=" + LoginData.GetMacAddress();
        param += "&serial_num=" + serial_num;
        param += "&province=" + DataMgr.loginInfo.province;
        param += "&city=" + DataMgr.loginInfo.city;

        // The parameters start with "&", so the URL reads "getUserInfo?&user_name=...". Nothing is
        // sent while NMSIP is empty.
        if (!string.IsNullOrEmpty(NMSIP))
        {
            string url = NMSURL + "getUserInfo?" + param;
            Ins.StartCoroutine(Ins._Commder(url, ClientInvoked.RequestID.NMS_Login));
        }
    }

    //点击播放
    public static void NMS_GetVideoUpload()
    {
        // Reads the asset from DataMgr.GetDatas().
        if (LoginNMS != LoginState.LoginNMS) return;

        BaseData assetdata = DataMgr.GetDatas();
        // For plays started from history or bookmarks, the MoviewInfo proxy's entry for the same
        // asset is used when one exists.
        if (DataMgr.CurrentPlayNodeIdx == "History" || DataMgr.CurrentPlayNodeIdx == "BookMark")
        {
            BaseProxy tempProxy = DataMgr.GetProxy("MoviewInfo");
            if (tempProxy.vidoDatas.ContainsKey(assetdata.GetAssetId()))
            {
                assetdata = tempProxy.vidoDatas[assetdata.GetAssetId()];
            }
        }

        string name = "titleBrief";
        string param = "";
        param += "&asset_id=" + assetdata.GetAssetId();
        // The asset name is read from the data's "titleBrief" field.
        param += "&assetName=" + ExpandFunc.GetValue(assetdata.Data, name).ToString();
        param += "&username=" + LoginData.GetMacAddress();

        if (!string.IsNullOrEmpty(NMSIP))
        {
            string url = NMSURL + "getJsonPlayData?" + param;
            Ins.StartCoroutine(Ins._Commder(url, ClientInvoked.RequestID.NMS_Play));
        }
    }

    /// <summary>
    /// 获取验证码
    /// </summary>
    public static void SendPhoneNumber(string phoneNumber)
    {
        string url = string.Format("{0}json_send_sms_message&phone_number={1}", Host, phoneNumber);
        Ins.StartCoroutine(Ins._Commder(url, ClientInvoked.RequestID.SendPhoneNumber));
    }

    /// <summary>
    /// 手机判断是否可以登录
    /// </summary>
    public static void PhoneNumberLogin(string phoneNumber, string code)
    {
        string url = string.Format("{0}json_auth_sms_message&phone_number={1}&auth_code={2}", Host, phoneNumber, code);
        Ins.StartCoroutine(Ins._Commder(url, ClientInvoked.RequestID.PhoneNumberLogin));
    }

    //播放结束时上报……
    public static void NMS_PlayEndUpLoad(string token, string category)
    {
        // Uses token2 from playInfo for pt. The token argument does not take part in the URL.
        if (LoginNMS != LoginState.LoginNMS) return;

        string param = category;
        param += "&phoneModel=phone";
        param += "&username=" + LoginData.GetMacAddress();
        param += "&province=" + DataMgr.loginInfo.province;
        param += "&city=" + DataMgr.loginInfo.city;
        param += "&pt=" + DataMgr.playInfo.token2;

        // The report needs both an NMS IP and a non-empty token2.
        if (!string.IsNullOrEmpty(NMSIP) && !string.IsNullOrEmpty(DataMgr.playInfo.token2))
        {
            string url = NMSURL + "getOttPlayEndData?" + param;
            Ins.StartCoroutine(Ins._Commder(url, ClientInvoked.RequestID.NMS_PlayEnd));
        }
    }

    public static void NMS_SetWatchRecordExt(string categoryId, string categoryName)
    {
        if (LoginNMS != LoginState.LoginNMS) return;
        JsonData json = new JsonData();
        json["userName"] = LoginData.GetMacAddress();
        json["categoryId"] = categoryId;
        json["categoryName"] = "%%%%";
        json["sourceName"] = Application.platform == RuntimePlatform.Android ? "android" : "ios";
        json["model"] = SystemInfo.deviceModel;
        json["currentStamp"] = ((DateTime.Now.Ticks - 621356256000000000L) / 10000).ToString();
        json["Province"] = DataMgr.loginInfo.province;
        json["city"] = DataMgr.loginInfo.city;
        // Uses the same placeholder substitution as SetWatchRecordExt, adds province and city, and
        // posts to the NGINX endpoint only when NNGINXIP is set.
        if (!string.IsNullOrEmpty(NNGINXIP))
        {
            string url = NNGINXURL + "getWatchRecordExt";
            Ins.CommderPost(url, json.ToJson().Replace("%%%%", categoryName), ClientInvoked.RequestID.NMS_Watch);
        }
    }

    /// <summary>
    /// Returns the entry's id when its MovieInfo.assetId equals assetId, and 0 otherwise, so 0
    /// means "not this asset".
    /// </summary>
    public static int GetMyBookMarkID(string assetId, JsonData json)
    {
        if (ExpandFunc.GetValue(ExpandFunc.GetValue(json, "MovieInfo"), "assetId").ToString().Equals(assetId))
        {
            // int.Parse throws if the id text is not a valid integer.
            return int.Parse(ExpandFunc.GetValue(json, "id").ToString());
        }
        return 0;
    }
}
