using UnityEngine;

/// <summary>
/// 新手引导: shows the page named by the PlayerPrefs key it is given ("TeachHome",
/// "TeachDetail"); a tap closes it and writes the key, so each page shows once.
/// </summary>
public class FirstTeachFrame : BaseFrame
{
    public GameObject TeachHome;
    public GameObject TeachDetail;
    public UIEventListener btnClose;

    private string key;

    void Start()
    {
        BaseStart();
        btnClose.onClick = (eventData) =>
        {
            PlayerPrefs.SetString(key, key);
            PlayerPrefs.Save();
            Close();
        };
    }

    public override void Loaded()
    {
        base.Loaded();
        key = data[0].ToString();
        TeachHome.SetActive(key == "TeachHome");
        TeachDetail.SetActive(key == "TeachDetail");
    }
}
