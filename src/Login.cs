/*
 * A phone-number login panel. Edits to either input re-check the login button, the code button
 * checks the number, sends it through ClientCommond and starts a 60-second countdown that Update
 * ticks and shows, and the login button sends the number with the code. Login results come back as
 * the "LoginSuccess" notification registered in Listeners; each one stores the typed number in
 * DataMgr.userInfo, and the second one closes the frame.
 */
using LitJson;
using System.Timers;
using UnityEngine;
using UnityEngine.UI;

public class Login : BaseFrame
{
    string code_return = "";
    public GameObject Game;
    private void Start()
    {
        base.BaseStart();
        SetButtons();
    }
    public InputField Input_PhoneNum, Input_CheckCode;
    public Button Btn_Back, Btn_Code, Btn_Login;
    public Text Txt_CodeTimer;

    /// <summary>
    /// Seconds left before another code can be requested; Update only counts while it is above
    /// zero.
    /// </summary>
    private float timer;
    /// <summary>
    /// Counts "LoginSuccess" notifications down from 1, so the frame closes on the second one (1 to
    /// 0, then 0 to -1).
    /// </summary>
    private int close = 1;
    private void Update()
    {
        if (timer > 0)
        {
            timer -= Time.deltaTime;
            // Crossing below zero ends the cooldown, so the button is enabled again and its label
            // restored.
            if (timer < 0)
            {
                Btn_Code.interactable = true;
                Txt_CodeTimer.text = "获取验证码";
            }
            else
            {
                // Shows whole seconds rounded up, e.g. 59.2 seconds left shows "60s".
                Txt_CodeTimer.text = Mathf.CeilToInt(timer) + "s  ";
            }
        }
    }
    public void SetButtons()
    {
        Input_PhoneNum.onValueChanged.AddListener((str) =>
        {
            LoginBtnInteractable();
        });
        Input_CheckCode.onValueChanged.AddListener((str) =>
        {
            LoginBtnInteractable();
        });
        // Back destroys the Game object instead of going through Close.
        Btn_Back.onClick.AddListener(() => { Destroy(Game); });
        Btn_Code.onClick.AddListener(() =>
        {
            // An invalid number returns before anything is sent, so no cooldown starts.
            if (!CommonFunc.UserTelNumeIsLegal(Input_PhoneNum.text))
            {
                TipsFrame.Ins.SetFlowTips("号码不存在");
                return;
            }
            ClientCommond.SendPhoneNumber(Input_PhoneNum.text);
            Btn_Code.interactable = false;
            timer = 60;
        });
        Btn_Login.onClick.AddListener(() =>
        {
            ClientCommond.PhoneNumberLogin(Input_PhoneNum.text, Input_CheckCode.text);
        });
    }
    private void LoginBtnInteractable()
    {
        // Only the lengths are checked, 11 for the number and 6 for the code; the label is dark
        // grey when enabled and white when disabled.
        if (Input_PhoneNum.text.Length == 11 && Input_CheckCode.text.Length == 6)
        {
            Btn_Login.interactable = true;
            Btn_Login.GetComponentInChildren<Text>().color = new Color(0.2f, 0.2f, 0.2f);
        }
        else
        {
            Btn_Login.interactable = false;
            Btn_Login.GetComponentInChildren<Text>().color = new Color(1f, 1f, 1f);
        }
    }

    public override string[] Listeners()
    {
        return new string[] { "LoginSuccess" };
    }
    public override void HandleNotifications(string notificationName, params object[] data)
    {
        if (notificationName == "LoginSuccess")
        {
            close--;
            // The number is copied on every success, including the first one that does not close
            // the frame.
            DataMgr.userInfo.UserPhone = Input_PhoneNum.text;
            if (close < 0)
                Close();
        }
    }
    public override void Close()
    {
        base.Close();
    }
}
