/*
 * Bottom sheet with a main panel (child 0) and a quality panel (child 1) that slide vertically at
 * 4000 units per second. SetActive only sets the direction, the target view and the start
 * position. Update drives the motion each frame through PancelMove, which clamps y between offest
 * and the moving panel's shown height. Opening the quality view first lowers the main panel to
 * offest, then raises the quality panel; leaving it reverses that order. Closing the main panel
 * hides the object and clears AppConst SecondView. Initialized must run before anything else,
 * because it finds the panels and sets offest.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DetailSettingPancel : MonoBehaviour
{
    Transform Popup;
    float offest;
    float pHeight;
    public Button btnQuality;
    public Button btnShare;
    public Button btnFavorite;
    public Button btnQuestion;
    public Button btnCancel;

    Transform qualityPopup;
    float qHeight;
    public Button btnCancel2;

    public List<Toggle> quaSelectTogs = new List<Toggle>();

    /// <summary>
    /// Index in supportRates of the rate currently checked.
    /// </summary>
    int currentIdx;
    bool isMove;
    float speed = 1;
    /// <summary>
    /// Set while a slide between the two panels runs; it routes PancelMove to the view-switch
    /// branch.
    /// </summary>
    bool isChild;
    /// <summary>
    /// 0 while the main panel is the open view, 1 while the quality panel is.
    /// </summary>
    int currentView;
    public void Initialized()
    {
        // Stretches child 2 downward by the bottom bar height.
        transform.GetChild(2).GetComponent<RectTransform>().offsetMin = new Vector2(0, -AdjustScreen.BottomHeight);
        Popup = transform.GetChild(0);

        qualityPopup = transform.GetChild(1);

        // Resting (hidden) y shared by both panels. Each panel is shown at offest plus its own
        // height.
        offest = Popup.transform.localPosition.y + AdjustScreen.BottomHeight + AdjustScreen.TopHeight;
        pHeight = Popup.GetComponent<RectTransform>().sizeDelta.y;

        // Background taps are ignored mid-slide. Otherwise they leave the quality view for the
        // main one, or close the main one.
        transform.GetComponent<UIEventListener>().onClick = delegate (PointerEventData eventData)
        {
            if (!isMove)
            {
                SetActive(false, currentView == 1);
            }
        };
    }

    /// <summary>
    /// Setting true rebuilds the rate toggles from DataMgr.playInfo.supportRates, so quaSelectTogs
    /// needs at least as many entries as there are rates. Setting false only refreshes the button
    /// label.
    /// </summary>
    public bool OnQualityPancelEnable
    {
        set
        {
            btnQuality.interactable = value;
            if (value)
            {
                quaSelectTogs.ForEach(go => go.gameObject.SetActive(false));
                List<string> rates = DataMgr.playInfo.supportRates;
                bool currentOn = false;
                btnQuality.GetComponentInChildren<Text>().text = GlobalDef.RateName[DataMgr.playInfo.currentRate];
                for (int i = 0; i < rates.Count; i++)
                {
                    quaSelectTogs[i].gameObject.SetActive(true);
                    quaSelectTogs[i].GetComponentInChildren<Text>().text = GlobalDef.RateName[rates[i]];
                    // Listeners are removed before isOn is set, so filling the list does not call
                    // onToggleChange.
                    quaSelectTogs[i].onValueChanged.RemoveAllListeners();
                    if (rates[i] == DataMgr.playInfo.currentRate)
                    {
                        quaSelectTogs[i].isOn = true;
                        currentOn = true;
                        currentIdx = i;
                    }
                    else
                    {
                        quaSelectTogs[i].isOn = false;
                    }
                    quaSelectTogs[i].onValueChanged.AddListener(onToggleChange);
                }
                // The button stays disabled when the current rate is not among the supported ones.
                btnQuality.interactable = currentOn;
                // Shown height of the quality panel. Example: 3 rates give 3*150+208 = 658.
                qHeight = rates.Count * 150 + 208;
            }
            else
            {
                btnQuality.GetComponentInChildren<Text>().text = GlobalDef.RateName[DataMgr.playInfo.currentRate];
            }
        }
    }

    /// <summary>
    /// Reacts only to a toggle turning on. If that toggle is already the current one, nothing
    /// happens. Only the shown toggles are read: a hidden one may still be on from a longer list.
    /// </summary>
    private void onToggleChange(bool isTure)
    {
        if (!isTure)
            return;
        for (int i = 0; i < DataMgr.playInfo.supportRates.Count; i++)
        {
            if (quaSelectTogs[i].isOn)
            {
                if (currentIdx == i)
                    return;
                currentIdx = i;
            }
        }
        // Returns to the main view, then shows the new rate's name and requests the video URL for
        // that rate.
        SetActive(false, true);
        Debug.LogError(currentIdx);
        btnQuality.GetComponentInChildren<Text>().text = GlobalDef.RateName[DataMgr.playInfo.supportRates[currentIdx]];
        ClientCommond.GetVideoURL(DataMgr.playInfo.data.GetAssetId(), DataMgr.playInfo.data.GetPoid(), DataMgr.playInfo.supportRates[currentIdx]);
    }

    public void SetActive(bool isActive, bool childTrans = false)
    {
        isMove = true;
        // The sign carries the direction: positive raises, negative lowers.
        speed = isActive ? 4000 : -4000;
        if (childTrans)
        {
            isChild = true;
            if (isActive)
            {
                currentView = 1;
                // The quality panel starts from its hidden y.
                Vector3 pos = qualityPopup.localPosition;
                pos.y = offest;
                qualityPopup.localPosition = pos;
            }
            // View switches return here. Only opening the main panel activates the object and sets
            // SecondView.
            return;
        }
        if (isActive)
        {
            AppConst.Ins.SecondView = true;
            currentView = 0;
            gameObject.SetActive(true);
            Vector3 pos = Popup.localPosition;
            pos.y = offest;
            Popup.localPosition = pos;
        }
    }

    /// <summary>
    /// Stops any slide and snaps both panels to their hidden y before hiding the object. SecondView
    /// is left as it is.
    /// </summary>
    public void ResetPos()
    {
        isMove = false;
        Vector3 pos = Popup.localPosition;
        pos.y = offest;
        Popup.localPosition = pos;

        pos = qualityPopup.localPosition;
        pos.y = offest;
        qualityPopup.localPosition = pos;
        gameObject.SetActive(false);
    }

    public void PancelMove()
    {
        if (isMove)
        {
            if (isChild)
            {
                if (speed > 0)
                {
                    // Opening the quality view: the main panel is lowered first. The quality panel
                    // rises only once the main one has reached offest.
                    if (qualityPopup.localPosition.y < offest + qHeight)
                    {
                        if (Popup.localPosition.y > offest)
                        {
                            Vector3 pos = Popup.localPosition;
                            pos.y = Mathf.Max(offest, pos.y - Time.deltaTime * speed);
                            Popup.localPosition = pos;
                        }
                        else
                        {
                            Vector3 pos = qualityPopup.localPosition;
                            pos.y = Mathf.Min(pos.y + Time.deltaTime * speed, offest + qHeight);
                            qualityPopup.localPosition = pos;
                            // Exact equality works because Mathf.Min returns the bound itself once
                            // it is reached.
                            if (pos.y == offest + qHeight)
                            {
                                isMove = false;
                                isChild = false;
                            }
                        }
                    }
                }
                else if (speed < 0)
                {
                    // Leaving the quality view: the quality panel is lowered first. Then the main
                    // panel rises back to its shown height and the view is set to 0.
                    if (Popup.localPosition.y < offest + pHeight)
                    {
                        if (qualityPopup.localPosition.y > offest)
                        {
                            Vector3 pos = qualityPopup.localPosition;
                            pos.y = Mathf.Max(offest, pos.y + Time.deltaTime * speed);
                            qualityPopup.localPosition = pos;
                        }
                        else
                        {
                            Vector3 pos = Popup.localPosition;
                            pos.y = Mathf.Min(pos.y - Time.deltaTime * speed, offest + pHeight);
                            Popup.localPosition = pos;
                            if (pos.y == offest + pHeight)
                            {
                                isMove = false;
                                isChild = false;
                                currentView = 0;
                            }
                        }
                    }
                }
                return;
            }

            if (speed > 0)
            {
                if (Popup.localPosition.y < offest + pHeight)
                {
                    Vector3 pos = Popup.localPosition;
                    pos.y = Mathf.Min(pos.y + Time.deltaTime * speed, offest + pHeight);
                    Popup.localPosition = pos;
                    if (pos.y == offest + pHeight)
                    {
                        isMove = false;
                    }
                }
            }
            else if (speed < 0)
            {
                if (Popup.localPosition.y > offest)
                {
                    Vector3 pos = Popup.localPosition;
                    pos.y = Mathf.Max(offest, pos.y + Time.deltaTime * speed);
                    Popup.localPosition = pos;
                    // Closing ends with the object hidden, so Update, and with it PancelMove,
                    // stops running until the object is shown again.
                    if (pos.y == offest)
                    {
                        AppConst.Ins.SecondView = false;
                        isMove = false;
                        gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    void Update()
    {
        // Escape acts like a background tap.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!isMove)
            {
                SetActive(false, currentView == 1);
            }
        }

        PancelMove();
    }
}
