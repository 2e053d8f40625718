/*
 * Routes each server reply to a handler chosen by its request kind. Received switches on the
 * RequestID and passes the raw JSON, plus any values the caller attached, to one handler. Most
 * handlers first run the reply through GetError. They then write the parsed nodes into shared
 * DataMgr state (login, user and play info, or a proxy chosen by a string key) and send a
 * Notifications message so views can refresh. Several handlers issue the next request through
 * ClientCommond, so start-up runs as a chain: GetAsgInfo asks for the login time, GetLoignTime
 * builds the logon URL, and Login then asks for history, bookmarks, search lists and NMS user
 * info.
 */
using LitJson;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// 服务器请求结果回调
/// </summary>
public class ClientInvoked
{
	/// <summary>
	/// 请求结果回调处理
	/// </summary>
	/// <param name="id"></param>
	/// <param name="json"></param>
	/// <param name="data"></param>
	public static void Received(RequestID id, string url, string json, params object[] data)
	{
		// Ids without a case here, such as None, Findmybookmark, SetWatchRecordExt and
		// PlayEndUpLoad, are ignored without any log. The url argument is passed on only to the
		// NMS handlers.
		switch (id)
		{
			case RequestID.GetLoginTime:
				GetLoignTime(json);
				return;
			case RequestID.Login:
				Login(json);
				return;
			case RequestID.OTTCombine:
				OTTCombine(json);
				return;
			case RequestID.WorkNumBindLogin:
				WorkNumBindLogin(json);
				return;
			case RequestID.GetTree:
				GetTree(json, data);
				return;
			case RequestID.GetAssociated:
				GetAssociated(json, data);
				return;
			case RequestID.Getmybookmark:
				Getmybookmark(json);
				return;
			case RequestID.Isbookmark:
				Isbookmark(json, data);
				return;

			case RequestID.Getmyplay:
				Getmyplay(json);
				return;
			case RequestID.Report_resume_point:
				Report_Resume_Point(json);
				return;
			case RequestID.Save_Survey_User:
				Save_Survey_User(json);
				return;
			case RequestID.Get_movieInfo:
				Get_movieInfo(json, data);
				return;
		
			case RequestID.Get_SearchmovieInfo:
				Get_searchmovieInfo(json);
				return;
			case RequestID.Get_TypehmovieInfo:
				Get_TypehmovieInfo(json);
				return;
			// The Search id is handled by GetSearchList, not by Get_Search.
			case RequestID.Search:
				GetSearchList(json);
				return;
			case RequestID.GetAsgInfo:
				GetAsgInfo(json);
				return;
			case RequestID.GetVideoURL:
				GetVideo(json, data);
				return;
			case RequestID.GetRecommend:
				GetRecommend(json, data);
				return;
			case RequestID.GetNormalList:
				GetNormalList(json, data);
				return;
			case RequestID.GetAuthology:
				GetAuthology(json, data);
				return;
			case RequestID.Get3DTree:
				Get3Dtree(json);
				return;
			case RequestID.GetFindData:
				GetFindData(json);
				return;
			case RequestID.GetWeekRank:
				GetWeekRank(json);
				return;
			case RequestID.GetLabelList:
				GetLabelList(json);
				return;
			case RequestID.CpuCalidate:
				CpuCalidate(json);
				return;
			case RequestID.Feedback:
				Feedback(json);
				return;

			case RequestID.SendPhoneNumber:
				SendPhoneNumber(json);
				return;

			case RequestID.PhoneNumberLogin:
				PhoneNumberLogin(json);
				return;

			case RequestID.CancelBindNoLimit:
				CancelBindNoLimit(json);
				return;
			case RequestID.GetVRplayBitrate:
				GetVRplayBitrate(json, data);
				return;
			case RequestID.GetCity:
				GetCity(json);
				return;

			case RequestID.GetCityInfo:
				GetCityInfo(json);
				return;

			case RequestID.NMS_Login:
				NMS_Login(json,url);
				break;

			case RequestID.NMS_Play:
				NMS_Play(json, url);
				break;

			case RequestID.NMS_PlayEnd:
				NMS_PlayEnd(json, url);
				break;

			case RequestID.NMS_Watch:
				NMS_Watch(json);
				break;
		}
	}

	/// <summary>
	/// Has three outcomes. With no "message" field in DataArea, it returns DataArea itself. With a
	/// message and responseCode "200", it returns the whole parsed reply rather than DataArea. With
	/// a message and any other code, it returns null, and callers treat null as failure.
	/// </summary>
	public static JsonData GetError(string json,RequestID id=RequestID.None)
	{
		JsonData totaldata = JsonMapper.ToObject(json);

		JsonData data = totaldata.GetValue("DataArea");

		if(data.GetValue("message")!=null)
		{
			UnityEngine.Debug.LogError("error responseCode:" + data.GetValue("responseCode"));

			// The CombineTips notification for a video request is sent whenever a message is
			// present, even when the code is "200".
			if (id == RequestID.GetVideoURL)
			{
				Notifications.SendNotification("CombineTips");
			}

			if ((string)data.GetValue("responseCode") == "200")
			{
				return totaldata;
			}

			return null;
		}

		return data;
	}

	public static void WorkNumBindLogin(string json)
	{
		JsonData totaldata = JsonMapper.ToObject(json);

		JsonData data = totaldata.GetValue("DataArea");
	}

	/// <summary>
	/// Merges a playback URL reply into DataMgr.playInfo and starts playback. The bitrate step
	/// normally stored that PlayInfo, and a new one is created if none exists.
	/// </summary>
	public static void GetVideo(string json, params object[] data)
	{
		var result = GetError(json, RequestID.GetVideoURL);

		if(result==null)
		{
			return;
		}

		string url  =(string) result.GetValue("url");

		// The item counts as free when subFlag is missing or equals "0". freeTime is read only for
		// items that are not free.
		bool isfree = result.GetValue("subFlag") == null || result.GetValue("subFlag").ToString().CompareTo("0") == 0;

		int freetime = isfree ? 0 : int.Parse(result.GetValue("freeTime").ToString());

		string token = result.GetValue("token").ToString();

		DataMgr.playInfo = (DataMgr.playInfo ?? new PlayInfo()).AddInfo(token,isfree, freetime, url);

		// A positive jumpTime asks to resume. It is replaced by the current player position, so
		// the new stream continues where the old one was.
		if (DataMgr.playInfo.jumpTime > 0f)
		{
			DataMgr.playInfo.jumpTime = DevideScreenPlayer.Ins.player.Control.GetCurrentTimeMs();
		}

		// If playType is missing or is not a number, the parse is skipped and CurrentVideoType
		// keeps its earlier value.
		try
		{
			int videotype = int.Parse(result.GetValue("playType").ToString());

			DevideScreenPlayer.Ins.CurrentVideoType = (DevideScreenPlayer.VideoType)videotype;
		}
		catch { }

		// A VR image plays its URL only when it is free. Otherwise the background step is left to
		// whoever listens for ImageBGMPlay.
		if (DevideScreenPlayer.Ins.CurrentVideoType == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE)
		{
			if (isfree)
			{
				DevideScreenPlayer.Ins.Play(url);

				DataMgr.playInfo.jumpTime = 0f;
			}

			// A paid image on a device with no SN code asks the user to bind first. Every other
			// image case sends ImageBGMPlay with the free flag.
			if (string.IsNullOrEmpty(DataMgr.userInfo.SnCode) && !isfree)
			{
				Notifications.SendNotification("CombineTips");
			}
			else
			{
				Notifications.SendNotification("ImageBGMPlay",isfree);
			}
		}
		else
		{
			// Video seeks only after Play has been called, and jumpTime is then reset so a later
			// request starts from zero.
			DevideScreenPlayer.Ins.Play(url);
			
			if (DataMgr.playInfo.jumpTime > 0f)
			{
				DevideScreenPlayer.Ins.SetJumpTime(DataMgr.playInfo.jumpTime);
			}

			DataMgr.playInfo.jumpTime = 0f;
		}

		Notifications.SendNotification("PlayInfoUpdate");
	}

	private static void Report_Resume_Point(string json)
	{
		JsonData totaldata = JsonMapper.ToObject(json);

		JsonData data = totaldata.GetValue("DataArea");
	}

	private static void Get_searchmovieInfo(string json)
	{
		var result = GetError(json);
	}

	private static void Get_TypehmovieInfo(string json)
	{
		var result = GetError(json);
	}

	private static void Get_Search(string json)
	{
		UnityEngine.Debug.LogError(json);

		var result = GetError(json);
	}

	private static void Findmybookmark(string json)
	{
		var result = GetError(json);
	}

	private static void Save_Survey_User(string json)
	{
		JsonData totaldata = JsonMapper.ToObject(json);

		JsonData data = totaldata.GetValue("DataArea");
	}

	/// <summary>
	/// An empty reply is taken as a failed location lookup and shows a tip. A reply that cannot be
	/// parsed is only logged, and loginInfo keeps its city.
	/// </summary>
	public static void GetCity(string json)
    {
		if (string.IsNullOrEmpty(json))
        {

			TipsFrame.Ins.SetRectTips(true, "当前定位失败,请检查网络", "温馨提示", "确定", "取消", "确定");
			return;
        }

		try
        {
			JsonData info = JsonMapper.ToObject(json);
			DataMgr.loginInfo.UpdateCity(info);
		}
		catch
        {
			UnityEngine.Debug.LogError(json);
        }
    }

	public static void GetCityInfo(string json)
    {
		DataMgr.loginInfo.LoadNetJson(json);
    }

	/// <summary>
	/// CPUOK becomes true only for responseCode "200". When DataArea is absent, the flag is left
	/// unchanged.
	/// </summary>
	public static void CpuCalidate(string json)
    {
		JsonData data = JsonMapper.ToObject(json).GetValue("DataArea");

        if (data !=null)
        {
			HardwareFrame.CPUOK = data.GetValue("responseCode").ToString().CompareTo("200")==0;
		}
    }

	public static void Feedback(string json)
    {
		JsonData data = JsonMapper.ToObject(json).GetValue("DataArea");

		if (data != null)
		{
			if (data.GetValue("responseCode").ToString().CompareTo("200") == 0)
			{
				// Both outcomes close the feedback frame when the tip is confirmed, but only if
				// UpLoadErrorFrame is still the current frame.
				TipsFrame.Ins.SetRectTips(
					true, "感谢您的反馈，我们将及时处理",
					"温馨提示",
					"确定",
					"取消",
					"确定",
					null, null, null,
					() =>
					{
						if(FrameMgr.GetCurrentFrame().Equals(FrameMgr.GetFrame("UpLoadErrorFrame")))
                        {
							FrameMgr.DeactiveFrame();
						}
					}
					);
			}
			else
			{
				// On failure the server's own message is shown in place of the thank-you text.
				TipsFrame.Ins.SetRectTips(
					true, 
					data.GetValue("message").ToString(),
					"温馨提示",
					"确定",
					"取消",
					"确定",
					null, null, null,
					() =>
					{
						if (FrameMgr.GetCurrentFrame().Equals(FrameMgr.GetFrame("UpLoadErrorFrame")))
						{
							FrameMgr.DeactiveFrame();
						}
					});
			}
		}
	}

	/// <summary>
	/// Expects data[0] to hold the sub id and data[1] the base URL. It picks a bitrate and then
	/// requests the playback URL with that format appended.
	/// </summary>
	public static void GetVRplayBitrate(string json,params object[] data)
	{
		string subid = (string)data[0];
		string url = (string)data[1];

		JsonData dataArea = JsonMapper.ToObject(json).GetValue("DataArea");

		UnityEngine.Debug.LogError(json);

		if (dataArea.GetValue("supportRates") != null)
		{
			// Replaces DataMgr.playInfo with a new object built from the supported and movie
			// rates. GetVideo later adds the token and URL to this object.
			DataMgr.playInfo =new PlayInfo(dataArea.GetValue("supportRates"), dataArea.GetValue("moiveRates"));

			// The first supported rate is used. For example, rates ["HD","SD"] give currentRate
			// "HD" and the URL base + "&format=HD".
			if (DataMgr.playInfo.supportRates.Count != 0)
			{
				DataMgr.playInfo.currentRate = DataMgr.playInfo.supportRates[0];
				ClientCommond.GetVideoURL(url + "&format=" + DataMgr.playInfo.supportRates[0]);
				return;
			}
		}

		// Used when supportRates is missing or empty. It falls back to a plain PlayInfo and "SD",
		// giving base + "&format=SD".
		DataMgr.playInfo = new PlayInfo();
		DataMgr.playInfo.currentRate = "SD";
		ClientCommond.GetVideoURL(url + "&format=SD");
	}

	#region NMS


	public static void NMS_Login(string json, string _url)
    {
		// NMS replies carry "code" at the top level rather than under DataArea.
		if(((JsonMapper.ToObject(json)).GetValue("code").ToString().CompareTo("200") == 0))
        {
			// After the NMS login succeeds, it marks the state and at once sends a watch-record
			// call with id "-1".
			ClientCommond.LoginNMS = ClientCommond.LoginState.LoginNMS;
			ClientCommond.NMS_SetWatchRecordExt("-1", "推荐");
		}
	}

	public static void NMS_Play(string json, string _url)
	{
		JsonData totaldata = JsonMapper.ToObject(json);
		// token2 is set to the "data" field on success and to "" otherwise, so a failed call
		// clears any earlier token.
		if (((totaldata.GetValue("code").ToString().CompareTo("200") == 0)))
		{
			DataMgr.playInfo.token2=totaldata.GetValue("data").ToString();
		}
		else
        {
			DataMgr.playInfo.token2 = "";
		}
	}

	public static void NMS_PlayEnd(string json, string _url)
	{
	}

	public static void NMS_Watch(string json)
	{
	}

    #endregion
    /// <summary>
    /// The password is derived from the server time by LoginData.GetPassword. The MAC address is
    /// used as the device id, mac and user name. The serial number comes from the "SNCocde" pref
    /// that Login writes.
    /// </summary>
    public static void GetLoignTime(string json)
	{
		JsonData result = GetError(json);

		string mac = LoginData.GetMacAddress();

		DataMgr.loginInfo.loginTime= result.GetValue("time").ToString();

		string SN = PlayerPrefs.GetString("SNCocde")??"";

		string loginUrl = string.Format("{0}json_user_logon&apk_version={1}&device_id=DeviceId_{2}&device_type={3}&mac={4}&password={5}&serial_num={6}&user_name={7}",
				ClientCommond.Host, LoginData.GetPackageName() + "|" + LoginData.GetVersion(), mac, LoginData.GetDeviceType(), mac, LoginData.GetPassword(DataMgr.loginInfo.loginTime), SN, mac);

		ClientCommond.Login(loginUrl);
	}

    public static void SendPhoneNumber(string json)
    {
		JsonData data = JsonMapper.ToObject(json).GetValue("DataArea");

		if(data.GetValue("responseCode").ToString().CompareTo("200")==0)
        {
			TipsFrame.Ins.SetFlowTips("短信已发送");
        }
	}

	/// <summary>
	/// Logs in with a phone number. loginTime, phoneNumber and UserCode come from the reply, and
	/// UserCode is then sent as user_name. serial_num is a fixed literal here rather than the saved
	/// SN code.
	/// </summary>
	public static void PhoneNumberLogin(string json)
	{
		JsonData result = GetError(json);

		if (result == null)
		{
			return;
		}

		string mac = LoginData.GetMacAddress();

		DataMgr.loginInfo.loginTime = result.GetValue("LoginTime").ToString();
		DataMgr.loginInfo.phoneNumber = result.GetValue("phoneNumber").ToString();
		DataMgr.userInfo.UserCode= result.GetValue("userCode").ToString();

		string loginUrl = string.Format("{0}json_user_logon&apk_version={1}&device_id=DeviceId_{2}&device_type={3}&mac={4}&password={5}&serial_num=15000709110000000067&user_name={6}",
				ClientCommond.Host, LoginData.GetPackageName() + "|" + LoginData.GetVersion(), mac, LoginData.GetDeviceType(), mac, LoginData.GetPassword(DataMgr.loginInfo.loginTime), DataMgr.userInfo.UserCode);

		ClientCommond.Login(loginUrl);
	}

	/// <summary>
	/// Login reparses the same JSON and applies the user info on its own. The bind tip and
	/// OTTCombineSuccess follow only when GetError did not return null.
	/// </summary>
	public static void OTTCombine(string json)
	{
		JsonData data = GetError(json);

		Login(json);

		if (data != null)
		{
			TipsFrame.Ins.SetFlowTips("绑定成功");
			Notifications.SendNotification("OTTCombineSuccess");
		}
	}


	public static void Login(string json)
	{
		JsonData data = GetError(json);

		if (data != null)
		{
			DataMgr.loginInfo.loginStatus = LoginInfo.LoginStatus.NetWorkLoginIn;

			JsonData userInfoJson = data.GetValue("UserInfo");

			DataMgr.userInfo.UserCode = userInfoJson.GetValue("userCode").ToString();
			// A missing snCode becomes "", so SnCode is never null after a login.
			DataMgr.userInfo.SnCode = (userInfoJson.GetValue("snCode")??(JsonData)"").ToString();
			DataMgr.userInfo.UserName = userInfoJson.GetValue("userName").ToString();

			// The SN code is saved under the key "SNCocde" so the next GetLoignTime can send it as
			// serial_num.
			PlayerPrefs.SetString("SNCocde", DataMgr.userInfo.SnCode);

			// The follow-up requests start only after UserCode is set, because they carry it.
			ClientCommond.Getmyplay(1, null, DataMgr.userInfo.UserCode, "OTT");
			ClientCommond.Getmybookmark(1, null, DataMgr.userInfo.UserCode, "OTT");
			ClientCommond.GetSearchList();

            ClientCommond.NMS_GetUserInfo(DataMgr.userInfo.SnCode);
            Notifications.SendNotification("LoginSuccess", json);
		}
	}

	/// <summary>
	/// Handles the entry-point reply. It saves the server address and city to prefs, resets
	/// DataMgr, stores the root ids, and then sends the first batch of requests.
	/// </summary>
	public static void GetAsgInfo(string json)
	{
		JsonData data = GetError(json);

		if (data != null)
		{
			// The prefs are written from loginInfo before DataMgr.Clear runs.
			PlayerPrefs.SetString("IPAndPort", $"{ClientCommond.IP}:{ClientCommond.Port}");
			PlayerPrefs.SetString("CityCode", DataMgr.loginInfo.citycode);
			PlayerPrefs.SetString("Province", DataMgr.loginInfo.province);
			PlayerPrefs.SetString("City", DataMgr.loginInfo.city);

			PlayerPrefs.Save();

			DataMgr.Clear();

			DataMgr.loginInfo.loginStatus = LoginInfo.LoginStatus.NetWorkGetAsgInfo;
			DataMgr.loginInfo.MovieRootId = (string)data.GetValue("movieRootId");
			DataMgr.loginInfo.LivetvRootId = (string)data.GetValue("livetvRootId");
			// findRootId is optional and becomes "" when absent. movieRootId must hold an integer,
			// since it is passed to int.Parse for the GetAssociated and GetTree requests below.
			DataMgr.loginInfo.FindRootId = (data.GetValue("findRootId") == null) ? "" : ((string)data.GetValue("findRootId"));
			DataMgr.loginInfo.Reserved = data.GetValue("Reserved").ToString();

			if (Application.platform == RuntimePlatform.Android)
			{
				string model = SystemInfo.deviceModel;

				// Trims a suffix in brackets and then removes spaces. For example, "Box X1 (A)"
				// becomes "Box X1" and then "BoxX1" before the CPU check.
				if (model.Contains("("))
				{
					model = model.Split('(')[0].TrimEnd();
				}

				ClientCommond.CpuCalidate(model.Replace(" ", ""), AndroidFunc.Ins.GetCpuType());
			}

			ClientCommond.GetLoginTime( string.Format("{0}json_get_logon_time&user_name={1}", ClientCommond.Host,LoginData.GetMacAddress()));
			ClientCommond.GetNormalList(string.Format("{0}json_get_channel&service_code=OTT&channel_type=1&user_code={1}", ClientCommond.Host, DataMgr.userInfo.UserCode), null);

			//关联内容
			ClientCommond.GetAssociated(int.Parse(DataMgr.loginInfo.MovieRootId), 1, null, 1, null, 0, "OTT", null);

			//下钻节点-所有分类
			ClientCommond.GetTree(int.Parse(DataMgr.loginInfo.MovieRootId), null, null, 1, null, 0, "OTT", null, null);

			ClientCommond.Get3DTree();

			ClientCommond.GetFindData();

			ClientCommond.GetWeekRank();

			// Each address is split on ':' into host and port. For example, "h:9000" gives "h" and
			// "9000".
			JsonData IP_Port = data.GetValue("nmsInterfaceAdd");
			if (IP_Port != null)
			{
				string[] info = IP_Port.ToString().Split(':');
				ClientCommond.NMSIP = info[0];
				ClientCommond.NMSPort = info[1];
			}

			JsonData watchRecordAdd = data.GetValue("watchRecordAdd");
			if (watchRecordAdd != null)
			{
				string[] info = watchRecordAdd.ToString().Split(':');
				ClientCommond.NNGINXIP = info[0];
				ClientCommond.NNGINXPort = info[1];
			}

			JsonData recordReportAddr = data.GetValue("watchRecordReportAddr");
			if (recordReportAddr != null)
			{
				ClientCommond.LocalRecordUrl = recordReportAddr.ToString();
			}
		}
	}

	/// <summary>
	/// A successful unbind clears the SN code in memory and in prefs, so the next logon URL sends
	/// an empty serial_num.
	/// </summary>
	public static void CancelBindNoLimit(string json)
	{
		JsonData data = JsonMapper.ToObject(json).GetValue("DataArea");

		if (data.GetValue("responseCode").ToString().CompareTo("200") == 0)
		{
			TipsFrame.Ins.SetFlowTips("解绑成功");
			DataMgr.userInfo.SnCode = "";
			PlayerPrefs.DeleteKey("SNCocde");
			PlayerPrefs.Save();
			Notifications.SendNotification("FreeCombine");
		}
		else
		{
			TipsFrame.Ins.SetFlowTips("解绑失败");
		}
	}

	/// <summary>
	/// param[0] is the node id and is used both as the proxy key and as the notification payload.
	/// Without a param, the reply is dropped.
	/// </summary>
	public static void GetAssociated(string json, params object[] param)
	{
		JsonData data = GetError(json);

		if (data != null && param.Length != 0)
		{
			DataMgr.GetProxy(param[0].ToString()).AddOrUpdateDatas(param[0].ToString(), data.GetValue("NodeInfo"));
			Notifications.SendNotification("VideoDataUpdate", param[0].ToString());
		}
	}

	//<summary>
	//获取节点下的全部分类（下钻2层）
	//</summary>
	//<param name="json"></param>
	//<param name="param"></param>
	public static void GetTree(string json, params object[] param)
	{
		JsonData result = GetError(json);

		if (result != null && param.Length != 0)
		{
			// A tree for the movie root feeds the header titles. Any other node's tree is stored
			// under its own id.
			if (param[0].ToString().CompareTo(DataMgr.loginInfo.MovieRootId) == 0)
			{
				HeadTitleInfo.UpdateInfo(result, false);
			}
			else
			{
				DataMgr.GetProxy(param[0].ToString()).AddOrUpdateDatas(param[0].ToString(), result.GetValue("NodeInfo"));
				Notifications.SendNotification("VideoDataUpdate", param[0].ToString());
			}
		}
	}

	public static void GetNormalList(string json, params object[] data)
	{
		var result = GetError(json);

		if (result != null)
		{
			DataMgr.GetProxy("NormalVideo").AddOrUpdateDatas("NormalVideo", result.GetValue("ListOfData"));
			Notifications.SendNotification("VideoDataUpdate", "NormalVideo");
		}
	}

	private static void Getmybookmark(string json)
	{
		var result = GetError(json);

		if (result != null)
		{
			var proxy = (BookMarkProxy)DataMgr.GetProxy("BookMark");
			// Bookmarks and history are cleared before adding, so each reply replaces the whole
			// list. Other proxies merge by key.
			proxy.Clear();
			proxy.AddOrUpdateDatas("BookMark", result.GetValue("ListOfBookmark"));
			Notifications.SendNotification("VideoDataUpdate", "BookMark");
		}
	}

	private static void Getmyplay(string json)
	{
		var result = GetError(json);

		if (result != null)
		{
			var proxy = (HistoryProxy)DataMgr.GetProxy("History");
			proxy.Clear();
			proxy.AddOrUpdateDatas("History", result.GetValue("ListOfMyPlayInfo"));
			Notifications.SendNotification("VideoDataUpdate", "History");
		}

	}

	private static void Isbookmark(string json, params object[] datas)
	{
		// datas[0] is the node id and datas[1] tells whether this was a cancel request.
		string id = (string)datas[0];
		bool cancel = (bool)datas[1];

		JsonData data = JsonMapper.ToObject(json).GetValue("DataArea");

		if (data != null)
		{
			if (data.GetValue("responseCode").ToString().CompareTo("200") == 0)
			{
				if (cancel)
				{
					((BookMarkProxy)DataMgr.GetProxy("BookMark")).Remove(id);
					TipsFrame.Ins.SetSaveTips("取消收藏成功", true);
				}
				else
				{
					((BookMarkProxy)DataMgr.GetProxy("BookMark")).AddSingleData(id);
					TipsFrame.Ins.SetSaveTips("收藏成功", true);
				}
			}
			else
			{
				// A refused request fetches the list again, so it follows what the server holds.
				if (cancel)
				{
					((BookMarkProxy)DataMgr.GetProxy("BookMark")).AddSingleData(id);
					TipsFrame.Ins.SetSaveTips("取消收藏失败", false);
				}
				else
				{
					((BookMarkProxy)DataMgr.GetProxy("BookMark")).AddSingleData(id);
					TipsFrame.Ins.SetSaveTips("收藏失败", false);
				}
			}
		}
	}

	/// <summary>
	/// The dispatcher passes the extra-values array as obj, and it is not read. The same MovieInfo
	/// node is stored in two proxies under the keys "ProjectionScreen" and "MoviewInfo", spelled as
	/// they stand.
	/// </summary>
	private static void Get_movieInfo(string json, object obj)
	{
		var result = GetError(json);

		if (result != null)
		{
			JsonData data = result.GetValue("MovieInfo");

			var proxy = (ProjectionScreenProxy)DataMgr.GetProxy("ProjectionScreen");
			proxy.AddOrUpdateSingleData("ProjectionScreen", data);

			var proxy2 = (MovieInfoProxy)DataMgr.GetProxy("MoviewInfo");
			proxy2.AddOrUpdateSingleData("MoviewInfo", data);
		}
	}

	/// <summary>
	/// data[0] names the proxy that receives the list. No notification is sent, so views must read
	/// it when they need it.
	/// </summary>
	public static void GetRecommend(string json, params object[] data)
	{
		var result = GetError(json);

		if (result != null)
		{
			string datakey = data[0].ToString();
			var proxy = DataMgr.GetProxy(datakey);
			proxy.AddOrUpdateDatas(datakey, result.GetValue("ListOfSearchMovie"));
		}
	}

	public static void GetAuthology(string json, params object[] data)
	{
		var result = GetError(json);
		if (result != null)
		{
			string datakey = data[0].ToString();

			// The key is registered with AuthologyProxy before GetProxy is called for the same
			// key.
			AuthologyProxy.AddAuthologyId(datakey);

			var proxy = DataMgr.GetProxy(datakey);
			proxy.AddOrUpdateDatas(datakey, result.GetValue("ListOfSearchMovie"));

			Notifications.SendNotification("AuthologyDataUpdate", datakey);
		}
	}

	//读取3D Tree

	public static void Get3Dtree(string json)
	{
		var result = GetError(json);

		if (result != null)
		{
			V3DTreeProxy.AddNodes(result);
		}
	}

	public static void GetFindData(string json)
	{
		var result = GetError(json);

		if (result != null)
		{
			FindProxy.AddNodes(result);
		}
	}

	public static void GetWeekRank(string json)
	{
		var result = GetError(json);

		if (result != null)
		{
			var proxy = DataMgr.GetProxy("WeekRank");
			proxy.AddOrUpdateDatas("WeekRank", result.GetValue("ListOfSearchMovie"));
			Notifications.SendNotification("WeekRankDataUpdate");
		}
	}

	public static void GetLoveRank(string json)
	{
		var result = GetError(json);

		if (result != null)
		{
			var proxy = DataMgr.GetProxy("LoveRank");
			proxy.AddOrUpdateDatas("LoveRank", result.GetValue("NodeInfo"));
			Notifications.SendNotification("LoveRankDataUpdate");
		}
	}



	/// <summary>
	/// Adds the reply to the "SearchList" proxy and announces SearchListUpdate.
	/// </summary>
	public static void GetSearchList(string json)
	{
		var result = GetError(json);

		if (result != null)
		{
			// SearchAllNode clears the list before asking its three roots, so each reply adds to it.
			var proxy = DataMgr.GetProxy("SearchList");
			proxy.AddOrUpdateDatas("SearchList", result.GetValue("ListOfSearchMovie"));
			Notifications.SendNotification("SearchListUpdate");
		}
	}

	/// <summary>
	/// Tags go to the static TagProxy rather than to a DataMgr proxy.
	/// </summary>
	public static void GetLabelList(string json)
	{
		var result = GetError(json);

		if (result != null)
		{
			TagProxy.AddOrUpdateTags(result.GetValue("ListOfTag"));
			Notifications.SendNotification("LabelListUpdate");
		}
	}

	/// <summary>
	/// Values are explicit integers, so existing members keep their numbers when members are added.
	/// </summary>
	public enum RequestID : int
	{
		None = 0,
		GetLoginTime=1,//GetLoginTime
		Login = 2,//json_user_logon
		OTTCombine = 3,//ott_base_combine
		WorkNumBindLogin = 4,//一键登录
		GetTree = 5,////获取节点下的全部分类（下钻2层）
		GetAssociated = 6,//获取节点关联内容
		Getmybookmark = 7,//我的收藏列表
		Findmybookmark = 8,//查询单个节点的收藏状态
		Isbookmark = 9,//收藏-取消收藏
		Getmyplay = 10,//我的播放记录列表
		Report_resume_point = 11,//播放断点上报
		Save_Survey_User = 12,//上报软件日志
		Get_movieInfo = 13,//获取节点详细信息
		Get_SearchmovieInfo = 14,//节点搜索
		Get_TypehmovieInfo = 15,//分类型查询媒体
		Search = 16,//模糊搜索
		GetAsgInfo = 17,//校验版本，获取栏目ID，获取部标节点地址等信息
		GetVideoURL = 18,//获取媒体链接
		GetRecommend = 19,//个性化推荐列表查询
		GetNormalList = 20,
		SetWatchRecordExt = 21,
		GetAuthology = 22,
		Get3DTree = 23,
		GetFindData = 24,
		CancelBindNoLimit = 25,
		GetWeekRank = 26,
		GetLabelList = 27,
		CpuCalidate = 28,
		Feedback = 29,
		GetVRplayBitrate = 30,
		SendPhoneNumber = 31,
		PhoneNumberLogin = 32,
		GetCity = 33,
		GetCityInfo = 34,
        PlayEndUpLoad = 35,
		NMS_Login=36,
		NMS_Play = 37,
		NMS_PlayEnd = 38,
		NMS_Watch =39,

	}
}
