/*
 * Fills and animates the main user-menu page from the player data in gv.Instance.My. PageIn
 * activates the page, starts both QuestAnimationControllers, and writes the labels and the leader
 * icon. PageOut ends the animations, and TweenMoveFlg tells callers when both have stopped.
 */
using UnityEngine;

public class UserMenuMainPage : MonoBehaviour {
	public QuestAnimationController m_frameController;
	public QuestAnimationController m_buttonController;

	public NumberSprite	m_monsterLv;
	public NumberSprite	m_monsterLvValue;

	public UILabel m_userName;
	public UILabel m_userRank;
	public UILabel m_nextExp;
	public UILabel m_playerId;
	public UILabel m_monsterCount;
	public UILabel m_comment;
	
	public GameObject m_leagerIcon;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	// ページインした時にセッティング
	public void PageIn()
	{
		// ページ開始＆アニメーション
		this.gameObject.SetActive(true);
		m_frameController.StartMainContent();
		m_buttonController.StartMainContent();

		// 主人公モンスターのレベル情報
		m_monsterLv.text       = "L";
		m_monsterLvValue.text  = gv.Instance.My.LeaderMonsterLevel.ToString();

		//データー持ってきて数値入力
		m_userName.text		= gv.Instance.My.Name;
		m_userRank.text		= gv.Instance.My.Level.ToString();
		// Shows the experience still needed; for example, NextExperience 500 and Experience 320
		// give "180".
		m_nextExp.text		= (gv.Instance.My.NextExperience - gv.Instance.My.Experience).ToString();
		// UserId is parsed as an int and zero-padded to nine digits, so "12345" shows as
		// "000012345".
		m_playerId.text		= string.Format("{0:D9}",((int.Parse(gv.Instance.My.UserId))));
		m_monsterCount.text = gv.Instance.My.MonsterBoxCount.ToString();
		m_comment.text      = gv.Instance.My.Message;

		// リーダーモンスターのアイコン
		MonsterIconSetSprite( m_leagerIcon, gv.Instance.My.LeaderMonsterModelId );
	}
	// ページをアウトした時にアニメーション
	public void PageOut()
	{
		m_frameController.EndMainContent();
		m_buttonController.EndMainContent();
	}

	//Tweenの移動が停止しているか確認するメソット
	public bool TweenMoveFlg()
	{
		if (!m_frameController.TweenMoveFlag && !m_buttonController.TweenMoveFlag) 
		{
			return true;
		}
		return false;
	}


	private void MonsterIconSetSprite( GameObject icon, string monster ){
		
		UISprite targetIcon = icon.GetComponent<UISprite>();
		
		GameObject iconAtlas = GameHelper.GetMonsetrIconAtlas(monster);
		
		if(iconAtlas != null){
			targetIcon.atlas = iconAtlas.GetComponent<UIAtlas>();
		}
		
		// The sprite name is set whenever the sprite has any atlas, including one it already had
		// if no atlas was found for this monster.
		if(targetIcon.atlas != null){
			targetIcon.spriteName = GameHelper.GenerateMonsterIconName(monster, true);
		}
	}
}
