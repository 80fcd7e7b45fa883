/*
 * At start, grows the raid list's clip region downward when its bottom edge projects above the
 * bottom of the screen.
 */
using UnityEngine;
using Pack = GameHelper;	// 変更時は必ずファイル内でReplace ( PackName -> Pack )これがないとサバイバル側にコピーした時不正なクラス参照となる

using Pluto.Raid;

public class RaidMenuListUI : MonoBehaviour {
    void Awake () {
	}
	
	// Use this for initialization
	void Start () {
		
		Camera CameraObject = GameObject.Find("Camera").GetComponent<Camera>();
				
		GameObject RaidListScrollView = GameObject.Find("RaidListScrollView").gameObject;
		UIPanel _panel = RaidListScrollView.GetComponent<UIPanel>();
		Vector4 _bound = _panel.baseClipRegion;
		Vector3 underdelPos = RaidListScrollView.transform.localPosition;
		
		// Bottom edge of the clip region: centre y plus clip offset, minus half the height.
		underdelPos.y = -(_bound.w/2 - _bound.y - _panel.clipOffset.y); // 下限の位置

		Vector3 underPos = CameraObject.WorldToScreenPoint(RaidListScrollView.transform.TransformPoint(underdelPos));
			
        GameHelper.Log("underPos : "+underPos);
		// Screen y is measured in pixels from the bottom. Moving the centre down by s/4 and adding
		// s/2 to the height keeps the top edge fixed and lowers the bottom by s/2; for an
		// underPos.y of 40, y drops by 10 and w grows by 20.
		if(0<underPos.y){
			_bound.y -= (underPos.y/4);
			_bound.w += (underPos.y/2);
			_panel.baseClipRegion = _bound;
            GameHelper.Log("<color=yellow>resize RaidListScrollView : "+_bound+"</color>");
		}
	}
	// Update is called once per frame
	void Update () {
	}
	
	
}
