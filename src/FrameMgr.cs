/*
 * Static page manager. Frame caches one BaseFrame per name, loading the prefab of that name from
 * Resources under UI_Root on first request. OpenFrame is a stack whose last element is the current
 * page. ActiveFrame closes the current page without popping it and pushes the target;
 * DeactiveFrame pops the top and re-shows the page beneath. DeactiveFrameFunc is a one-shot hook
 * that replaces that re-show once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FrameMgr: MonoBehaviour
{
    public const string HomeFrame = "HomeFrame";
    public const string DetailVideoFrame = "DetailVideoFrame";
    public const string FullScreenFrame = "FullScreenFrame";
    public const string ImageFullScreenFrame = "ImageFullScreenFrame";
    public const string TitleFrame = "TitleFrame";
    public const string MineListFrame = "MineListFrame";
    public const string UpLoadErrorFrame = "UpLoadErrorFrame";
    public const string TipsFrame = "TipsFrame";
    public const string TeachPayFrame= "TeachPayFrame";
    public const string AndroidScanningCode= "AndroidScanningCode";
    public const string ChangeAsgFrame = "ChangeAsgFrame";
    public const string History = "History";
    public const string MyFavorite = "MyFavorite";
    public const string HardwareFrame = "HardwareFrame";
    public const string TwoScreenStudy  = "TwoScreenStudy";
    public const string Find = "FindFrame";
    public const string IMAXFrame = "IMAXFrame";
    public const string Searchs = "Searchs";
    public const string Login = "Login";
    public const string Subject = "Subject";
    public const string Labels = "Labels";
    public const string AllCheck = "AllCheck";
    public const string RotationAnimationFrame = "RotationAnimationFrame";
    public const string FirstTeachFrame= "FirstTeachFrame";

    public static Dictionary<string, BaseFrame> Frame = new Dictionary<string, BaseFrame>();
    public static List<BaseFrame> OpenFrame = new List<BaseFrame>();
    public static bool CloseLast = false;

    //有些界面需要关闭后额外的动作  比如新手引导
    public static Action DeactiveFrameFunc;

    public static void AddFrame(BaseFrame frame)
    {
        // Dictionary.Add throws if a frame with the same name is already cached.
        Frame.Add(frame.Name, frame);
    }

    public static BaseFrame GetFrame(string name)
    {
        if (!Frame.ContainsKey(name))
        {
            // The name serves as both the Resources path and the cache key.
            Frame.Add(name, LoadObject(name));
        }
        return Frame[name];
    }

    public static BaseFrame GetCurrentFrame()
    {
        if (OpenFrame.Count == 0)
        {
            return null;
        }
        return OpenFrame[OpenFrame.Count - 1];
    }

    public static int OpenCount()
    {
        return OpenFrame.Count;
    }

    public static void CloseCurrent()
    {
        BaseFrame frame = GetCurrentFrame();
        if (frame != null)
        {
            // Sets CloseLast and closes the top page but leaves it on the stack.
            CloseLast = true;
            frame.Close();
        }
    }

    public static void ActiveFrame(string name, bool closeLast = true, params object[] data)
    {
        // The page is closed but not popped, so DeactiveFrame can bring it back.
        if(closeLast)
            GetCurrentFrame()?.Close();

        BaseFrame frame = GetFrame(name);
        // A page appears on the stack at most once, so opening one already listed moves it to the
        // top. Example: [Home, Detail] followed by ActiveFrame(Home) gives [Detail, Home], and
        // DeactiveFrame would then re-show Detail.
        if (OpenFrame.Contains(frame))
        {
            OpenFrame.Remove(frame);
        }
        OpenFrame.Add(frame);
        frame.Active(data);
    }

    /// <summary>
    /// Pops and hides the current frame, then re-shows the one beneath it, if any, with no data.
    /// </summary>
    public static void DeactiveFrame()
    {
        BaseFrame frame = GetCurrentFrame();
        if(frame != null)
        {
            OpenFrame.Remove(frame);
            frame.Close();
        }
        if(DeactiveFrameFunc != null)
        {
            // The hook is cleared after it runs, and on this call the page beneath stays hidden.
            DeactiveFrameFunc();
            DeactiveFrameFunc = null;
            return;
        }

        frame = GetCurrentFrame();
        frame?.Active();
    }

    public static BaseFrame LoadObject(string name)
    {
        GameObject obj = Resources.Load<GameObject>(name);
        BaseFrame instance = GameObject.Instantiate<GameObject>(obj, UI_Root.Ins.transform).GetComponent<BaseFrame>();
        // Each page prefab needs a Canvas and a BaseFrame on its root.
        instance.GetComponent<Canvas>().worldCamera = UI_Root.Ins.UICamera;
        instance.Name = name;
        return instance;
    }
}
