/*
 * Tracks a list item's position and, when cleared, unparents it and marks the index unset.
 */
using UnityEngine;

public class AnyItemListItemUIControllerBase : UIControllerBase
{
	[HideInInspector]
	public int Index
	{
		get;
		set;
	}

	public override void ClearContext ()
	{
		base.gameObject.transform.parent = null;
		this.Index = int.MinValue;
	}
}
