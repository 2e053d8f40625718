/*
 * Holds one hot-search word label and its search listener.
 */
using UnityEngine;
using UnityEngine.UI;

public class HotSearchTmp : MonoBehaviour
{
    public Text hotWord;

    public UIEventListener btn_Search;
}
