// The start: what Unity's scene and asset files hold (the scene's root objects, prefab names whose
// root component has another name, array lengths and the serialized values the code needs), then
// the engine's loop with the console as display and input.
using System.Collections.Generic;
using UnityEngine;

static class Program
{
    static void Main()
    {
        Realizer.PrefabRoots["FindFrame"] = typeof(Find);
        Realizer.PrefabRoots["PlayerListCanvas"] = typeof(PlayerList);
        Realizer.PrefabRoots["Labels"] = typeof(LabelsFrame);
        Realizer.PrefabRoots["home"] = typeof(HomeModel);

        foreach (var (field, n) in new (string, int)[]
        {
            ("HomeFrame.images", 3), ("HomeFrame.scrollViewNodes", 3), ("HomeFrame.ImageOnClick", 3),
            ("HomeFrame.toggles", 5), ("HomeFrame.scroll", 3), ("ScrollUnlimit.listeners", 3),
            ("IMAXFrame.zscrollViews", 3), ("IMAXTmp.zDragItems", 1),
            ("Image_ChangeFrame.cam", 3), ("Image_ChangeFrame.render", 3), ("Image_ChangeFrame.imageDragViews", 3),
            ("Find.RankSelects", 3), ("Find.RankPanels", 3), ("Searchs.AllSelectTxts", 3), ("Searchs.views", 3),
            ("TeachPayFrame.toggles", 4), ("ScrollUnlimit2.listeners", 4), ("UpLoadErrorFrame.toggles", 6),
            ("VR_PlayerControllerFrame.volumn", 10), ("VR_PlayerControllerFrame.rates", 3),
            ("DetailSettingPancel.quaSelectTogs", 3),
        })
            Realizer.Lengths[field] = n;

        var v = Realizer.Values;
        v["UI_Root.UICamera.orthographic"] = true;
        v["UI_Root.UICamera.orthographicSize"] = Screen.height / 2f;
        v["HomeFrame.bigSU.isAuToMove"] = true;
        v["IMAXFrame.scrollUnlimit.isAuToMove"] = true;
        v["HomeFrame.toggles.group"] = 1;
        v["TeachPayFrame.toggles.group"] = 2;
        v["DetailSettingPancel.quaSelectTogs.group"] = 1;
        Realizer.Inactive.Add("DetailVideoFrame.detailSettingPancel");
        foreach (var scroll in new[] { "Find.SubZScroll", "IMAXFrame.normalScoll", "ImageFullScreen.scroll", "DetailVideoFrame_more.zScrollSmall", "LabelsFrame.zScrollSmall" })
            v[scroll + ".moveDirction"] = ZScrollView.MoveDirction.Horizontal;
        v["TweenAlpha.during"] = 0.2f;
        v["TweenPosition.during"] = 0.2f;
        v["TweenPosition.moveDis"] = 20;
        v["VR_ChangeBGFrame.modelName"] = new List<string>();
        v["MyFavorite.tog_AllChose.isOn"] = false;
        v["BasePlayTmp.Edit_Delete.isOn"] = false;
        // VR world-space canvases: rect sizes the gaze colliders take (canvas units); a poster's play
        // button sits just in front of the poster.
        v["PlayerList.grid.localPosition"] = new Vector3(0, -300, 0); // the posters sit below the tabs
        v["PlayerList.btnLast.localPosition"] = new Vector3(-150, -640, 0);
        v["PlayerList.btnNext.localPosition"] = new Vector3(150, -640, 0);
        v["PlayerListPrefab.btn.sizeDelta"] = new Vector2(320, 180);
        v["PlayerListPrefab.btnPlay.localPosition"] = new Vector3(0, 0, -1);
        v["PlayerListPrefab.box.size"] = new Vector3(320, 180, 0); // the poster's collider, on its btn
        Realizer.On["PlayerListPrefab.box"] = "btn";
        // The controls: each button at its own place; the volume steps in a row beside the bright bar.
        foreach (var (field, x, y) in new[] { ("btnBack", -450, 0), ("btnBackLast", -300, 0), ("btnLast", -150, 0), ("btnPlay", 0, 0), ("btnNext", 150, 0),
            ("btnAnthologyView", 300, 0), ("btnSetting", 450, 0), ("btnResetForward", -150, 120), ("btnLockScrren", 0, 120), ("quality", 150, 120),
            ("btnSet", 300, 120), ("btnCurrentRate", 400, -150) })
            v["VR_PlayerControllerFrame." + field + ".localPosition"] = new Vector3(x, y, 0);
        v["VR_PlayerControllerFrame.btnCurrentRate.sizeDelta"] = new Vector2(80, 30);
        v["VR_PlayerControllerFrame.volumn.localPosition"] = (System.Func<Component, object>)(c => new Vector3(100 + 30 * int.Parse(c.name.Substring(6)), -250, 0));
        v["VR_PlayerControllerFrame.volumn.sizeDelta"] = new Vector2(20, 20);
        v["VR_PlayerControllerFrame.rates.localPosition"] = (System.Func<Component, object>)(c => new Vector3(400, -120 + 20 * int.Parse(c.name.Substring(5)), 0));
        v["VR_PlayerControllerFrame.rates.sizeDelta"] = new Vector2(80, 20);
        // The play controls and the settings (volume, brightness, rate), each shown in turn.
        foreach (var field in "btnPlay btnNext btnLast btnBack currentTime totalTime selectTime zSlider btnSetting".Split(' '))
            Realizer.Holders["VR_PlayerControllerFrame." + field] = "PlayerControllerObj";
        foreach (var field in "volumn quality bright brightFg btnSet currentRate btnCurrentRate ratesObj".Split(' '))
            Realizer.Holders["VR_PlayerControllerFrame." + field] = "SettingObj";
        Realizer.Holders["VR_PlayerControllerFrame.rates"] = "ratesObj";
        v["VR_PlayerControllerFrame.zSlider.localPosition"] = new Vector3(0, -150, 0);
        v["VR_PlayerControllerFrame.bright.localPosition"] = new Vector3(0, -250, 0);
        v["VR_PlayerControllerFrame.bright.sizeDelta"] = new Vector2(80, 20); // its click reads the hit's x over -40..40
        v["ZSlider.listener.sizeDelta"] = new Vector2(600, 20);
        // The background picker: its canvas at the frame's origin (the camera's), its row 4.5 ahead and
        // below the controls; the template inactive, its thumbnails the gaze buttons.
        v["VR_ChangeBGFrame.localScale"] = Vector3.one * 0.004f;
        v["VR_ChangeBGFrame.grid.parent.localPosition"] = new Vector3(0, -450, 1125);
        v["VR_ChangeBGTmp.btn.sizeDelta"] = new Vector2(320, 180);
        v["VR_ChangeBGFrame.moveAndScale.parent"] = (System.Func<Component, object>)(c => c.GetComponentInParent<BaseFrame>());
        v["VR_ChangeBGFrame.moveAndScale.grid"] = (System.Func<Component, object>)(c => c.GetComponentInParent<VR_ChangeBGFrame>().grid);
        v["TweenPosition.rel"] = null; // the listener it follows is its own or its parent's (AddEvent, AddEventInParent)

        foreach (var field in new[]
        {
            "UI_Root.MoreBtnsPanel", "VRMgr.loadingObj", "VR_MaskFrame.fadeMask", "VR_MaskFrame.mask",
            "HomeFrame.smallWindow", "HomeFrame.su", "HomeFrame.images", "DetailVideoFrame.btnSmall", "DetailVideoFrame.selectTime",
            "VR_PlayerControllerFrame.selectTime", "VR_PlayerControllerFrame.zSlider",
            "BasePlayTmp.time_Total", "HomeFrameTmp.time", "VR_ChangeBGFrame.grid", "VR_DetailFrame.time",
        })
            Realizer.Nested.Add(field);
        foreach (var field in new[] { "UI_Root.ModeChangeObj", "MineListFrame.TiShi", "ChangeAsgFrame.prefab", "VR_ChangeBGFrame.prefab" })
            Realizer.Inactive.Add(field);
        // What the code shows when something happens starts hidden (dialogs, tab markers, rank badges, the
        // edit bar, templates, the live tutorial, the search type list); the dialogs hold their parts, and
        // each rank list sits in its panel.
        foreach (var field in new[]
        {
            "TipsFrame.flowTips", "TipsFrame.rectTips", "TipsFrame.SaveTips", "TipsFrame.bindTips", "TitleFrame.btnPrefab/Image", "IMAXFrame.btnPrefab/Child0",
            "Find.None3", "Find.RankSelects1", "Find.RankSelects2", "Find.RankPanels1", "Find.RankPanels2",
            "BasePlayTmp.obj_Rank/Child0", "BasePlayTmp.obj_Rank/Child1", "BasePlayTmp.obj_Rank/Child2",
            "LabelsTmp.Tag_Rank/Child0", "LabelsTmp.Tag_Rank/Child1", "LabelsTmp.Tag_Rank/Child2",
            "MyFavorite.EditView", "MyFavorite.RemoveView", "ImageFullScreenFrame.fullScreen", "IMAXFrame.btnTeaching", "Searchs.Select_Grid",
        })
            Realizer.Inactive.Add(field);
        foreach (var (holder, fields) in new[] { ("flowTips", "image text textRect bgRect"), ("rectTips", "mask bg title desc btnLeft btnRight btnCenter left right center"), ("SaveTips", "isSave sTxt"), ("bindTips", "btnSure btnClose") })
            foreach (var field in fields.Split(' '))
                Realizer.Holders["TipsFrame." + field] = holder;
        foreach (var (field, holder) in new[] { ("tog_AllChose", "EditView"), ("btn_Remove", "EditView"), ("btn_DelSure", "RemoveView"), ("btn_DelCancel", "RemoveView") })
            Realizer.Holders["MyFavorite." + field] = holder;
        // The title bar's top holds the tab strip (Count, which holds the tabs), its bottom the buttons; the cinema tab's
        // catalogue, topic tabs and live view each sit in their mode's object; the search type list holds its buttons.
        Realizer.Holders["TitleFrame.btnPrefab"] = "Count";
        Realizer.Holders["TitleFrame.Count"] = "Top";
        foreach (var field in "Selection Selectiontext Find Findtext Steep Steeptext IMAX IMAXtext Mine RichScan Minetext".Split(' '))
            Realizer.Holders["TitleFrame." + field] = "Buttom";
        Realizer.Holders["IMAXFrame.btnPrefab"] = "titleObj";
        foreach (var field in "videoPrefab zscrollViews scrollUnlimit".Split(' '))
            Realizer.Holders["IMAXFrame." + field] = "imaxObj";
        foreach (var field in "normalTex btnTex normalMaskObj normalTopObj normalBottomObj normalPrefab normalGrid normalScoll btnBack btnEye btnResetView btnGroup resetCenter normalName moveAndScale".Split(' '))
            Realizer.Holders["IMAXFrame." + field] = "normalVideoObj";
        foreach (var field in new[] { "Btn_All", "Btn_Video", "Btn_FullImage" })
            Realizer.Holders["Searchs." + field] = "Select_Grid";
        Realizer.Holders["Find.WeekZScroll"] = "RankPanels0";
        Realizer.Holders["Find.ColZScroll"] = "RankPanels1";
        Realizer.Holders["Find.LabelZScroll"] = "RankPanels2";
        Realizer.Components["ScrollUnlimit.listeners"] = new[] { typeof(ScrollUnlimitItem) };
        v["ScrollUnlimitItem.scroll"] = (System.Func<Component, object>)(c => c.GetComponentInParent<ScrollUnlimit>());
        v["ScrollUnlimitItem.mode"] = ScrollUnlimitItem.MoveMode.Horizontal;
        // VR: templates, a poster's play button and the tips' panels hidden until shown; the end card's content (child 0,
        // shown by the countdown) and the tips' buttons inside their panels.
        foreach (var field in new[] { "PlayerList.prefab", "PlayerList.btnPrefab", "VR_ImageFrame.imageTmpObj", "PlayerListPrefab.btnPlay", "VR_TipsFrame.image", "VR_TipsFrame.payCourse" })
            Realizer.Inactive.Add(field);
        foreach (var field in new[] { "circle", "btnClose", "tweenAlpha", "left", "center", "right" })
            Realizer.Holders["VR_PlayEndFrame." + field] = "tips";
        Realizer.Holders["VR_TipsFrame.btnRetry"] = "image";
        Realizer.Holders["VR_TipsFrame.payCoursebtn"] = "payCourse";
        Realizer.Components["ScrollUnlimit2.listeners"] = new[] { typeof(ScrollUnlimitItem2) };
        v["ScrollUnlimitItem2.scroll"] = (System.Func<Component, object>)(c => c.GetComponentInParent<ScrollUnlimit2>());
        v["ScrollUnlimitItem2.mode"] = ScrollUnlimitItem2.MoveMode.Horizontal;
        Realizer.Components["DetailVideoFrame_Tips.btnTeach"] = new[] { typeof(UnityEngine.UI.Text) };
        foreach (var side in new[] { "left", "right" })
            for (int i = 1; i <= 2; i++)
                Realizer.Holders["VR_ButtonTips." + side + "Text" + i] = side + "Line" + i;
        foreach (var field in new[] { "input", "btnEnsure", "btnClose2", "parent" })
            Realizer.Holders["ChangeAsgFrame." + field] = "part2";

        Realizer.Components["PlayerList.prefab"] = new[] { typeof(PlayerListPrefab) };
        Realizer.Components["PlayerList.btnPrefab"] = new[] { typeof(UIEventListener) };
        Realizer.Components["VR_ChangeBGFrame.prefab"] = new[] { typeof(VR_ChangeBGTmp) };
        Realizer.Components["VR_ImageFrame.imageTmpObj"] = new[] { typeof(PlayerListPrefab) };
        Realizer.Components["VR_PlayerControllerFrame.rates"] = new[] { typeof(UIEventListener) };
        Realizer.Components["VR_PlayerControllerFrame.zSlider"] = new[] { typeof(TweenPosition) };
        var parts = Realizer.Children;
        parts["TitleFrame.btnPrefab"] = new (string, System.Type)[] { ("Image", null) };
        parts["IMAXFrame.btnPrefab"] = new (string, System.Type)[] { ("Child0", null) };
        parts["BasePlayTmp.obj_Rank"] = new (string, System.Type)[] { ("Child0", null), ("Child1", null), ("Child2", null) };
        parts["LabelsTmp.Tag_Rank"] = new (string, System.Type)[] { ("Child0", null), ("Child1", null), ("Child2", null), ("Child3", null) };
        parts["PlayerList.btnPrefab"] = new (string, System.Type)[] { ("Child0", null), ("text", typeof(UnityEngine.UI.Text)) };
        parts["PlayerListPrefab.tweenAlpha"] = new (string, System.Type)[] { ("image", typeof(UnityEngine.UI.Image)) };
        parts["VR_DetailFrame.btnBack"] = parts["VR_DetailFrame.btnPlay"] = new (string, System.Type)[] { ("Child0", typeof(TweenPosition)) };

        // The scene's root objects.
        Realizer.SceneObject<UI_Root>("UI_Root");
        var dragView = Realizer.SceneObject<DragView>("DragView");
        var camera = Realizer.SceneObject<Camera>("Main Camera");
        camera.transform.SetParent(dragView.transform);
        Realizer.SceneObject<Camera>("RightEye").transform.SetParent(camera.transform);
        camera.gameObject.AddComponent<RayEventMgr>();
        Realizer.SceneObject<FocusPoint>("FocusPoint").transform.SetParent(camera.transform);
        Realizer.SceneObject<CameraController>("CameraController");
        Realizer.SceneObject<VR_ButtonTips>("VR_ButtonTips");
        Realizer.SceneObject<VR_MaskFrame>("VR_MaskFrame");
        Realizer.SceneObject<VRMgr>("VRMgr");
        Realizer.SceneObject<AppConst>("ConstObj").gameObject.AddComponent<UdpMgr>();

        DeviceConsole.Run();
    }
}
