/*
 * Builds a page with five copies of SuPrefab under Count. Each copy's TexButton opens the detail
 * video frame in this page's place, and Back pops this page through FrameMgr. All of this is wired
 * once, from Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AllCheck : BaseFrame
{
    public Button  Back;
    public GameObject SuPrefab;
    public GameObject Count;

    List<AllprefabsTmp> SubPrefabTmp = new List<AllprefabsTmp>();
    void Start()
    {
        BaseStart();

        SetButtom();

    }
    void SetButtom()
    {
        Back.onClick.AddListener(()=> 
        {
            FrameMgr.DeactiveFrame();
        });
        for (int i = 0; i < 5; i++)
        {
            GameObject go=Instantiate(SuPrefab,Count.transform, false);
            SubPrefabTmp.Add(go.GetComponent<AllprefabsTmp>());
        }
        // The template is hidden only after cloning, so the copies keep the active state it had
        // before.
        SuPrefab.SetActive(false);
        BtnTexActions();
    }
    void BtnTexActions()
    {
        for (int i = 0; i < SubPrefabTmp.Count; i++)
        {
            SubPrefabTmp[i].TexButton.onClick.AddListener(() =>
            {
                FrameMgr.ActiveFrame(FrameMgr.DetailVideoFrame);
            });
        }

    }
    public override void Loaded()
    {
    }

    void Update()
    {

    }
}
