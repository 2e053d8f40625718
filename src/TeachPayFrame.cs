/*
 * Pages a carousel of four pages, each 795 wide, and keeps a row of toggles in step with the page
 * shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TeachPayFrame : BaseFrame
{
    /// <summary>
    /// 轮子
    /// </summary>
    public ScrollUnlimit2 scroll;

    public List<ZToggle> toggles;
    /// <summary>
    /// 分类点击关闭
    /// </summary>
    public UIEventListener btnClose;

    private void Start()
    {
        toggles[0].value = true;
        AppConst.Delay(delegate
        {
            scroll.dis = 795;
            scroll.min = scroll.dis * (-3);
            scroll.max = 0;
            scroll.selfMove = false;
            scroll.limitMove = true;
            scroll.UpdateNext = delegate (bool b)
            {
                // offsetCount runs from 0 to -3. For example, -2 selects toggles[2], so toggles
                // needs at least four entries.
                scroll.offsetCount = Mathf.Clamp(scroll.offsetCount, -3, 0);
                toggles[scroll.offsetCount * (-1)].value = true;
            };
        }, 1);
        btnClose.onClick = delegate (PointerEventData eventData)
        {
            Close();
        };

        BaseStart();
    }

    public override void Loaded()
    {
        // Each load returns to the first page and the first toggle.
        scroll.ResetPos();
        toggles[0].value = true;
    }
}
