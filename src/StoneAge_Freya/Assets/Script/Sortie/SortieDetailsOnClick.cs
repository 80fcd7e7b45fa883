/*
 * Handles a click on a sortie details button by playing a scale tween and a sound through the
 * shared SortieData. When the tween finishes, it sets the SceneSortieMenu root to DETAILS and
 * destroys any detail monster object.
 */
using UnityEngine;

namespace Pluto
{
namespace Sortie
{
public class SortieDetailsOnClick : MonoBehaviour {

	private SortieData _sortieData;
	
	private bool	_btnOn = false;

	[SerializeField]
	private	string		_seName = "";


	//スタート
	private void Start () {

		_sortieData = GameObject.Find("SortieData").GetComponent<SortieData>() as SortieData;
		
	}


	//クリックされた時
	public void OnSortieDetailsClick()
	{
		// Ignores clicks until the tween-end handler clears the flag.
		if((true == _btnOn))return;
		
		TweenScale	tween = _sortieData.SetBtnClickAnime(this.gameObject);
		tween.ResetToBeginning();
		tween.PlayForward();
		EventDelegate.Add(tween.onFinished, OnSortieDetailsClickEnd);
		
		_sortieData.SePlay(_seName);


		_btnOn = true;		
	}

	private void OnSortieDetailsClickEnd()
	{
		if(false == _btnOn)return;
		SceneSortieMenu sortieManageMenu = GameObject.Find("SortieMain").GetComponent< SceneSortieMenu>() as  SceneSortieMenu ;
		sortieManageMenu.root_id = SceneSortieMenu.SORTIE_ROOT_ID.DETAILS;

		if(null != _sortieData.DetaileMonsterObj)
		{
			GameObject.DestroyImmediate(_sortieData.DetaileMonsterObj, true);
		    _sortieData.DetaileMonsterObj = null;
		}

		// Re-enables the button for the next click.
		_btnOn = false;
	}
}
}
}
