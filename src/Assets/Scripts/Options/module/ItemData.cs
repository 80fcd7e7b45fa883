/*
 * Fills one item row with the localized name, the count and the icon from the item model. The
 * description is split over two labels that stop growing at fixed drawn widths. SetDeadLine
 * separately turns a deadline string into days remaining.
 */
using UnityEngine;

using Pluto.Model;

public class ItemData : MonoBehaviour {
	
	// アイテムdescription表示用ラベル
	public UILabel[]		label_description;
	
	// アイテムのもちげんだめ表示用ラベル
	public UILabel			label_timeLeft;
	
	// アイテムのnameラベルの参照
	public UILocalize		label_itemName;
	
	//アイテムのあと日で落ちる表示用ラベル
	public UILabel			m_label_DeadLineIndex;
	
	//アイテムの数表示用ラベル
	public UILabel			label_itemCnt;
	
	//アイテム画像
	public UISprite icon_item;
	
	//決められた文字列数の改行
	private const float MASSAGE_MAX_WIDTH1 = 490f;
	private const float MASSAGE_MAX_WIDTH2 = 450f;
	private const string NEXT_LINE_CODE = "\n";
	
	void Awake () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void SetData(Item _data)
	{
		
		string description = Localized.Text(_data.Description);
		
			// 文字列を設定する
            SetMessage(description);

		label_itemName.key 				= _data.Name.ToString();

		label_itemName.value			= Localized.Text(label_itemName.key);
		
		// 個数を設定する
		label_itemCnt.text				= _data.Count.ToString();
		
		//アイコン画像を設定する
		icon_item.atlas = GameHelper.GetItemIconAtlas(_data.ItemModel).GetComponent<UIAtlas>();
		icon_item.spriteName = GameHelper.GenerateItemIconName(_data.ItemModel, true);

	}
	
	private void SetMessage(string _message) {
		
		//文字列短くする
		label_description[0].text = string.Empty;
		label_description[1].text = string.Empty;
		int desNum = 0;
		
			//文字数ある程度減らして表示
		foreach(char i in _message)
		{
			
			if(desNum==0)
			{
				// The first label takes characters until it is wider than 490 or a newline
				// arrives; the second stops past 450 and ends with an ellipsis. Width is checked
				// before each character, and newline characters are never added.
				if(label_description[desNum].drawingDimensions.z > MASSAGE_MAX_WIDTH1 ||  i == NEXT_LINE_CODE[0]){
					desNum = 1;
				}
			}
			if(desNum==1)
			{
				//半角全角で文字列の横幅が違うので少し減らす
				if(label_description[desNum].drawingDimensions.z > MASSAGE_MAX_WIDTH2){
					label_description[desNum].text += "...";
					break;
				}
							
			}
			
			//この記号なければ文字列が一行になる
			if(i != NEXT_LINE_CODE[0])
				label_description[desNum].text += i;
			
		}
		
	}
	
	// あといくつ日で落ちるのか計算して返却する
	public string SetDeadLine(string _deadline)
	{
		string strAry = string.Empty;
		
		System.DateTime nowTime		= NxDateTime.TaipeiNow();
		
		System.DateTime deadTime 	= System.DateTime.Parse(_deadline);
		
		System.TimeSpan aferday = deadTime - nowTime;
		
		// Days counts whole days only, so one is added; for example, a deadline 30 hours ahead
		// gives 1 + 1 = 2. DateTime.Parse throws on a string it cannot read.
		strAry = (aferday.Days + 1).ToString();
		
		return strAry;
		
	}
}
