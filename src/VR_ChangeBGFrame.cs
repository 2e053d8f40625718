/*
 * Background picker frame that builds one thumbnail button per scene: the model scenes in
 * modelName first, then the textures in DevideScreenPlayer.Ins.textures. When MoveAndScale reports
 * a new target index, the frame applies that background behind a mask transition. An index below
 * modelName.Count selects a model scene. A higher index selects texture i - modelName.Count,
 * loaded full size from Resources "VRBG_b/". Thumbnails in objs are reused across SetUI calls, and
 * Update drives a tween that resizes two thumbnails and slides the grid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VR_ChangeBGFrame : BaseFrame
{
    public GameObject grid;
    public GameObject prefab;
    public Text text;
    public MoveAndScale moveAndScale;
    /// <summary>
    /// x is a thumbnail's width at scale 1 and dis the gap between thumbnails; both set the layout
    /// spacing.
    /// </summary>
    int x = 320, dis = 30;
    float smallScale = 0.7f;
    List<VR_ChangeBGTmp> objs = null;
    public List<string> modelName;
    float moveDis = 0;
    float target;
    float currentX;
    float during = 0.2f;
    int last;
    int current;
    bool tween;
    float time;
    // Start is called before the first frame update
    void Start()
    {
        // Adds "Tex1" after any names set in the inspector, so it counts toward the model-scene
        // range.
        modelName.Add("Tex1");
        objs = new List<VR_ChangeBGTmp>();
        BaseStart();
        moveAndScale.Init();
        moveAndScale.OnTargetChange = (int i) =>
        {
            DevideScreenPlayer.Ins.currentBgIdx = i;
            // Button listening is switched off before the mask transition begins.
            VRMgr.ListenButtonClick = false;
            VR_MaskFrame.Ins.ViewMaskIn(() =>
            {
                if (i < modelName.Count)
                {
                    // Among model scenes, index 0 switches to the model view and fades the mask
                    // out.
                    if (i == 0)
                    {
                        DevideScreenPlayer.Ins.SetModelView(true);
                        VR_MaskFrame.Ins.ViewMaskOut();
                        return;
                    }
                }
                else
                {
                    DevideScreenPlayer.Ins.SetModelView(false);
                    SetUI();
                    DevideScreenPlayer.Ins.SetFullImageUrl();
                    // With one model name, i 2 gives idx 1, so the large image is loaded by the
                    // name of textures[1].
                    int idx = i - modelName.Count;
                    DevideScreenPlayer.Ins.fullImage = Resources.Load<Texture>("VRBG_b/" + DevideScreenPlayer.Ins.textures[idx].name);
                    VR_MaskFrame.Ins.ViewMaskOut();
                }
            });
        };
    }

    public override void Loaded()
    {
        base.Loaded();
        // Turns the frame's parent to the rotation returned by CameraController's ResetRotation.
        transform.parent.localEulerAngles = CameraController.Ins.ResetRotation();
        SetUI();
    }

    void SetUI()
    {
        int count = DevideScreenPlayer.Ins.textures.Length + modelName.Count;
        text.text = count + "场景";
        // Step between thumbnail centres at small scale: 320 * 0.7 + 30 = 254.
        moveDis = x * smallScale + dis;
        for (int i = 0; i < count; i++)
        {
            // Existing thumbnails are reused, and new ones are created only when count grows.
            if (objs.Count <= i)
            {
                VR_ChangeBGTmp tmp = Instantiate(prefab, grid.transform).GetComponent<VR_ChangeBGTmp>();
                objs.Add(tmp);
            }
            int index = i;
            if (i < modelName.Count)
            {
                // Model thumbnails are loaded by name from Resources "VRBG_m/".
                Texture texture = Resources.Load<Texture>("VRBG_m/" + modelName[i]);
                objs[index].image.texture = texture;
            }
            else
            {
                index = i - modelName.Count;
                objs[i].image.texture = DevideScreenPlayer.Ins.textures[index];
            }
            objs[i].gameObject.SetActive(true);
            Setbtns(i);
        }
    }

    void Setbtns(int i)
    {
        // Each lambda captures its own i, so every button acts on its own slot.
        objs[i].btn.onClick = (data) =>
        {
            // Clicking the current background does nothing; any other index goes to MoveAndScale,
            // which later raises OnTargetChange.
            if (DevideScreenPlayer.Ins.currentBgIdx == i)
            {
                return;
            }
            moveAndScale.SetTargetIdx(i);
        };
        objs[i].btn.onEnter = (data) =>
        {
            objs[i].mask.enabled = false;
        };
        objs[i].btn.onExit = (data) =>
        {
            if (DevideScreenPlayer.Ins.currentBgIdx != i)
            {
                // The mask stays off on the selected thumbnail after the pointer leaves.
                objs[i].mask.enabled = true;
            }
        };
        objs[i].btn.onDown = (data) =>
        {
            CameraController.ClickAudio();
        };
    }

    /// <summary>
    /// Records the grid parent's x as the start and which thumbnail shrinks and which grows; Update
    /// then runs the tween for 0.2 s.
    /// </summary>
    void Tween(int last, int current)
    {
        currentX = grid.transform.parent.transform.localPosition.x;
        this.last = last;
        this.current = current;
        tween = true;
        time = 0;
    }

    private void TweenPositionAndScale(float t)
    {
        // At t 0 the last thumbnail is at scale 1 and the current one at 0.7; at t 1 the two are
        // swapped.
        objs[last].transform.localScale = Vector3.one * (1 - (1 - smallScale) * t);
        objs[current].transform.localScale = Vector3.one * (smallScale + (1 - smallScale) * t);
        // Lays out texture thumbnails left to right from -112 - dis. Each centre is the running
        // edge plus half the scaled width plus the gap. The first thumbnail at scale 0.7 lands at
        // -142 + 112 + 30 = 0, and the next edge starts at -112.
        float totalDis = -112 - dis;
        for (int i = 0; i < DevideScreenPlayer.Ins.textures.Length; i++)
        {
            float posX = totalDis + x * objs[i].transform.localScale.x / 2 + dis;
            objs[i].transform.localPosition = new Vector3(posX, 0, 0);
            totalDis += dis + x * objs[i].transform.localScale.x;
        }

        // The grid scroll target uses the current index, with 0 treated as 1, as d steps of
        // moveDis to the left.
        int d = current;
        if (d == 0)
        {
            d = 1;
        }
        if (d == DevideScreenPlayer.Ins.textures.Length - 1)
        {
            d = DevideScreenPlayer.Ins.textures.Length - 1;
        }
        float moveDis = this.moveDis * d;
        // Moves the grid parent in a straight line from its recorded x to -moveDis * d as t goes
        // from 0 to 1.
        grid.transform.parent.transform.localPosition = new Vector3(currentX + (moveDis * -1 - currentX) * t, 0, 0);
    }

    void Update()
    {
        if (tween)
        {
            time += Time.deltaTime;
            if (time > during)
            {
                tween = false;
            }
            // t is clamped so the final frame lands exactly on the end scale and position.
            float t = time / during;
            if (t > 1)
            {
                t = 1;
            }
            TweenPositionAndScale(t);
        }
    }
}
