/*
 * Checks location permission and GPS state through AndroidFunc, then reads one device fix from
 * Unity's location service and sends its coordinates to a geocoder through ClientCommond.GetCity.
 * Permission results come either from CheckPermission or through GetPropertyBack, which also
 * broadcasts GetPermissionBack. When GPS is off, CheckGPSOpen falls back to server settings saved
 * in PlayerPrefs, or prompts the user to open the GPS settings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GetPosition : MonoBehaviour {

    static GetPosition ins;
    public bool HavePermission;
    bool HaveGetPosition;


    public static GetPosition Ins {
        get {
            // Creates a new GameObject holding the component on first use; nothing else assigns
            // ins.
            if (ins == null) {
                ins = (new GameObject()).AddComponent<GetPosition>();
            }
            return ins;
        }
    }

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    //获取权限
    public bool GetPermission() {
        return AndroidFunc.Ins.GetPositionPermission();
    }

    public void GetPropertyBack(bool have) {
        HavePermission = have;
        if (have) {
            CheckGPSOpen();
        }
        Notifications.SendNotification("GetPermissionBack", HavePermission);
    }

    public void CheckPermission() {
        HavePermission = Ins.GetPermission();
        // GPS is checked only while the network status is ReachableViaLocalAreaNetwork.
        if (HavePermission && AppConst.lastStatus == NetworkReachability.ReachableViaLocalAreaNetwork) {
            CheckGPSOpen();
        }
    }

    //请求打开GPS
    public void CheckGPSOpen() {
        if (AndroidFunc.Ins.GPSServerISOpen()) {
            Ins.StartGetPosition();
            return;
        }
        // Saved city fields are restored into loginInfo first. A saved host:port value sets
        // ClientCommond.IP and Port and requests server info; int.Parse throws if the part after
        // the colon is not a number.
        string str = PlayerPrefs.GetString("IPAndPort");
        DataMgr.loginInfo.citycode = PlayerPrefs.GetString("CityCode");
        DataMgr.loginInfo.province = PlayerPrefs.GetString("Province");
        DataMgr.loginInfo.city = PlayerPrefs.GetString("City");
        //尝试通过序列化数据获取服务器信息
        if (!string.IsNullOrEmpty(str)) {
            string[] strs = str.Split(':');
            ClientCommond.IP = strs[0];
            ClientCommond.Port = int.Parse(strs[1]);
            ClientCommond.GetAsgInfo();
        } else {
            // Without saved settings the user gets a prompt, and its final callback opens the GPS
            // settings.
            TipsFrame.Ins.SetRectTips(true, "当前需要使用GPS定位", "温馨提示", "确定", "取消", "确定", null, null, null, () => {
                AndroidFunc.Ins.GPSServerToOpen();
            });
        }
    }

    //查询GPS是否开启
    public bool GPSISOpen() {
        return AndroidFunc.Ins.GPSServerISOpen();
    }

    public void StartGetPosition() {
        // HaveGetPosition is set only after a usable fix, so calls made while a fix is pending can
        // start more than one coroutine.
        if (!HaveGetPosition) {
            StartCoroutine(StartGPS());
        }
    }

    IEnumerator StartGPS() {
        if (!Input.location.isEnabledByUser) {
            yield break;
        }

        Input.location.Start();
        // Waits at most 20 one-second steps for initialization to finish.
        int maxWait = 20;

        while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0) {
            yield return new WaitForSeconds(1);
            maxWait--;
        }
        if (Input.location.status == LocationServiceStatus.Initializing) {
            print("Timed out");
            Input.location.Stop();
            yield break;
        } else {
            // A coroutine that finishes waiting after another has already got a fix stops here,
            // without a second city request.
            if (HaveGetPosition) {
                yield break;
            }
            if (Input.location.status == LocationServiceStatus.Failed) {
                print("Unable to determine device location");
                Input.location.Stop();
                yield break;
            } else {
                Debug.LogError("Location: " + Input.location.lastData.latitude + " " + Input.location.lastData.longitude + " "
                    + Input.location.lastData.altitude + " " + Input.location.lastData.horizontalAccuracy + " " + Input.location.lastData.timestamp);
                // A fix of exactly 0,0 counts as no fix: no request is sent, HaveGetPosition stays
                // false and the service is left running.
                if (Input.location.lastData.latitude != 0 || Input.location.lastData.longitude != 0) {
                    ClientCommond.GetCity(string.Format("http://api.map.baidu.com/geocoder?output=json&location={0}&key=YOUR_BAIDU_MAP_KEY", Input.location.lastData.latitude + "," + Input.location.lastData.longitude));
                    HaveGetPosition = true;
                    Input.location.Stop();
                }
            }

        }
    }
}
