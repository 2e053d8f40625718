/*
 * Adds no members; it works exactly as BaseProxy does.
 */
using LitJson;
using UnityEngine.Events;

public class VideoProxy : BaseProxy
{
	
}
