/*
 * Shows a string as a row of atlas sprites under this object, one sprite per character. Each
 * property setter stores its value and calls ShowNumber, which rebuilds the sprite objects only
 * when the character count changes. It then names, sizes and tints each sprite, and positions the
 * row horizontally by mSortPos and vertically by mSortPosH. The spObj list and oldDigit carry
 * state between calls, and the layout helpers read sprite sizes only after ShowNumber has set
 * them.
 */
using UnityEngine;
using System.Collections.Generic;

public class NumberSprite:MonoBehaviour {
	
	/// <summary>
	/// When mEqualInterval is set, this replaces each sprite's own width, so every cell is
	/// DefaultInterval * mFontScale + mCrack wide.
	/// </summary>
	private const float DefaultInterval = 22f; 	//icon_select_0 ~ 9までの一つのスプライトの解像度
	
	
	public enum SortPosition {
		Left,
		Center,
		Right,
	}
	
	public enum SortPositionH {
		Top,		//上
		Center,		//中央
		Under,		//下
	}
	
	/// <summary>
	/// Character count of the last shown text; it is reset to 0 on clearing, so the next non-empty
	/// text always rebuilds its sprites.
	/// </summary>
	private int oldDigit = 0;
	
	[SerializeField]	
	private string			mText= string.Empty;
	
	[SerializeField]
	private SortPosition	mSortPos = SortPosition.Center;
	
	[SerializeField]
	private SortPositionH	mSortPosH = SortPositionH.Center;
	
	[SerializeField]
	private float mFontScale = 1f;
	
	[SerializeField]
	private bool mYellow;
	
	[SerializeField]
	private bool mEqualInterval;
	
	/// <summary>
	/// Added to every cell width, which widens or narrows the gap between characters.
	/// </summary>
	[SerializeField]
	private float mCrack;
	
	[SerializeField]
	private int mDepth;
	
	[SerializeField]
	private UIAtlas mAtlas;
	
	[SerializeField]
	private UIAtlas mGatshaAtlas;
	
	private List<UISprite> spObj = new List<UISprite>();
	
	
	public string text {
		get { return mText; }
		set { mText = value; ShowNumber();}
	}
	
	public SortPosition SortPos {
		get { return mSortPos; }
		set { mSortPos = value; ShowNumber();}
	}
	
	public SortPositionH SortPosH {
		get { return mSortPosH; }
		set { mSortPosH = value; ShowNumber();}
	}
	
	public float FontScale {
		get { return mFontScale; }
		set { mFontScale = value;ShowNumber();}
	}
	
	public bool Yellow {
		set { mYellow = value; ShowNumber();}
	}
	
	public bool EqualInterval {
		set { mEqualInterval = value; ShowNumber();}
	}
	
	public float Crack {
		set { mCrack = value; ShowNumber();}
	}
	
	public int Depth {
		set { mDepth = value; ShowNumber();}
	}
	
	void Start () {
		ShowNumber();
	}
	
	void Update () {
	}
	
	/// <summary>
	/// The default "NO" keeps the current mText; any other argument replaces it.
	/// </summary>
	public void ShowNumber(string setNo = "NO") {
		if(setNo != "NO")
		{
			mText = setNo;
		}
		
		// Empty text destroys every collected object except this one and returns before any
		// layout.
		if(mText == string.Empty) {
			GameObject[] childObj = GameHelper.CollectGameObjects(gameObject).ToArray();
			
			for(int i=0; i < childObj.Length; i++) {
				if(gameObject != childObj[i]) {
					DestroyImmediate(childObj[i].gameObject);
				}
			}
			this.oldDigit = 0;
			return;
		}
		
		bool flag = true;
		// For example, "09:45" followed by "12:30" has length 5 both times, so the sprites are
		// reused and only their names and positions change.
		if(this.oldDigit == this.mText.Length) flag = false;		//スプライトの数が変わっていなかったらUISprite生成しない処理が出来るように
		this.oldDigit = this.mText.Length;
		
		//UISprite再生成処理
		if(flag) {
			GameObject[] childObj = GameHelper.CollectGameObjects(gameObject).ToArray();
			
			//残ったUISpriteは全部消す
			for(int i=0; i < childObj.Length; i++) {
				if(gameObject != childObj[i]) {
					DestroyImmediate(childObj[i].gameObject);
				}
			}
			
			//言葉の数だけ増やす
			spObj.Clear();
			for(int i=0; i < mText.Length; i++) {
				GameObject obj = new GameObject();
				obj.layer = GameHelper.UILayer; 
				obj.hideFlags = HideFlags.HideInHierarchy;
				obj.transform.parent = this.transform;
				obj.AddComponent<UISprite>();
				UISprite spr = obj.GetComponent<UISprite>();
				spr.atlas = this.mAtlas;
				spr.depth = this.mDepth;
				this.spObj.Add(spr);
			}
		}
		
		int j = 0;
		foreach(UISprite spr in spObj) {
			// The atlas is reset on every pass because a reused sprite may still hold mGatshaAtlas
			// from an earlier character.
			spr.atlas = this.mAtlas;
			if(this.mText[j] == ':') {
				spr.spriteName = "icon_select_colon";
			}
			else if(this.mText[j] == '/') {
				spr.spriteName = "icon_slash";
			}
			else if(this.mText[j] == 'L') {
				spr.spriteName = "icon_lv";
			}
			else if(this.mText[j] == 'M') {
				spr.spriteName = "icon_lvmax2";
			}
			else if(this.mText[j] == 'Y') {
				spr.spriteName = "icon_lvmax3";
			}
			else if(this.mText[j] == (char)22238) {		//回
				spr.atlas = this.mGatshaAtlas;
				spr.spriteName = "icon_select_times";
			}
			else {
				// Any unlisted character maps by name, e.g. '7' becomes "icon_select_7".
				spr.spriteName = "icon_select_" + this.mText[j];
			}
			
			spr.depth = mDepth;
			spr.transform.localScale = new Vector3(this.mFontScale, this.mFontScale, 1f);
			UISpriteData data = spr.GetAtlasSprite();
			// Native pixel size comes from the atlas entry; mFontScale is applied through
			// localScale instead.
			spr.SetDimensions(data.width, data.height);
			spr.color = new Color(1.0f, 1.0f, 1.0f);
			if(this.mYellow) spr.color = new Color(1.0f, 1.0f, 0f);
			j++;
		}
		
		// Horizontal layout runs first; each helper keeps the other axis's coordinate.
		switch(this.mSortPos) {
		case SortPosition.Left:
			this.ShowLeft();
			break;
		case SortPosition.Center:
			this.ShowCenter();
			break;
		case SortPosition.Right:
			this.ShowRight();
			break;
		}
		
		switch(mSortPosH) {
		case SortPositionH.Top:
			this.ShowTop();
			break;
		case SortPositionH.Center:
			this.ShowHeightCenter();
			break;
		case SortPositionH.Under:
			this.ShowUnder();
			break;
		}
	}
	
	private void ShowLeft() {
		float pos = 0f;
		foreach(UISprite spr in spObj) {
			// Each cell's center is placed half a cell past the running edge, so the left edge
			// sits at x = 0. With widths 20 and 30, crack 2 and scale 1, the cells are 22 and 32
			// wide and their centers fall at 11 and 38.
			float w = spr.localSize.x * mFontScale + mCrack;
			if(mEqualInterval) w = DefaultInterval * mFontScale + mCrack;
			spr.transform.localPosition = new Vector3(pos + w / 2, spr.transform.localPosition.y, 0f);
			pos += w;
		}
		
	}
	
	private void ShowCenter() {
		float w = 0f;
		foreach(UISprite spr in spObj) {
			float tmp = spr.localSize.x * mFontScale + mCrack;
			if(mEqualInterval) tmp = DefaultInterval * mFontScale + mCrack; 
			w += tmp;
		}
		
		// The total width is summed first, so the row spans -w/2 to w/2. With the same cells, the
		// total is 54, the start is -27 and the centers are -16 and 11.
		float pos = -(w / 2);
		foreach(UISprite spr in spObj) {
			float tmpwidth = spr.localSize.x * mFontScale + mCrack;
			if(mEqualInterval) tmpwidth = DefaultInterval * mFontScale + mCrack; 
			spr.transform.localPosition = new Vector3(pos + tmpwidth / 2, spr.transform.localPosition.y, 0f);
			pos += tmpwidth;
		}
	}
	
	private void ShowRight() {
		float pos = 0f;
		UISprite[] sprs = spObj.ToArray();
		// Walks from the last character so the right edge sits at x = 0; those cells give centers
		// -16 (last) and -43 (first).
		for(int i = sprs.Length-1; i >= 0; i--) {
			float w = sprs[i].localSize.x * mFontScale + mCrack;
			if(mEqualInterval) w = DefaultInterval * mFontScale + mCrack;
			sprs[i].transform.localPosition = new Vector3(pos - w / 2, sprs[i].transform.localPosition.y, 0f);
			pos -= w;
		}
	}
	
	
	private void ShowUnder() {
		foreach(UISprite spr in spObj) {
			// The center is lifted by half the height, so the bottom edge rests at y = 0.
			// "icon_select_0" divides by 2.1 instead, so a sprite 40 high rises about 19.05 rather
			// than 20.
			if(spr.spriteName == "icon_select_0") {
				spr.transform.localPosition = new Vector3(spr.transform.localPosition.x, spr.localSize.y/2.1f * mFontScale, 0f);
			}
			else {
				spr.transform.localPosition = new Vector3(spr.transform.localPosition.x, spr.localSize.y/2 * mFontScale, 0f);
			}
		}
	}
	
	private void ShowTop() {
		foreach(UISprite spr in spObj) {
			if(spr.spriteName == "icon_select_0") {
				// This mirrors ShowUnder below the origin, so the top edge rests at y = 0.
				spr.transform.localPosition = new Vector3(spr.transform.localPosition.x, -spr.localSize.y/2.1f * mFontScale, 0f);
			}
			else {
				spr.transform.localPosition = new Vector3(spr.transform.localPosition.x, -spr.localSize.y/2 * mFontScale, 0f);
			}
		}
	}
	
	private void ShowHeightCenter() {
		foreach(UISprite spr in spObj) {
			spr.transform.localPosition = new Vector3(spr.transform.localPosition.x, 0f, 0f);
		}
	}
	
}
