/*
 * Base class for the pages that FrameMgr shows and hides. Active stores the passed data and shows
 * the object. Loaded is the hook subclasses fill in: it runs from BaseStart, which subclasses call
 * in Start, and then on each later Active.
 */
using UnityEngine;

/// <summary>
/// 页面基类
/// 各个页面的重载跟UI相关的方法，不要去写在页面上，方便页面之间的切换
/// </summary>
public class BaseFrame : Listener 
{
    protected bool FitScreen = false;

    /// <summary>
    /// Stays false until BaseStart runs, so Active does not call Loaded before Start has.
    /// </summary>
    private bool start = false;

    public object[] data;
    protected bool UseTweenAlpha = true;
    protected CanvasTweenAlpha canvasTweenAlpha;
    

    //激活资源
    public virtual void Active(params object[] data)
    {
        this.data = data;

        gameObject.SetActive(true);

        if(start)
        {
            Loaded();
        }
    }
    public virtual void Loaded()
    {
       
    }
    //注册资源
    public virtual void Regester()
    {
        gameObject.SetActive(false);

        __Init();
    }

    public virtual void Refresh()
    {
    }

    //关闭资源
    public virtual void Close()
    {
        gameObject.SetActive(false);
    }

    public void Addlistener()
    {
        UIEventListener[] btns = transform.GetComponentsInChildren<UIEventListener>(true);
        foreach (var item in btns)
        {
            item.AddBoxCllider();
        }
    }

    public void BaseStart()
    {
        start = true;
        __Init();
        canvasTweenAlpha = GetComponent<CanvasTweenAlpha>();
        Loaded();
    }
}
