/*
 * A collections list item using BaseVideoTmp's fields unchanged.
 */
using UnityEngine;

public class CollectsTmp : BaseVideoTmp
{

}
