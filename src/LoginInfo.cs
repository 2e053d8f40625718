/*
 * Tracks the login flow's network status and picks the server for the user's city. A city table is
 * loaded from a saved file or a bundled asset, and LoadNetJson replaces it when the server's
 * VersionCode differs. UpdateCity matches the reported city code against that table, points
 * ClientCommond at the matching host and port, and sets the in-service status. ChackStatus lets an
 * action proceed only when no blocking status is set, showing a tip otherwise, and ChangeStatus
 * maps request outcomes to statuses.
 */
using LitJson;
using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class LoginInfo
{
    public string asg="";              // IP:PORT
    public string citycode="";          // 城市码
    public string province="";          // 省
    public string city="";              // 市

    #region csms

    /* ---------- csms ---------- */

    public string MovieRootId;          // 点播根目录
    public string LivetvRootId;         // 直播根目录
    public string FindRootId;           // 发现根目录 (推荐以及运营位)
    public string Reserved;             // 后续扩展
    #endregion
    #region epgb
    /* ---------- epgb ---------- */

    public string loginTime;           // 异地登录时间
    public string phoneNumber;          // phone
    #endregion

    /* ---------- 内部记录 ---------- */
    public enum LoginStatus
    {
        InitNoNetWork,          //初始状态
        NetWorkSetError,        //wifi未连接
        NetWorkSetOK,           //wifi已连接
        NetWorkWaitGetCity,     //等待获取city_code
        NetWorkIsOK,            //获取city_code正常
        NetWorkIsDisConnect,    //网络断开(wifi已断开或获取不到city_code)
        NetWorkNotInService,    //不在服务范围内
        NetWorkInService,       //获取city_code正常且在服务区域内
        NetWorkWaitGetAsg,      //等待获取ASG
        NetWorkCanNotConnectServer, //无法连接服务器
        LoinInfoSyncSuccessed,  //登录信息同步成功
        NetWorkGetAsgInfo,      //获取数据
        NetWorkLoginIn,         //获取数据完毕,

    }
        /// <summary>
        /// UpdateCity and ChangeStatus write this through DataMgr.loginInfo, and ChackStatus reads
        /// it.
        /// </summary>
        public LoginStatus loginStatus;
    #region citycode_asg
    /// <summary>
    /// VersionCode of the loaded city table, which LoadNetJson compares against.
    /// </summary>
    private string jsonVersion;
    /* ---------- citycode_asg ---------- */
    private JsonData cityInfo;
    /// <summary>
    /// cityInfo must be loaded first through LoadLocalJson or LoadJson. A reply whose status is not
    /// "OK" changes nothing.
    /// </summary>
    public void UpdateCity(JsonData json)
    {
        Debug.LogError(json.ToJson());
        if (json.GetValue("status").ToString().CompareTo("OK") != 0)
            return;
       JsonData result = json.GetValue("result");
 
            citycode = result.GetValue("cityCode").ToString();
            province = result.GetValue("addressComponent").GetValue("province").ToString();
            city = result.GetValue("addressComponent").GetValue("city").ToString();

            bool found = false;
            // Each province holds a City_list. The first entry whose city_code equals citycode
            // wins and ends both loops.
            for (int i = 0; i < cityInfo.Count; i++)
            {
                if (found)
                    break;
                JsonData obj = cityInfo.GetValue(i);
                string prov = obj.GetValue("province_name").ToString();
                JsonData obi_city_list = obj.GetValue("City_list");
                for (int j = 0; j < obi_city_list.Count; j++)
                {
                    JsonData obj_citycode = obi_city_list.GetValue(j);
                    if (citycode.CompareTo(obj_citycode.GetValue("city_code").ToString()) == 0)
                    {
                        this.asg = obj_citycode.GetValue("asg").ToString();

                        // asg is expected as host:port: "host:8080" gives IP "host" and Port 8080.
                        string[] asgs = asg.Split(':');
                        //确保城市一致并且是第一次进入 需要需要重新获取ip port 信息
                        if (ClientCommond.IP == asgs[0] && ClientCommond.Port == int.Parse(asgs[1]))
                        {
                            // The same server is already set, so this returns before any status
                            // change or GetAsgInfo call.
                            return;
                        }
                        ClientCommond.IP = asgs[0];
                        ClientCommond.Port = int.Parse(asgs[1]);
                        found = true;
                        break;
                    }
                }
            }

            // Reached with found false both when no city code matched and when the list is empty, so
            // both count as out of service.
            if (found)
            {
                // Being in service starts the next step, GetAsgInfo, against the new server.
                DataMgr.loginInfo.loginStatus=LoginStatus.NetWorkInService;
                ClientCommond.GetAsgInfo();
            }
            else
            {
                DataMgr.loginInfo.loginStatus = LoginStatus.NetWorkNotInService;

                TipsFrame.Ins.SetFlowTips("当前不在可用区域", null, null, 3, TipsFrame.Mode.None);
            }
        }

    /// <summary>
    /// Replaces both the version and the table; AllList is the province list that UpdateCity walks.
    /// </summary>
    public void LoadJson(string json)
    {
        JsonData jsondata = JsonMapper.ToObject(json);
        jsonVersion = jsondata.GetValue("VersionCode").ToString();
        cityInfo= jsondata.GetValue("AllList");
    }

    public void LoadLocalJson()
    {
        // A table saved by LoadNetJson takes precedence over the bundled Resources copy.
        string path = Application.persistentDataPath + "//asglist_v2.json";
        if (File.Exists(path))
        {
            using (StreamReader sr = new StreamReader(path, Encoding.UTF8))
            {
                LoadJson(sr.ReadToEnd());
            }
        }
        else
        {
            TextAsset textAsset = Resources.Load<TextAsset>("json/asglist_v2");
            LoadJson(textAsset.text);
        }
    }

    public void LoadNetJson(string json)
    {

        JsonData jsondata = JsonMapper.ToObject(json);
        string netJsonVersion = jsondata.GetValue("VersionCode").ToString();
        // Any difference counts, not only a higher version. If nothing was loaded yet, jsonVersion
        // is null and CompareTo returns nonzero, so the table is saved and loaded.
        if(netJsonVersion.CompareTo(jsonVersion)==0)
            return;
        // Saved before loading, so the next LoadLocalJson starts from this version.
        Write("asglist_v2.json", json);
        LoadJson(json);
    }

    public void Write(string name,string content)
    {
        // false makes the writer overwrite an existing file instead of appending to it.
        StreamWriter sw = new StreamWriter(Application.persistentDataPath + "//" + name, false);
        sw.Write(content);
        sw.Close();
        sw.Dispose();
    }
    #endregion
    /// <summary>
    /// Returns false, with a tip, for six statuses. Every other status, including InitNoNetWork and
    /// NetWorkCanNotConnectServer, returns true.
    /// </summary>
    public bool ChackStatus()
    {
        if (loginStatus == LoginStatus.NetWorkSetError)
        {
            TipsFrame.Ins.SetFlowTips("连接wifi后重试", null, null, -1, TipsFrame.Mode.None);
            return false;
        }
        if (loginStatus == LoginStatus.NetWorkWaitGetCity)
        {
            TipsFrame.Ins.SetFlowTips("正在寻找服务器", null, null, 3, TipsFrame.Mode.None);
            return false;
        }

        if (loginStatus == LoginStatus.NetWorkIsDisConnect)
        {
            // The message depends on whether the last reachability was the local-area network.
            string content = AppConst.lastStatus == NetworkReachability.ReachableViaLocalAreaNetwork ? "网络连接异常,请联系客服" : "wifi已断开";
            TipsFrame.Ins.SetFlowTips(content, null, null, -1, TipsFrame.Mode.None);
            return false;
        }
        if (loginStatus == LoginStatus.NetWorkNotInService)
        {
            TipsFrame.Ins.SetFlowTips("当前不在可用区域", null, null, 3, TipsFrame.Mode.None);
            return false;
        }

        if (loginStatus == LoginStatus.NetWorkWaitGetAsg)
        {
            TipsFrame.Ins.SetFlowTips("正在连接服务器", null, null, 3, TipsFrame.Mode.None);
            return false;
        }
        if (loginStatus == LoginStatus.NetWorkGetAsgInfo)
        {
            TipsFrame.Ins.SetFlowTips("正在加载数据", null, null, 3, TipsFrame.Mode.None);
            return false;
        }
        return true;
    }


    /// <summary>
    /// Only the listed request ids change the status; a failed Login, for instance, leaves it as it
    /// was.
    /// </summary>
    public void ChangeStatus(ClientInvoked.RequestID id, bool connect)
    {
        if (connect)
        {
            if (id == ClientInvoked.RequestID.GetCity)
            {
                DataMgr.loginInfo.loginStatus = LoginStatus.NetWorkIsOK;
            }
            else if (id == ClientInvoked.RequestID.GetAsgInfo)
            {
                DataMgr.loginInfo.loginStatus = LoginStatus.NetWorkCanNotConnectServer;
            }
            else if (id == ClientInvoked.RequestID.Login)
            {
                DataMgr.loginInfo.loginStatus = LoginStatus.NetWorkLoginIn;
            }

        }
        else
        {
            if (id == ClientInvoked.RequestID.GetCity)
            {
                DataMgr.loginInfo.loginStatus = LoginStatus.NetWorkIsDisConnect;
            }
            else if (id == ClientInvoked.RequestID.GetAsgInfo)
            {
                DataMgr.loginInfo.loginStatus = LoginStatus.NetWorkCanNotConnectServer;
            }
            
        }
    }
}
