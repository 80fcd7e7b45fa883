/*
 * Fills and lays out a rank-up dialog that shows old and new rank, cost and stamina values.
 * SetDialogData writes the values into labels, positions the shown rows, sets the dialog height
 * and chooses messegeY. Update moves MessageObj back to that height on any frame its y differs.
 */
using UnityEngine;

public class ResultMenuRankDialog : MonoBehaviour
{
	[SerializeField]
	GameObject RankWords;
	[SerializeField]
	GameObject CostWords;
	[SerializeField]
	GameObject StaminaWords;
	[SerializeField]
	GameObject MessageObj;
	
	/// <summary>
	/// Message height chosen by SetDialogData: 100 with three rows, 75 with fewer.
	/// </summary>
	float messegeY=100f;

	void Update()
		{
		// Any other change to MessageObj's y is undone on the next frame; x and z are reset to
		// zero too.
		if(MessageObj.transform.localPosition.y != messegeY)
				MessageObj.transform.localPosition =new Vector3(0,messegeY,0);
	}
	
	public class WordsData{
		public int rankOld;
		public int rankNew;
		public int CostOld;
		public int CostNew;
		public int StaminaOld;
		public int StaminaNew;
		public WordsData(){
			this.rankOld = 0;
			this.rankNew = 0;
			this.CostOld = 0;
			this.CostNew = 0;
			this.StaminaOld = 0;
			this.StaminaNew = 0;
		}
	}
	
	public void SetDialogData(WordsData data){
		MessageObj.transform.localPosition = new Vector3(0,100,0);
		// ランクは絶対変わってるはず
		if(data.rankOld != 0) SetRankUpParam(RankWords,data.rankOld,data.rankNew);
		RankWords.SetActive(true);

		DialogCommon dc=transform.GetComponent<DialogCommon>();
		// A zero old value hides that row: both nonzero gives three rows at height 350; one gives
		// two rows at height 300; neither leaves only the rank row at y -40.
		if(data.CostOld != 0 && data.StaminaOld != 0 ){
			SetRankUpParam(CostWords,data.CostOld,data.CostNew);
			SetRankUpParam(StaminaWords,data.StaminaOld,data.StaminaNew);
			RankWords.transform.localPosition = new Vector3(0,-10,0);
			CostWords.transform.localPosition = new Vector3(0,-50,0);
			StaminaWords.transform.localPosition = new Vector3(0,-90,0);
			dc.Height = 350;
			messegeY = 100;
		}else if(data.CostOld != 0){
			SetRankUpParam(CostWords,data.CostOld,data.CostNew);
			RankWords.transform.localPosition = new Vector3(0,-20,0);
			CostWords.transform.localPosition = new Vector3(0,-70,0);
			dc.Height = 300;
			messegeY = 75;
		}else if(data.StaminaOld != 0){
			SetRankUpParam(StaminaWords,data.StaminaOld,data.StaminaNew);
			RankWords.transform.localPosition = new Vector3(0,-20,0);
			StaminaWords.transform.localPosition = new Vector3(0,-70,0);
			dc.Height = 300;
			messegeY = 75;
		}else{
			RankWords.transform.localPosition = new Vector3(0,-40,0);
			dc.Height = 300;
			messegeY = 75;
		}
	}
	
	/// <summary>
	/// Expects children named oldParam and newParam carrying UILabel; shows the row after filling
	/// both.
	/// </summary>
	void SetRankUpParam(GameObject words,int oldParam,int newParam){
		UILabel oldText = words.transform.FindChild("oldParam").GetComponent<UILabel>();
		UILabel newText = words.transform.FindChild("newParam").GetComponent<UILabel>();
		oldText.text= oldParam.ToString();
		newText.text= newParam.ToString();
		words.SetActive(true);
	}
}
