/*
 * Fills one login bonus day box and plays its stamp. SetData shows the gift's icon, count and day
 * label, and shows the stamp icon only for a gift flagged IndefinitePeriod 1. AnimeStamp spawns
 * the stamp effect on the box and calls its callback when the effect exits, or at once if the
 * cache lacks the effect.
 */
using UnityEngine;

public class HomeLoginBonusItemData : MonoBehaviour
{
	[SerializeField] private UISprite itemIcon;
	[SerializeField] private UILabel itemCount;
	[SerializeField] private GameObject itemXLabel;
	[SerializeField] private UILabel dayLabel;
	[SerializeField] private GameObject stampIcon;

	//登録
	public void SetData( Pluto.Model.Gift data , int day )
	{
		// Monster gifts hide the count label; other gifts show it.
		if ( data.GiftKind == gv.GiftType.Monster ) {
			GameObject atlasObj = GameHelper.GetMonsetrIconAtlas( data.GiftModelId );
			if ( atlasObj != null ) {
				itemIcon.atlas = atlasObj.GetComponent<UIAtlas>();
				itemIcon.spriteName = GameHelper.GenerateMonsterIconName( data.GiftModelId , true );
			}
			itemCount.gameObject.SetActive( false );
		} else {
			GameObject atlasObj = GameHelper.GetItemIconAtlas( data.GiftModelId );
			if ( atlasObj != null ) {
				itemIcon.atlas = atlasObj.GetComponent<UIAtlas>();
				itemIcon.spriteName = GameHelper.GenerateItemIconName( data.GiftModelId , true );
			}
			itemCount.gameObject.SetActive( true );
			itemCount.text = data.Count.ToString();
			//Xの位置変更
			Vector3 pos = itemXLabel.transform.localPosition;
			// The X label sits to the left of the count by the count label's width; a count 40
			// units wide puts X at -40.
			pos.x = -itemCount.localSize.x;
			itemXLabel.transform.localPosition = pos;
		}

		// The day text is the number followed by the localized LO_05 text.
		dayLabel.text = day.ToString() + Localized.Text("LO_05");

		if ( data.IndefinitePeriod == 1 ) {
			stampIcon.SetActive( true );
		} else {
			stampIcon.SetActive( false );
		}
	}

	public void AnimeStamp( System.Action<bool> callback , ResourceCache cache )
	{
		Object stampEffect = cache.GetResource( "SEF_loginbonus_stamp" );

		if ( stampEffect != null ) {
			//スタンプ捺印アニメーション再生
			SojournSSA stampObj = SojournSSA.Factory( stampEffect as GameObject , null );
			stampObj.SSView.OffsetDrawQueue = 30;
			stampObj.Layer = GameHelper.UILayer;
			stampObj.transform.parent = transform;
			stampObj.transform.localScale = Vector3.one;
			stampObj.transform.localPosition = Vector3.zero;
			
			//リプレイ位置、フレーム数指定
			stampObj.StopFrame = 2;
			// When playback reaches StopFrame, the effect is replayed through ApplyReplaySSA(1)
			// and the stamp sound plays.
			stampObj.StopCallback = () =>
			{
				//該当捺印アニメのリプレイ
				stampObj.ApplyReplaySSA( 1 );
				//サウンド再生
				Director.SoundManager.Play("SE_raid_summon03");
				Director.SoundManager.Play("SE_raid_summon03");
			};
			stampObj.ExitCallback = () =>
			{
				// The callback always receives false; HomeLoginBonus ignores the value and only
				// advances its phase.
				callback( false );
				return false;
			};
		} else {
			callback( false );
		}
	}

}
