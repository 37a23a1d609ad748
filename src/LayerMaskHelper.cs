using UnityEngine;

public static class LayerMaskHelper
{
	/// <summary>
	/// The mask with only the given layers' bits set.
	/// </summary>
	public static int OnlyIncluding(params int[] layers)
	{
		int mask = 0;
		foreach (int layer in layers)
		{
			mask |= 1 << layer;
		}
		return mask;
	}
}
