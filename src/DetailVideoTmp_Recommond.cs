/*
 * Adds nothing to BaseVideoTmp; the item uses its fields unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class DetailVideoTmp_Recommond : BaseVideoTmp
{

}
