/*
 * Plays the "SEF_rs_normal" sprite animation as a child of this object on the UI layer, building
 * it through OneShotSSA.Factory on the first call to SetClearSSAStart. Later calls reuse that
 * instance and only move it and change its draw-queue offset. Its exit callback does nothing
 * beyond returning false.
 */
using UnityEngine;

public class RaidNormalPosterSSA : MonoBehaviour
{
	private OneShotSSA _clearSSA = null;
	private Script_SpriteStudio_DrawManagerView _clearDMV = null;
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	public void SetClearSSAStart( ResourceCache cache, Vector3 pos, int drawOfs )
	{
		if(_clearSSA == null)
		{
			var prefab = cache.GetResource("SEF_rs_normal", typeof( GameObject )) as GameObject;
			
			if( prefab != null )
			{
				_clearSSA = OneShotSSA.Factory( prefab );
				
				if( _clearSSA != null )
				{
					_clearSSA.transform.parent = this.transform;
					_clearSSA.gameObject.layer = LayerMask.NameToLayer( "UI" );
					_clearSSA.transform.localPosition = pos;
					_clearSSA.transform.localScale = this.gameObject.transform.localScale;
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
			_clearSSA.transform.localPosition = pos;
			_clearDMV.OffsetDrawQueue = drawOfs;
		}
	}
}
