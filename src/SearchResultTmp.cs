/*
 * A BaseVideoTmp item that also records its result's VideoType.
 */
using UnityEngine;
using static DevideScreenPlayer;

public class SearchResultTmp : BaseVideoTmp
{
    public VideoType VideoType;
}
