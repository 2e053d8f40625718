/*
 * Adds nothing to BaseVideoTmp; uses its fields unchanged.
 */
using UnityEngine;

public class WeeksClicksTmp : BaseVideoTmp
{

}
