/*
 * Toggles that either switch freely (group 0) or act as radio buttons within a group number,
 * shared through the static toggleGroup. Awake registers each grouped toggle and OnDestroy removes
 * it. In a group, setting value to true turns this member on and all others off, while setting
 * false is ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ZToggle : MonoBehaviour
{
    //分组
    public int group;
    //初始状态
    public bool start;
    //toggle的前景组件
    public Image fg;
    //表示该toggle是否为on态
    [HideInInspector]
    private bool _value;
    public bool value
    {
        get { return _value; }
        set
        {
            //无分组直接设置
            if (group == 0)
            {
                _value = value;
                // For group 0, fg must be assigned, or found by Start, before value is set.
                fg.gameObject.SetActive(value);
                return;
            }
            //toggle分组只有为非on时才能设置为on，并将组内其它成员设为off
            if (!value) return;
            toggleGroup[group].ForEach(delegate (ZToggle i) {
                bool state = i.Equals(this);
                i._value = state;
                if (i.fg == null)
                {
                    // A member whose fg isn't found yet keeps the new state in start, which its
                    // Start then shows.
                    i.start = state;
                    return;
                }
                i.fg.gameObject.SetActive(state);
            });
        }
    }

    //存储toggle分组情况
    public static Dictionary<int, List<ZToggle>> toggleGroup = new Dictionary<int, List<ZToggle>>();
    void Awake()
    {
        //设置toggle为初始态，并用toggleGroup进行toggle分组
        _value = start;
        if (fg != null)
            fg.gameObject.SetActive(start);
        if (group != 0)
        {
            if (toggleGroup.ContainsKey(group))
            {
                toggleGroup[group].Add(this);
            }
            else
            {
                List<ZToggle> t = new List<ZToggle>();
                t.Add(this);
                toggleGroup.Add(group, t);
            }
        }
    }

    //销毁时移出分组，分组中不留已销毁的toggle
    void OnDestroy()
    {
        if (group != 0)
            toggleGroup[group].Remove(this);
    }

    void Start()
    {
        //查找前景组件
        if (fg == null)
        {
            // If fg is not assigned, the first child must carry an Image.
            fg = transform.GetChild(0).GetComponent<Image>();
            fg.gameObject.SetActive(start);
        }
    }

    void Update()
    {

    }
}
