/*
 * Spawns the "SEF_rs_normal" animation from the resource cache once, parented under this object on
 * the UI layer with the same scale. Later calls only move it and update its draw-queue offset. Its
 * exit callback does nothing but return false.
 */
using UnityEngine;

public class RaidAwakePosterSSA : MonoBehaviour
{
	#region Member Variables

	private OneShotSSA _clearSSA = null;
	private Script_SpriteStudio_DrawManagerView _clearDMV = null;

	#endregion

	#region MonoBehaviour Methods

	void Update()
	{

	}

	#endregion // MonoBehaviour Methods

	public void SetClearSSAStart(ResourceCache cache, Vector3 pos, int drawOfs)
	{
		// If loading or the factory fails, the field stays null and the next call tries again.
		if (_clearSSA == null)
		{
			GameObject tmp = cache.GetResource("SEF_rs_normal", typeof(GameObject)) as GameObject;
			if (null != tmp)
			{
				_clearSSA = OneShotSSA.Factory(tmp, null, true);
				if (_clearSSA != null)
				{
					_clearSSA.gameObject.transform.parent = base.transform;
					_clearSSA.gameObject.layer = LayerMask.NameToLayer("UI");
					_clearSSA.gameObject.transform.localPosition = pos;
					_clearSSA.gameObject.transform.localScale = base.gameObject.transform.localScale;

					_clearDMV = _clearSSA.SSView;
					_clearDMV.OffsetDrawQueue = drawOfs;

					_clearSSA.ExitCallback = () =>
					{
						return false;
					};
				}
			}
		}
		else
		{
			_clearSSA.gameObject.transform.localPosition = pos;
			_clearDMV.OffsetDrawQueue = drawOfs;
		}
	}

}
