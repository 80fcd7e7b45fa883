using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using MiniJSON;
/// <summary>
/// ユーザー情報を管理するクラス
/// </summary>
public class gv : UniqueComponent<gv>
{
	// =====================================================================
	//定数定義
	// =====================================================================
	/// <summary>
	/// フレンド申請の送受信種別
	/// </summary>
	public enum RequestFriendSender : long
	{
		/// <summary>受取人</summary>
		Receipt		= 0,
		/// <summary>送り手</summary>
		Sender		= 1,
	}
	/// <summary>
	/// ショップの種別
	/// </summary>
	public enum ShopType : long
	{
		/// <summary>なし</summary>
		None				= 0,
		/// <summary>ジェム購入交換所</summary>
		BuyGem				= 1,
		/// <summary>共通交換所</summary>
		ExchangeGem			= 2,
		/// <summary>限定こうかんじょ</summary>
		ExchangeGear		= 3,
	}
	/// <summary>
	/// ゲーム中使用するタイムスタンプの種別
	/// </summary>
	public enum TimestampType : long
	{
		/// <summary>なし</summary>
		None						= 0,
		/// <summary>ユーザーへのフレンド申請</summary>
		RequestUserFriend			= 1,
	}
	/// <summary>
	/// ドロップの種別
	/// </summary>
	public enum DropType : long
	{
		/// <summary>なし</summary>
		None						= 0,
		/// <summary>モンスター</summary>
		Monster						= 1,
		/// <summary>アイテム</summary>
		Item						= 2,
		/// <summary>宝箱</summary>
		Treasure					= 3,
	}
	/// <summary>
	/// ランキング種類
	/// </summary>
	public enum RankingType : long
	{
		/// <summary>歴戦王</summary>
		Battle						= 0,
		/// <summary>神々の挑戦者</summary>
		Raid						= 1,
	}
	/// <summary>
	/// ランキング検索の種類
	/// </summary>
	public enum RankingSearchType : long
	{
		/// <summary>すべて</summary>
		All							= 0,
		/// <summary>フレンドのみ</summary>
		Friend						= 1,
	}
	/// <summary>
	/// ランキング範囲の種類
	/// </summary>
	public enum RankingRangeType : long
	{
		/// <summary>フリー指定</summary>
		Free						= 0,
		/// <summary>上位（先頭から何位まで）</summary>
		Top							= 1,
		/// <summary>自分を起点</summary>
		Self						= 2,
	}
	/// <summary>
	/// ゲーム中の敵の状態
	/// </summary>
	public enum KillEnemy : long
	{
		/// <summary>なし</summary>
		None						= 0,
		/// <summary>完全な討伐状態</summary>
		Kill						= 1,
		/// <summary>ダメージを与えた状態</summary>
		Damage						= 2,
	}
	/// <summary>
	/// イベント種別
	/// </summary>
	public enum EventType : long
	{
		/// <summary>クエスト消費体力補正</summary>
		QuestCostStamina				= 101,
		/// <summary>クエストドロップ補正</summary>
		QuestDrop						= 102,
		/// <summary>クエストおまけウェーブ補正</summary>
		QuestBonusWave					= 103,
		/// <summary>クエスト獲得ゴールド補正</summary>
		QuestGetCoin					= 104,
		/// <summary>クエスト獲得経験値補正</summary>
		QuestGetExp						= 105,
		/// <summary>クエスト獲得スコア補正</summary>
		QuestGetScore					= 106,
		/// <summary>クエスト宝箱補正</summary>
		QuestTreasure					= 107,
		/// <summary>クエスト開催</summary>
		QuestOpen						= 201,
		/// <summary>クエストエリア開放 (1〜7、番号はクライアントからは分からない)</summary>
		QuestAreaOpenOne				= 211,
		QuestAreaOpenTwo				= 212,
		QuestAreaOpenThree				= 213,
		QuestAreaOpenFour				= 214,
		QuestAreaOpenFive				= 215,
		QuestAreaOpenSix				= 216,
		QuestAreaOpenSeven				= 217,
		/// <summary>大成功開催中</summary>
		MixBigSuccess					= 301,
		/// <summary>超成功開催中</summary>
		MixSuperSuccess					= 302,
		/// <summary>大々(※大かける超)成功開催中</summary>
		MixBSSuccess					= 303,
		/// <summary>進化値補正</summary>
		MixCostEvolve					= 304,
		/// <summary>スキル経験値補正</summary>
		MixCostSkillUp					= 305,
		GachaOpen						= 401,
		BingoOpen						= 501,
		RaidOpen						= 601,
		RaidGetScore					= 602,
		BuyGemAddLineup					= 801,
		BuyGemDiscount					= 802,
		ExGemAddLineup					= 901,
		ExGearAddLineup					= 1001,
		/// <summary>ランキング：順位変動報酬</summary>
		RankingChangeReward				= 1201,
		/// <summary>ランキング：戦闘スコアランキング</summary>
		BattleScoreRanking				= 1211,
		/// <summary>バナー</summary>
		Banner							= 1301,
	}
	/// <summary>
	/// ステージ状態の効果
	/// </summary>
	public enum StageEffectType
	{
		/// <summary>何もなし</summary>
		None		= 0,
		
		/// <summary>属性UP・火</summary>
		FireUp		= 1,
		
		/// <summary>属性UP・水</summary>
		WaterUp		= 2,
		
		/// <summary>属性UP・木</summary>
		WoodUp		= 3,
		
		/// <summary>属性UP・光</summary>
		LightUp		= 4,
		
		/// <summary>属性UP・闇</summary>
		DarkUp		= 5,
		
		/// <summary>攻撃タイプ威力UP・火</summary>
		FireAtkUp			= 6,
		
		/// <summary>攻撃タイプ威力UP・水</summary>
		WaterAtkUp			= 7,
		
		/// <summary>攻撃タイプ威力UP・木</summary>
		WoodAtkUp			= 8,
		
		/// <summary>攻撃タイプ威力UP・光</summary>
		LightAtkUp			= 9,
		
		/// <summary>攻撃タイプ威力UP・闇</summary>
		DarkAtkUp			= 10,
		
		/// <summary>体力補正・火</summary>
		FireHpUp			= 11,
		
		/// <summary>体力補正・水</summary>
		WaterHpUp			= 12,
		
		/// <summary>体力補正・木</summary>
		WoodHpUp			= 13,
		
		/// <summary>体力補正・光</summary>
		LightHpUp			= 14,
		
		/// <summary>体力補正・闇</summary>
		DarkHpUp			= 15,
		
		/// <summary>重力UP</summary>
		GravityUp			= 16,
		
		/// <summary>タップ・チェインUP</summary>
		TapAndChainUp		= 17,
		
		/// <summary>タワーUP</summary>
		TowerUp				= 18,
	}
	/// <summary>
	/// 配信中アセットバンドルの種別
	/// </summary>
	public enum AssetBundleType : long
	{
		/// <summary>なし</summary>
		None			= 0,
		/// <summary>アイコン画像</summary>
		Icon			= 1,
		/// <summary>会話文テキスト</summary>
		DialogText		= 2,
		/// <summary>パーティクル</summary>
		Particle		= 3,
		/// <summary>戦闘エフェクト</summary>
		BattleEffect	= 4,
		/// <summary>BGM</summary>
		BGM				= 11,
		/// <summary>ジングル</summary>
		Jingle			= 12,
		/// <summary>SE</summary>
		SE				= 13,
		/// <summary>SpriteStudioアニメーション</summary>
		SpriteStudioAnimation	= 21,
		/// <summary>モンスター</summary>
		Monster			= 51,
		/// <summary>ステージ</summary>
		Stage			= 52,
		/// <summary>エリアアイコン</summary>
		AreaIcon		= 61,
		/// <summary>予告ポスター</summary>
		Nomination		= 91,
	}
	/// <summary>
	/// モンスター種別
	/// </summary>
	public enum MonsterType : long
	{
		/// <summary>なし</summary>
		None		= 0,
		/// <summary>攻撃型</summary>
		Attack		= 1,
		/// <summary>体力型</summary>
		PhysicalFitness	= 2,
		/// <summary>連打型</summary>
		combo		= 3,
		/// <summary>チェイン型</summary>
		chain		= 4,
		/// <summary>体力加算</summary>
		HpAddition	= 5,
		/// <summary>攻撃加算</summary>
		AtkAddition	= 6,
		/// <summary>体力＆攻撃加算</summary>
		HpAndAtkAddition	= 7,
		/// <summary>リング型</summary>
		Ring		= 8,
		/// <summary>素材</summary>
		Material	= 9,
		/// <summary>ノーマル型</summary>
		Normal		= 10,
	}
	/// <summary>
	/// アイテム種別
	/// </summary>
	public enum ItemType : long
	{
		/// <summary>なし</summary>
		None		= 0,
		/// <summary>消費型</summary>
		Consume		= 1,
		/// <summary>進化用</summary>
		Evolve_Material = 2,
		/// <summary>非消費型</summary>
		Not_Consume	= 3,
		/// <summary>即時使用</summary>
		Promptly	= 4,
		/// <summary>すべて</summary>
		All			= 9999,
	}
	/// <summary>
	/// チャレンジの達成状態
	/// </summary>
	public enum Challenge : long
	{
		/// <summary>なし</summary>
		None		= 0,
		/// <summary>達成</summary>
		Clear		= 1,
		/// <summary>初達成</summary>
		NewClear	= 2,
	}
	/// <summary>
	/// チャレンジ条件の種類
	/// </summary>
	public enum ChallengeType : long
	{
		/// <summary>なし</summary>
		None			= 0,
		/// <summary>ターゲット</summary>
		TargetFirst		= 1,
		/// <summary>ラストヒット</summary>
		TargetLast		= 2,
		/// <summary>コイン枚数</summary>
		CoinComplete	= 3,
		/// <summary>弱点同時撃破</summary>
		BossWeakDefeat	= 4,
		/// <summary>ノーダメージクリア</summary>
		NoDamage		= 5,
		/// <summary>アイテム未使用</summary>
		NoItem			= 6,
		/// <summary>タップ/チェインでラストヒット</summary>
		TapOrChainLast	= 7,
		/// <summary>攻撃でラストヒット</summary>
		AttackLast		= 8,
		
		/// <summary>ターン数</summary>
		TurnsWithin		= 11,
		/// <summary>タップ/チェイン撃破</summary>
		TapOrChainDefeat= 21,
		/// <summary>攻撃撃破</summary>
		AttackDefeat	= 31,
		/// <summary>フレンド撃破</summary>
		FriendDefeat	= 41,
		/// <summary>一撃撃破</summary>
		HugeDefeat		= 51,
		/// <summary>不正値</summary>
		Invalid			= -1,
	}
	/// <summary>
	/// ビンゴの状態
	/// </summary>
	public enum BingoStatus : long
	{
		/// <summary>達成前</summary>
		None		= 0,
		/// <summary>ボタン押下前</summary>
		Clear		= 1,
		/// <summary>ボタン押下済み</summary>
		Complete	= 2,
	}
	/// <summary>
	/// ビンゴの種別
	/// </summary>
	public enum BingoType : long
	{
		/// <summary>なし</summary>
		None		= 0,
		/// <summary>ノーマル</summary>
		Normal		= 6,
		/// <summary>イベント</summary>
		Event		= 7,
		/// <summary>全て</summary>
		All			= 9999,
	}
	/// <summary>
	/// ビンゴの条件種別
	/// </summary>
	public enum BingoConditionType : long
	{
		/// <summary>なし</summary>
		None					= 0,
		
		/// <summary>バトル：バトルクリア回数</summary>
		RecordBattleClearSum	= 1,
		/// <summary>バトル：クエストクリア</summary>
		RecordStageClearNum		= 2,
		/// <summary>バトル：クエストパーフェクトクリア</summary>
		RecordStagePerfectSum	= 3,
		/// <summary>バトル：イージークエストクリア</summary>
		StageClearEasy			= 4,
		/// <summary>バトル：ノーマルクエストクリア</summary>
		StageClearNormal		= 5,
		/// <summary>バトル：ハードクエストクリア</summary>
		StageClearHard			= 6,
		/// <summary>バトル：イージークエストパーフェクトクリア</summary>
		StagePerfectEasy		= 7,
		/// <summary>バトル：ノーマルクエストパーフェクトクリア</summary>
		StagePerfectNormal		= 8,
		/// <summary>バトル：ハードクエストパーフェクトクリア</summary>
		StagePerfectHard		= 9,
		/// <summary>バトル：イージークエスト進行</summary>
		StageClearTotalEasy		= 10,
		/// <summary>バトル：ノーマルクエスト進行</summary>
		StageClearTotalNormal	= 11,
		/// <summary>バトル：ハードクエスト進行</summary>
		StageClearTotalHard		= 12,
		/// <summary>バトル：イージークエストパーフェクトクリア進行</summary>
		StagePerfectTotalEasy	= 13,
		/// <summary>バトル：ノーマルクエストパーフェクトクリア進行</summary>
		StagePerfectTotalNormal	= 14,
		/// <summary>バトル：ハードクエストパーフェクトクリア進行</summary>
		StagePerfectTotalHard	= 15,
		/// <summary>バトル：クエスト進行</summary>
		StageClearTotal			= 16,
		/// <summary>バトル：クエストパーフェクトクリア進行</summary>
		StagePerfectTotal	= 17,
		/// <summary>バトル：累計獲得コイン数</summary>
		RecordBattleCoinSum		= 18,
		/// <summary>バトル：累計撃破数</summary>
		RecordDefeatSum			= 19,
		/// <summary>バトル：累計宝箱獲得数</summary>
		RecordTreasureSum		= 20,
		/// <summary>バトル：累計チェイン数</summary>
		RecordChainSum			= 21,
		/// <summary>バトル：累計コンボ数</summary>
		RecordComboSum			= 22,
		/// <summary>バトル：ロングコンボ</summary>
		RecordComboMax			= 23,
		/// <summary>バトル：クエストスコア</summary>
		StageClearScore			= 24,
		/// <summary>バトル：累計クエストスコア</summary>
		StageClearScoreTotal	= 25,
		/// <summary>バトル：リーダーにしたモンスター数</summary>
		RecordLeaderListSum		= 26,
		/// <summary>バトル：撃破したモンスター数</summary>
		RecordDefeatListSum		= 27,
		/// <summary>バトル：１日リーダー属性</summary>
		DailyLeaderPropSum  	= 28,
		/// <summary>バトル：１日リーダータイプ</summary>
		DailyLeaderTypeSum  	= 29,
		/// <summary>バトル：１日討伐モンスタータイプ</summary>
		DailyDefeatMonsterSum	= 30,
		/// <summary>バトル：１日討伐属性</summary>
		DailyDefeatPropSum  	= 31,
		
		/// <summary>キャラ：累計コレクションコンプリート数</summary>
		GetMonsterTotal			= 32,
		
		/// <summary>キャラ：パーティランク</summary>
		RecordPartyRank			= 100,
		/// <summary>キャラ：モンスター強化回数</summary>
		RecordPowerUpSum		= 101,
		/// <summary>キャラ：モンスター進化回数</summary>
		RecordEvolveSum			= 102,
		/// <summary>キャラ：モンスタースキルアップ回数</summary>
		RecordSkillUpSum		= 103,
		/// <summary>キャラ：モンスターのレベル</summary>
		RecordCreateMonsterLevel= 104,
		/// <summary>キャラ：進化で到達したレアリティ</summary>
		RecordEvolveRarity		= 105,
		/// <summary>キャラ：モンスターのスキルレベル合計</summary>
		RecordCreateSkillLevelSum= 106,
		/// <summary>キャラ：入手した属性のモンスター数</summary>
		RecordCollectMonster	= 107,
		
		/// <summary>フレンド：累計もらえたコイン数</summary>
		RecordCoinSum			= 200,
		/// <summary>フレンド：レアリティごとのモンスター数</summary>
		RecordRarity			= 201,
		/// <summary>フレンド：フレンド対戦回数</summary>
		RecordFriendGame		= 202,
		/// <summary>フレンド：フレンドポイントもらえた回数</summary>
		RecordFriendPointSum	= 203,
		/// <summary>フレンド：シェイクした回数</summary>
		RecordShakeCount		= 204,
		/// <summary>フレンド：シェイクしてみたフレンドの総数</summary>
		RecordShakeUser			= 205,
		/// <summary>フレンド：累計フレンドモンスター選択回数</summary>
		RecordMonsterSum		= 206,
		/// <summary>フレンド：ログイン回数</summary>
		RecordLogin				= 207,
		/// <summary>フレンド：１日もらえたコイン</summary>
		DailyCoinSum			= 208,
		/// <summary>フレンド：１日フレンドモンスター選択回数</summary>
		DailyMonsterSum			= 209,
		
		/// <summary>神々：累計神々ポイント獲得数</summary>
		RaidPointSum			= 300,
		/// <summary>神々：指定レベルの神に勝利したことがあるかどうか</summary>
		RaidDefeatLevel			= 301,
		/// <summary>神々：指定レベルの覚醒した神に勝利したことがあるかどうか</summary>
		RaidDefeatLevelArousal	= 302,
		/// <summary>神々：累計ピンチを助けた回数</summary>
		RaidRelief				= 303,
		/// <summary>神々：累計ブレイブ助けた回数</summary>
		RaidBravo				= 304,
		/// <summary>神々：累計フルパワー攻撃使った回数</summary>
		RaidFullPower			= 305,
	}
	/// <summary>
	/// ガチャの種類
	/// </summary>
	public enum GachaType : long
	{
		/// <summary>なし</summary>
		None				= 0,
		/// <summary>フレンドガチャ：１回</summary>
		FriendGachaOne		= 1,
		/// <summary>フレンドガチャ：１０回</summary>
		FriendGachaTen		= 2,
		/// <summary>プレミアムガチャ：１回チケット</summary>
		PremiumGachaOneTicket		= 11,
		/// <summary>プレミアムガチャ：１０回チケット</summary>
		PremiumGachaTenTicket		= 12,
		/// <summary>プレミアムガチャ：１回ジェム</summary>
		PremiumGachaOneGem			= 21,
		/// <summary>プレミアムガチャ：１０回ジェム</summary>
		PremiumGachaTenGem			= 22,
		/// <summary>ピックアップガチャ：１回チケット</summary>
		PremiumLimitedGachaOneTicket= 31,
		/// <summary>ピックアップガチャ：１０回チケット</summary>
		PremiumLimitedGachaTenTicket= 32,
		/// <summary>ピックアップガチャ：１回ジェム</summary>
		PremiumLimitedGachaOneGem	= 41,
		/// <summary>ピックアップガチャ：１０回ジェム</summary>
		PremiumLimitedGachaTenGem	= 42,
		/// <summary>特別ガチャ：１回</summary>
		SpecialGachaOne				= 51,
		/// <summary>特別ガチャ：１０回</summary>
		SpecialGachaTen				= 52,
		/// <summary>神々ガチャ：１回</summary>
		RaidGachaOne				= 71,
		/// <summary>神々ガチャ：１０回</summary>
		RaidGachaTen				= 72,
		/// <summary>シェイクガチャ</summary>
		ShakeGacha					= 100,
	}
	/// <summary>
	/// シェイクの種別
	/// </summary>
	public enum ShakeType : long
	{
		/// <summary>なし</summary>
		None		= 0,
		/// <summary>シェイク取引</summary>
		Trade		= 1,
		/// <summary>シェイクガチャ</summary>
		Gacha		= 2,
		/// <summary>フレンド</summary>
		Friend		= 3,
	}
	/// <summary>
	/// ガチャ内容の種類
	/// </summary>
	public enum GiftType : long
	{
		/// <summary>なし</summary>
		None		= 0,
		/// <summary>アイテム</summary>
		Item		= 1,
		/// <summary>ゴールド</summary>
		Coin		= 2,
		/// <summary>モンスター</summary>
		Monster		= 3,
		/// <summary>友情ポイント (番号はクライアントからは分からない)</summary>
		Friendship	= 4,
		/// <summary>アイテムのかけら (番号はクライアントからは分からない)</summary>
		Piece		= 5,
	}
	/// <summary>
	/// リーダースキルID
	/// </summary>
	public enum LeaderSkillId : long
	{
		/// <summary>なし</summary>
		None		= 0,
		
		/// <summary>攻撃力ＵＰ・火属性</summary>
		AtkUp_EF		= 1,
		/// <summary>攻撃力ＵＰ・水属性</summary>
		AtkUp_EW		= 2,
		/// <summary>攻撃力ＵＰ・木属性</summary>
		AtkUp_ET		= 3,
		/// <summary>攻撃力ＵＰ・光属性</summary>
		AtkUp_EL		= 4,
		/// <summary>攻撃力ＵＰ・闇属性</summary>
		AtkUp_ED		= 5,
		
		///<summary>攻撃力ＵＰ・火・水属性</summary>
		AtkUp_EFEW		= 100,
		/// <summary>攻撃力ＵＰ・火・木属性</summary>
		AtkUp_EFET		= 101,
		/// <summary>攻撃力ＵＰ・火・光属性</summary>
		AtkUp_EFEL		= 102,
		/// <summary>攻撃力ＵＰ・火・闇属性</summary>
		AtkUp_EFED		= 103,
		/// <summary>攻撃力ＵＰ・水・木属性</summary>
		AtkUp_EWET		= 104,
		/// <summary>攻撃力ＵＰ・水・光属性</summary>
		AtkUp_EWEL		= 105,
		/// <summary>攻撃力ＵＰ・水・闇属性</summary>
		AtkUp_EWED		= 106,
		/// <summary>攻撃力ＵＰ・木・光属性</summary>
		AtkUp_ETEL		= 107,
		/// <summary>攻撃力ＵＰ・木・闇属性</summary>
		AtkUp_ETED		= 108,
		/// <summary>攻撃力ＵＰ・光・闇属性</summary>
		AtkUp_ELED		= 109,
		
		/// <summary>体力ＵＰ・火属性</summary>
		HpUp_EF			= 200,
		/// <summary>体力ＵＰ・水属性</summary>
		HpUp_EW			= 201,
		/// <summary>体力ＵＰ・木属性</summary>
		HpUp_ET			= 202,
		/// <summary>体力ＵＰ・光属性</summary>
		HpUp_EL			= 203,
		/// <summary>体力ＵＰ・闇属性</summary>
		HpUp_ED			= 204,
		
		/// <summary>体力ＵＰ・火・水属性</summary>
		HpUp_EFEW		= 300,
		/// <summary>体力ＵＰ・火・木属性</summary>
		HpUp_EFET		= 301,
		/// <summary>体力ＵＰ・火・光属性</summary>
		HpUp_EFEL		= 302,
		/// <summary>体力ＵＰ・火・闇属性</summary>
		HpUp_EFED		= 303,
		/// <summary>体力ＵＰ・水・木属性</summary>
		HpUp_EWET		= 304,
		/// <summary>体力ＵＰ・水・光属性</summary>
		HpUp_EWEL		= 305,
		/// <summary>体力ＵＰ・水・闇属性</summary>
		HpUp_EWED		= 306,
		/// <summary>体力ＵＰ・木・光属性</summary>
		HpUp_ETEL		= 307,
		/// <summary>体力ＵＰ・木・闇属性</summary>
		HpUp_ETED		= 308,
		/// <summary>体力ＵＰ・光・闇属性</summary>
		HpUp_ELED		= 309,
		
		/// <summary>攻撃力ＵＰ（攻撃型）</summary>
		AtkUp_TyA		= 400,
		/// <summary>攻撃力ＵＰ（体力型）</summary>
		AtkUp_TyP		= 401,
		/// <summary>攻撃力ＵＰ（連打型）</summary>
		AtkUp_TyCo		= 402,
		/// <summary>攻撃力ＵＰ（チェイン型）</summary>
		AtkUp_TyCh		= 403,
		
		/// <summary>体力ＵＰ（攻撃型）</summary>
		HpUp_TyA		= 500,
		/// <summary>体力ＵＰ（体力型）</summary>
		HpUp_TyP		= 501,
		/// <summary>体力ＵＰ（連打型）</summary>
		HpUp_TyCo		= 502,
		/// <summary>体力ＵＰ（チェイン型）</summary>
		HpUp_TyCh		= 503,
		
		/// <summary>攻撃力ＵＰ・属性指定</summary>
		AtkUp_T6T1			= 600,
		AtkUp_T6T2			= 601,
		AtkUp_T6T3			= 602,
		AtkUp_T6T4			= 603,
		AtkUp_T6T5			= 604,
		AtkUp_T6T7			= 605,
		
		/// <summary>攻撃力ＵＰ・属性指定</summary>
		AtkUp_T8T1			= 610,
		AtkUp_T8T2			= 611,
		AtkUp_T8T3			= 612,
		AtkUp_T8T4			= 613,
		AtkUp_T8T5			= 614,
		AtkUp_T8T7			= 615,
		
		/// <summary>攻撃力ＵＰ・属性指定</summary>
		AtkUp_T9T1			= 620,
		AtkUp_T9T2			= 621,
		AtkUp_T9T3			= 622,
		AtkUp_T9T4			= 623,
		AtkUp_T9T5			= 624,
		AtkUp_T9T7			= 625,
		
		/// <summary>攻撃力ＵＰ・属性指定</summary>
		AtkUp_T6T1T2		= 700,
		AtkUp_T6T1T3		= 701,
		AtkUp_T6T1T4		= 702,
		AtkUp_T6T1T5		= 703,
		AtkUp_T6T1T7		= 704,
		AtkUp_T6T2T3		= 705,
		AtkUp_T6T2T4		= 706,
		AtkUp_T6T2T5		= 707,
		AtkUp_T6T2T7		= 708,
		AtkUp_T6T3T4		= 709,
		AtkUp_T6T3T5		= 710,
		AtkUp_T6T3T7		= 711,
		AtkUp_T6T4T5		= 712,
		AtkUp_T6T4T7		= 713,
		AtkUp_T6T5T7		= 714,
		
		/// <summary>攻撃力ＵＰ・属性指定</summary>
		AtkUp_T8T1T2		= 720,
		AtkUp_T8T1T3		= 721,
		AtkUp_T8T1T4		= 722,
		AtkUp_T8T1T5		= 723,
		AtkUp_T8T1T7		= 724,
		AtkUp_T8T2T3		= 725,
		AtkUp_T8T2T4		= 726,
		AtkUp_T8T2T5		= 727,
		AtkUp_T8T2T7		= 728,
		AtkUp_T8T3T4		= 729,
		AtkUp_T8T3T5		= 730,
		AtkUp_T8T3T7		= 731,
		AtkUp_T8T4T5		= 732,
		AtkUp_T8T4T7		= 733,
		AtkUp_T8T5T7		= 734,

		/// <summary>攻撃力ＵＰ・属性指定</summary>
		AtkUp_T9T1T2		= 760,
		AtkUp_T9T1T3		= 761,
		AtkUp_T9T1T4		= 762,
		AtkUp_T9T1T5		= 763,
		AtkUp_T9T1T7		= 764,
		AtkUp_T9T2T3		= 765,
		AtkUp_T9T2T4		= 766,
		AtkUp_T9T2T5		= 767,
		AtkUp_T9T2T7		= 768,
		AtkUp_T9T3T4		= 769,
		AtkUp_T9T3T5		= 770,
		AtkUp_T9T3T7		= 771,
		AtkUp_T9T4T5		= 772,
		AtkUp_T9T4T7		= 773,
		AtkUp_T9T5T7		= 774,
		
		/// <summary>攻撃力UP・属性数に比例</summary>
		AtkUp_UpTo4			= 800,
		/// <summary>体力UP・属性数に比例</summary>
		HpUp_UpTo4			= 810,
		
		/// <summary>攻撃力UP・ターン経過</summary>
		AtkUp_Turn_All			= 1000,
		/// <summary>体力回復・ターン経過</summary>
		HpRec_Turn_All			= 1001,
		/// <summary>攻撃・体力UP・ターン経過</summary>
		AtkHp_Trun_All			= 1002,
		/// <summary>爆発・死亡超越</summary>
		Explo_Dead				= 1100,
		
		/// <summary>コイン消費回復</summary>
		HpRec_Coin				= 1200,
		
		/// <summary>攻撃力UP・リンク回数3以上</summary>
		AtkUp_Com3Times 		= 1300,
		/// <summary>攻撃力UP・リンク回数5以上</summary>
		AtkUp_Com5Times 		= 1301,
		/// <summary>攻撃力UP・リンク回数10以上</summary>
		AtkUp_Com10Times 		= 1302,
		
		/// <summary>体力回復・リンク回数10以上</summary>
		HpRec_Com10Over			= 1400,
		/// <summary>体力回復・リンク回数20以上</summary>
		HpRec_Com20Over			= 1401,
		/// <summary>体力回復・リンク回数30以上</summary>
		HpRec_Com30Over			= 1402,
		
		Explo_Chain2_EF			= 1500,
		Explo_Chain2_EW			= 1501,
		Explo_Chain2_ET			= 1502,
		Explo_Chain2_EL			= 1503,
		Explo_Chain2_ED			= 1504,
		
		Explo_Chain3_EF			= 1510,
		Explo_Chain3_EW			= 1511,
		Explo_Chain3_ET			= 1512,
		Explo_Chain3_EL			= 1513,
		Explo_Chain3_ED			= 1514,
		
		Explo_Chain4_EF			= 1520,
		Explo_Chain4_EW			= 1521,
		Explo_Chain4_ET			= 1522,
		Explo_Chain4_EL			= 1523,
		Explo_Chain4_ED			= 1524,
		
		/// <summary>攻撃力UP・敵撃破</summary>
		AtkUp_Kill			= 1600,
		/// <summary>体力回復・敵撃破</summary>
		HpRec_Kill			= 1610,
		
	}
	/// <summary>
	/// モンスターのフラグ値
	/// </summary>
	public enum MonsterFlag : long
	{
		/// <summary>なし</summary>
		None		= 0,
		/// <summary>交換ロック</summary>
		SetLocked	= 1,
		/// <summary>交換ロック解除</summary>
		ResetLocked	= 2,
	}
	
	/// <summary>
	/// レイドボスの生存状態
	/// </summary>
	public enum RaidAliveStatus : long
	{
		/// <summary>なし</summary>
		None		= 0,
		/// <summary>生存</summary>
		Alive		= 1,
		/// <summary>死亡</summary>
		Dead		= 2,
		/// <summary>逃走</summary>
		Escape		= 3,
	}
	/// <summary>
	/// レイド通常ボス：攻撃種別
	/// </summary>
	public enum RaidAttackType : long
	{
		/// <summary>通常</summary>
		Normal			= 0,
		/// <summary>フルパワー</summary>
		FullPower		= 1,
	}
	/// <summary>
	/// レイド通常ボス：終了状態
	/// </summary>
	public enum RaidEndStatus : long
	{
		/// <summary>なし</summary>
		None			= 0,
		/// <summary>勝利（ボス死亡）</summary>
		Win				= 1,
		/// <summary>覚醒（ボスが覚醒）</summary>
		Awake			= 2,
		/// <summary>敗北（死亡者がでた）</summary>
		Lose			= 3,
	}
	/// <summary>
	/// レイド通常ボス：ユーザーの召喚状態
	/// </summary>
	public enum RaidSummonStatus : long
	{
		/// <summary>なし</summary>
		None			= 0,
		/// <summary>自分で召喚した</summary>
		Self			= 1,
		/// <summary>救援で参加した</summary>
		Rescue			= 2,
		/// <summary>救援要請を出している</summary>
		NeedRescue		= 3,
	}
	/// <summary>
	/// ウェーブ種別
	/// </summary>
	public enum WaveType : long
	{
		/// <summary>なし</summary>
		None			= 0,
		/// <summary>通常</summary>
		Normal			= 1,
		/// <summary>ボス</summary>
		Boss			= 10,
		/// <summary>おまけ</summary>
		Bonus			= 20,
	}
	
	/// <summary>
	/// チュートリアルのステップ情報
	/// </summary>
	public enum TutorialStep : long
	{
		// クエスト用のステップ
		/// <summary>クエスト開始</summary>
        MissionStart	= 1,
		/// <summary>タップステップ</summary>
		MissionTap		= 2,
		/// <summary>チェインステップ</summary>
		MissionChain	= 3,
		/// <summary>ボスステップ</summary>
		MissionBoss		= 4,
		/// <summary>チュートリアルクエスト終了</summary>
		MissionEnd		= 5,
		
		/// <summary>クエスト結果</summary>
		MissionResult	= 6,
		/// <summary>ガチャ終了時</summary>
		GachaEnd		= 7,
		
		/// <summary>名前入力開始</summary>
		NameChangeStart = 8,
		/// <summary>名前入力終了</summary>
		NameChangeEnd	= 9,
		/// <summary>全チュートリアル終了条件の達成</summary>
		GuideEnd		= 10,
		
		/// <summary>パーティ編成指示</summary>
		QuestPartySelect = 11,
		
		/// <summary>クエスト画面終了</summary>
		QuestEnd		= 12,
		
		/// <summary>チュートリアル完全終了</summary>
		End				= 14,
		
		// 特殊用
		/// <summary>助っ人</summary>
		Assistant		= 100,
		/// <summary>宝箱解放条件を満たした</summary>
		Treasure		= 101,
		/// <summary>ビンゴ直前</summary>
		BingoStart		= 102,
		/// <summary>限定交換ポイント</summary>
		Gear			= 103,
		/// <summary>ビンゴ達成</summary>
		BingoAchieve	= 104,
		
		/// <summary>スキルアップ解放</summary>
		Skill_Up		= 110,
		/// <summary>イベントエリア開放</summary>
		EventArea		= 120,
		/// <summary>神々解放</summary>
		RaidOpen		= 130,
		/// <summary>神々TOP</summary>
		RaidTop			= 131,
		/// <summary>神々救難中</summary>
		RaidRescue		= 132,
		/// <summary>神々ブレイブ中</summary>
		RaidBravo		= 133,
	}
	/// <summary>
	/// エリア種別
	/// </summary>
	public enum AreaType : long
	{
		/// <summary>チュートリアル</summary>
		Tutorial			= 0,
		/// <summary>常設</summary>
		Normal				= 1,
		/// <summary>限定イベント</summary>
		EventStamina		= 10,
		/// <summary>神々</summary>
		RaidBoss			= 21,
	}
	/// <summary>
	/// エネミー種別
	/// </summary>
	public enum EnemyType : long
	{
		/// <summary>通常</summary>
		Normal			= 0,
		/// <summary>ボス</summary>
		Boss			= 1,
		/// <summary>宝箱</summary>
		Treasure		= 2,
		/// <summary>レイドボス</summary>
		RaidBoss		= 3,
		/// <summary>タワー用</summary>
		Tower			= 4,
	}
	
	/// <summary>
	/// スペシャルアイテム種別
	/// </summary>
	public enum PopItem : long
	{
		/// <summary>なし</summary>
		None			= 0,
		/// <summary>回復</summary>
		Potion			= 1,
		/// <summary>一撃</summary>
		Huge			= 2,
		/// <summary>防御</summary>
		Guard			= 3,
	}
	/// <summary>
	/// ジェム種別
	/// </summary>
	public enum GemForm : long {
		/// <summary>通常</summary>
		Normal		= 0,
		/// <summary>月額</summary>
		Monthly		= 1,
	};
	// =====================================================================
	
	/// <summary> セッションID </summary>
	public String SessionId { get; set; }
	/// <summary> 自分のユーザー情報 </summary>
	public User My { get; set; }
	/// <summary> システムコンフィグ </summary>
	public ConfigData Config { get; set; }
	/// <summary> 状態データ </summary>
	public StatusData Status { get; set; }
	/// <summary> 討伐データ </summary>
	public RaidData Raid { get; set; }
	/// <summary> プレイ中のエリア </summary>
	public PlayArea Area { get; set; }
	/// <summary> 現在時刻 </summary>
	public TimeNow Now { get; set; }
	/// <summary> フレンドのユーザー名 </summary>
	public String FriendUserName { get; set; }
	/// <summary> フレンド人数 </summary>
	public Int64 FriendCount { get; set; }
	/// <summary> フレンドポイント </summary>
	public Int64 FriendPoint { get; set; }
	/// <summary> イベントビンゴか </summary>
	public bool IsEventBingo { get; set; }
	/// <summary> 新しいイベントビンゴか </summary>
	public bool IsNewEventBingo { get; set; }
	
	/// <summary>
	/// ユーザー情報のデータ構造
	/// </summary>
	public class User
	{
		/// <summary> ユーザ情報の初期化 </summary>
		public User (Dictionary<string, object> response)
		{
			Id = response["id"].ToString();
			UserId = response["user_id"].ToString();
			Name = response["name"].ToString();
			
			Level = (int)Int64.Parse (response["level"].ToString());
			Logger.info("Level -> "+Level);
			
			MaxLevel = (int)Int64.Parse (response["max_level"].ToString());
			Logger.info("MaxLevel -> "+MaxLevel);
			
			PartyNo = Int64.Parse (response["party_no"].ToString());
			Logger.info("PartyNo -> "+PartyNo);
			
			Experience = Int64.Parse (response["experience"].ToString());
			Logger.info("Experience -> "+Experience);
			
			NowLevelExperience = Int64.Parse (response["now_level_experience"].ToString());
			Logger.info("NowLevelExperience -> "+NowLevelExperience);
			
			NextExperience = Int64.Parse (response["next_experience"].ToString());
			Logger.info("NextExperience -> "+NextExperience);
			
			Stamina = Int64.Parse (response["stamina"].ToString());
			Logger.info("Stamina -> "+Stamina);
			
			MaxStamina = Int64.Parse (response["max_stamina"].ToString());
			Logger.info("MaxStamina -> "+MaxStamina);
            
            RecoveryTime = response.ContainsKey("recovery_time") ? DateTime.Parse(response["recovery_time"].ToString() ) : DateTime.MinValue;
            Logger.info("RecoveryTime -> "+RecoveryTime);
			
			Cost = Int64.Parse (response["cost"].ToString());
			Logger.info("Cost -> "+Cost);
			
			Coin = Int64.Parse (response["coin"].ToString());
			Logger.info("Coin -> "+Coin);
			
			Gem = Int64.Parse (response["gem"].ToString());
			Logger.info("Gem -> "+Gem);
			
			Gear = Int64.Parse (response["gear"].ToString());
			Logger.info("Gear -> "+Gear);
			
			FriendPoint = Int64.Parse (response["friend_point"].ToString());
			Logger.info("FriendPoint -> "+FriendPoint);
			
			RaidPoint = Int64.Parse (response["raid_point"].ToString());
			Logger.info("RaidPoint -> "+RaidPoint);
			
			PartyRank = Int64.Parse (response["party_rank"].ToString());
			Logger.info("PartyRank -> "+PartyRank);
			
			MonsterBoxCount = Int64.Parse (response["monster_box_count"].ToString());
			Logger.info("MonsterBoxCount -> "+MonsterBoxCount);
			
			MaxMonsterBoxCount = Int64.Parse (response["max_monster_box_count"].ToString());
			Logger.info("MaxMonsterBoxCount -> "+MaxMonsterBoxCount);
			
			MaxFriendCount = Int64.Parse (response["max_friend_count"].ToString());
			Logger.info("MaxFriendCount -> "+MaxFriendCount);
			
			Message = response["message"].ToString();
			Logger.info("Message -> "+Message);
			
			FriendCode = response["friend_code"].ToString();
			Logger.info("FriendCode -> "+FriendCode);

			FriendCount = response["friend_count"].ToString();
			Logger.info("FriendCount -> "+FriendCount);

			RequestFriendCount = response["request_friend_count"].ToString();
			Logger.info("RequestFriendCount -> "+RequestFriendCount);
			
			String text = "Extend::";
			text += " Stamina:" + MaxStamina;
			text += " Cost:" + Cost;
			text += " MonsterBox:" + MaxMonsterBoxCount;
			text += " Friend:" + MaxFriendCount;
			Logger.info("<color=yellow>"+text+"</color>");

			LeaderMonsterId = response["leader_monster_id"].ToString();
			LeaderMonsterName = response["leader_monster_name"].ToString();
			LeaderMonsterModelId = response["leader_monster_model_id"].ToString();
			LeaderMonsterLevel = Int64.Parse (response["leader_monster_level"].ToString());
			LeaderMonsterType = (MonsterType)Int64.Parse (response["leader_monster_type"].ToString());
			
			TutorialProgress = response.ContainsKey("tutorial_progress") ? Int64.Parse (response["tutorial_progress"].ToString()) : 0;
			Logger.info("<color=cyan>-------tutorial_progress:"+TutorialProgress+"</color>");
			
			if( response.ContainsKey("tutorial_flag") ) {
				Dictionary<string, object> dict = response["tutorial_flag"] as Dictionary<string, object>;
				TutorialFlag = new Dictionary<long, bool>();
				foreach( KeyValuePair<string, object> pair in dict ) {
					Logger.info("<color=cyan>-------tutorial_flag:"+pair.Key+":"+pair.Value.ToString()+"</color>");
					TutorialFlag.Add( Int64.Parse(pair.Key), pair.Value.ToString() == "1" );
				}
			}

			if (response.ContainsKey("select_bingo_type")) {
				SelectBingoType = (BingoType)Int64.Parse (response["select_bingo_type"].ToString());
			}
		}
		
		/// <summary> ユーザ識別子 </summary>
		public String Id { get; set; }
		/// <summary> ユーザID </summary>
		public String UserId { get; set; }
		/// <summary> ユーザ名 </summary>
		public String Name { get; set; }
		/// <summary> レベル </summary>
		public Int64 Level { get; set; }
		/// <summary> 最大レベル </summary>
		public Int64 MaxLevel { get; set; }
		/// <summary> パーティ番号 </summary>
		public Int64 PartyNo { get; set; }
		/// <summary> 現在の経験値 </summary>
		public Int64 Experience { get; set; }
		/// <summary> 現在のレベルの獲得済み経験値 </summary>
		public Int64 NowLevelExperience { get; set; }
		/// <summary> 次のレベルに必要な経験値 </summary>
		public Int64 NextExperience { get; set; }
		/// <summary> 現在のスタミナ </summary>
		public Int64 Stamina { get; set; }
		/// <summary> 最大スタミナ </summary>
		public Int64 MaxStamina { get; set; }
		/// <summary> 次回回復日時 </summary>
		public DateTime RecoveryTime { get; set; }
		/// <summary> コスト </summary>
		public Int64 Cost { get; set; }
		/// <summary> コイン残 </summary>
		public Int64 Coin { get; set; }
		/// <summary> ジェム </summary>
		public Int64 Gem { get; set; }
		/// <summary> 限定交換ポイント </summary>
		public Int64 Gear { get; set; }
		/// <summary> フレンドポイント </summary>
		public Int64 FriendPoint { get; set; }
		/// <summary> レイドポイント </summary>
		public Int64 RaidPoint { get; set; }
		/// <summary> パーティランク </summary>
		public Int64 PartyRank { get; set; }
		/// <summary> モンスター所持数 </summary>
		public Int64 MonsterBoxCount { get; set; }
		/// <summary> 最大モンスター所持数 </summary>
		public Int64 MaxMonsterBoxCount { get; set; }
		/// <summary> 最大フレンド数 </summary>
		public Int64 MaxFriendCount { get; set; }
		/// <summary> ユーザーメッセージ </summary>
		public String Message { get; set; }
		/// <summary> フレンドコード </summary>
		public String FriendCode { get; set; }
		/// <summary> フレンド人数 </summary>
		public String FriendCount { get; set; }
		/// <summary> フレンド申請数 </summary>
		public String RequestFriendCount { get; set; }
		/// <summary> リーダーモンスター識別ID </summary>
		public String leader_monster_id { get; set; }
		/// <summary> リーダーモンスターモデル識別ID </summary>
		public String leader_monster_model_id { get; set; }
		/// <summary> リーダーモンスターモンスタータイプ </summary>
		public String leader_monster_type { get; set; }
		/// <summary> リーダーモンスター名 </summary>
		public String leader_monster_name { get; set; }
		/// <summary> リーダーモンスターレベル </summary>
		public Int64 leader_monster_level { get; set; }
		/// <summary> リーダーモンスター識別ID </summary>
		public String LeaderMonsterId { get; set; }
		/// <summary> リーダーモンスター名 </summary>
		public String LeaderMonsterName { get; set; }
		/// <summary> リーダーモンスターモデルID </summary>
		public String LeaderMonsterModelId { get; set; }
		/// <summary> リーダーモンスターレベル </summary>
		public Int64 LeaderMonsterLevel { get; set; }
		/// <summary> リーダーモンスター：タイプ </summary>
		public MonsterType LeaderMonsterType { get; set; }
		
		/// <summary> tutorial　完了したステップ </summary>
		public Int64 TutorialProgress { get; set; }
		/// <summary> そのチュートリアルのステップを完了したか </summary>
		public Dictionary<Int64, bool> TutorialFlag { get; set; }
		/// <summary> 選択中のビンゴカテゴリ </summary>
		public BingoType SelectBingoType { get; set; }
		
	}
	/// <summary> 状態データ </summary>
	public class StatusData
	{
		/// <summary> APIコールなどで受信する状態データの初期化 </summary>
		public StatusData (Dictionary<string, object> response)
		{
			NewRequestFriendCount = Int64.Parse (response["new_request_friend_count"].ToString());
			ShakeCount = Int64.Parse (response["shake_count"].ToString());
			ShakePeople = Int64.Parse (response["shake_people"].ToString());
			ShakeGachaToDay = Int64.Parse (response["shake_gacha_to_day"].ToString());
			ShakeTradeToDay = Int64.Parse (response["shake_trade_to_day"].ToString());
		}
		/// <summary> 新規フレンド申請数 </summary>
		public Int64 NewRequestFriendCount { get; set; }
		/// <summary> シェイク回数 </summary>
		public Int64 ShakeCount { get; set; }
		/// <summary> シェイクした人数 </summary>
		public Int64 ShakePeople { get; set; }
		/// <summary> 本日のシェイクガチャ回数 </summary>
		public Int64 ShakeGachaToDay { get; set; }
		/// <summary> 本日のシェイク取引回数 </summary>
		public Int64 ShakeTradeToDay { get; set; }
	}
	/// <summary> 討伐データ </summary>
	public class RaidData
	{
		/// <summary> 討伐データの初期化 </summary>
		public RaidData (Dictionary<string, object> response)
		{
			IsRequestRescue = Boolean.Parse (response["is_request_rescue"].ToString());
			RetryBossId = response["retry_boss_id"].ToString();
			ResultBossId = response["result_boss_id"].ToString();
			EndStatus = (RaidEndStatus)Int64.Parse(response["end_status"].ToString());
		}
		/// <summary> 救援要請中か </summary>
		public bool IsRequestRescue { get; set; }
		/// <summary> リトライ用ボスID </summary>
		public String RetryBossId { get; set; }
		/// <summary> リザルト用ボスID </summary>
		public String ResultBossId { get; set; }
		/// <summary> 討伐後の状態 </summary>
		public RaidEndStatus EndStatus { get; set; }
		
	}
	/// <summary> システムコンフィグデータ </summary>
	public class ConfigData
	{
		/// <summary> コンフィグデータの初期化 </summary>
		public ConfigData (Dictionary<string, object> response)
		{
			MaxCoinCount = Int64.Parse (response["max_coin_count"].ToString());
			MaxPartyCount = Int64.Parse (response["max_party_count"].ToString());
			MaxPartyMemberCount = Int64.Parse (response["max_party_member_count"].ToString());
			MaxMaterialCount = Int64.Parse (response["max_material_count"].ToString());
			MaxAttackAddition = Int64.Parse (response["max_attack_addition"].ToString());
			MaxHpAddition = Int64.Parse (response["max_hp_addition"].ToString());
			MaxDefenceAddition = Int64.Parse (response["max_defence_addition"].ToString());
			SellGearValue1 = Int64.Parse (response["sell_gear_value_1"].ToString());
			SellGearValue2 = Int64.Parse (response["sell_gear_value_2"].ToString());
			SellGearValue3 = Int64.Parse (response["sell_gear_value_3"].ToString());
			SellGearValue4 = Int64.Parse (response["sell_gear_value_4"].ToString());
			SellGearValue5 = Int64.Parse (response["sell_gear_value_5"].ToString());
			SellGearValue6 = Int64.Parse (response["sell_gear_value_6"].ToString());
			SellGearValue7 = Int64.Parse (response["sell_gear_value_7"].ToString());
			SellGearOtherRarity = Int64.Parse (response["sell_gear_other_rarity"].ToString());
			SellGearOtherCount = Int64.Parse (response["sell_gear_other_count"].ToString());
			SkillUpBonusHp1 = Int64.Parse (response["skill_up_bonus_hp_1"].ToString());
			SkillUpBonusHp2 = Int64.Parse (response["skill_up_bonus_hp_2"].ToString());
			SkillUpBonusHp3 = Int64.Parse (response["skill_up_bonus_hp_3"].ToString());
			SkillUpBonusHp4 = Int64.Parse (response["skill_up_bonus_hp_4"].ToString());
			SkillUpBonusHp5 = Int64.Parse (response["skill_up_bonus_hp_5"].ToString());
			SkillUpBonusHp6 = Int64.Parse (response["skill_up_bonus_hp_6"].ToString());
			SkillUpBonusHp7 = Int64.Parse (response["skill_up_bonus_hp_7"].ToString());
			SkillUpBonusAtk1 = Int64.Parse (response["skill_up_bonus_atk_1"].ToString());
			SkillUpBonusAtk2 = Int64.Parse (response["skill_up_bonus_atk_2"].ToString());
			SkillUpBonusAtk3 = Int64.Parse (response["skill_up_bonus_atk_3"].ToString());
			SkillUpBonusAtk4 = Int64.Parse (response["skill_up_bonus_atk_4"].ToString());
			SkillUpBonusAtk5 = Int64.Parse (response["skill_up_bonus_atk_5"].ToString());
			SkillUpBonusAtk6 = Int64.Parse (response["skill_up_bonus_atk_6"].ToString());
			SkillUpBonusAtk7 = Int64.Parse (response["skill_up_bonus_atk_7"].ToString());
			PowerUpBonusHp1 = Int64.Parse (response["power_up_bonus_hp_1"].ToString());
			PowerUpBonusHp2 = Int64.Parse (response["power_up_bonus_hp_2"].ToString());
			PowerUpBonusHp3 = Int64.Parse (response["power_up_bonus_hp_3"].ToString());
			PowerUpBonusHp4 = Int64.Parse (response["power_up_bonus_hp_4"].ToString());
			PowerUpBonusHp5 = Int64.Parse (response["power_up_bonus_hp_5"].ToString());
			PowerUpBonusHp6 = Int64.Parse (response["power_up_bonus_hp_6"].ToString());
			PowerUpBonusHp7 = Int64.Parse (response["power_up_bonus_hp_7"].ToString());
			PowerUpBonusAtk1 = Int64.Parse (response["power_up_bonus_atk_1"].ToString());
			PowerUpBonusAtk2 = Int64.Parse (response["power_up_bonus_atk_2"].ToString());
			PowerUpBonusAtk3 = Int64.Parse (response["power_up_bonus_atk_3"].ToString());
			PowerUpBonusAtk4 = Int64.Parse (response["power_up_bonus_atk_4"].ToString());
			PowerUpBonusAtk5 = Int64.Parse (response["power_up_bonus_atk_5"].ToString());
			PowerUpBonusAtk6 = Int64.Parse (response["power_up_bonus_atk_6"].ToString());
			PowerUpBonusAtk7 = Int64.Parse (response["power_up_bonus_atk_7"].ToString());
			MaxRequestFriendCount = Int64.Parse (response["max_request_friend_count"].ToString());
			SelectedNeedFriendNumber = Int64.Parse (response["selected_need_friend_number"].ToString());
			SelectedNeedOtherNumber = Int64.Parse (response["selected_need_other_number"].ToString());
			SelectedUpperLevel = Int64.Parse (response["selected_upper_level"].ToString());
			SelectedLowerLevel = Int64.Parse (response["selected_lower_level"].ToString());
			SelectedUpperExtendLevel = Int64.Parse (response["selected_upper_extend_level"].ToString());
			SelectedLowerExtendLevel = Int64.Parse (response["selected_lower_extend_level"].ToString());
			DefaultMaxMonsterBoxCount = Int64.Parse (response["default_max_monster_box_count"].ToString());
			MultiplyChallengePercent = Int64.Parse (response["multiply_challenge_percent"].ToString());
			AddChallengePerfect = Int64.Parse (response["add_challenge_perfect"].ToString());
			MultiplyTurnPercent = Int64.Parse (response["multiply_turn_percent"].ToString());
			MultiplyComboPercent = Int64.Parse (response["multiply_combo_percent"].ToString());
			MaximumLevelOfTheUser = Int64.Parse (response["maximum_level_of_the_user"].ToString());
			MaxMessageBoxCount = Int64.Parse (response["max_message_box_count"].ToString());
			FriendGachaPrice = Int64.Parse (response["friend_gacha_price"].ToString());
			PremiumGachaTicketPrice = Int64.Parse (response["premium_gacha_ticet_price"].ToString());
			PremiumGachaGemPrice = Int64.Parse (response["premium_gacha_gem_price"].ToString());
			PremiumLimitedGachaTicketPrice = Int64.Parse (response["premium_limited_gacha_ticet_price"].ToString());
			PremiumLimitedGachaGemPrice = Int64.Parse (response["premium_limited_gacha_gem_price"].ToString());
			SpecialGachaPrice = Int64.Parse (response["special_gacha_price"].ToString());
			RaidGachaPrice = Int64.Parse (response["raid_gacha_price"].ToString());
			
			FriendGachaFirstPrice = Int64.Parse (response["friend_gacha_first_price"].ToString());
			FriendGachaTenFirstPrice = Int64.Parse (response["friend_gacha_ten_first_price"].ToString());
			PremiumGachaTicketFirstPrice = Int64.Parse (response["premium_gacha_ticet_first_price"].ToString());
			PremiumGachaTicketTenFirstPrice = Int64.Parse (response["premium_gacha_ticet_ten_first_price"].ToString());
			PremiumGachaGemFirstPrice = Int64.Parse (response["premium_gacha_gem_first_price"].ToString());
			PremiumGachaGemTenFirstPrice = Int64.Parse (response["premium_gacha_gem_ten_first_price"].ToString());
			PremiumLimitedGachaTicketFirstPrice = Int64.Parse (response["premium_limited_gacha_ticet_first_price"].ToString());
			PremiumLimitedGachaTicketTenFirstPrice = Int64.Parse (response["premium_limited_gacha_ticet_ten_first_price"].ToString());
			PremiumLimitedGachaGemFirstPrice = Int64.Parse (response["premium_limited_gacha_gem_first_price"].ToString());
			PremiumLimitedGachaGemTenFirstPrice = Int64.Parse (response["premium_limited_gacha_gem_ten_first_price"].ToString());
			SpecialGachaFirstPrice = Int64.Parse (response["special_gacha_first_price"].ToString());
			SpecialGachaTenFirstPrice = Int64.Parse (response["special_gacha_ten_first_price"].ToString());
			RaidGachaFirstPrice = Int64.Parse (response["raid_gacha_first_price"].ToString());
			RaidGachaTenFirstPrice = Int64.Parse (response["raid_gacha_ten_first_price"].ToString());
			
			KeepAliveInterval = Int64.Parse (response["keep_alive_interval"].ToString());
			OpenLevelSkillUp = Int64.Parse (response["open_level_skill_up"].ToString());
			OpenLevelEventArea = Int64.Parse (response["open_level_event_area"].ToString());
			OpenLevelRaid = Int64.Parse (response["open_level_raid"].ToString());
			ShakeGachaCount = Int64.Parse (response["shake_gacha_count"].ToString());
			ShakeTradeCount = Int64.Parse (response["shake_trade_count"].ToString());
			Maintenance = Int64.Parse (response["maintenance"].ToString());
			InitMaxUserRank = Int64.Parse (response["init_max_user_rank"].ToString());
		}
		/// <summary> 最大所持ゴールド数 </summary>
		public Int64 MaxCoinCount { get; set; }
		/// <summary> パーティー最大保存可能数 </summary>
		public Int64 MaxPartyCount { get; set; }
		/// <summary> パーティー最大編成可能数 </summary>
		public Int64 MaxPartyMemberCount { get; set; }
		/// <summary> 最大素材数 </summary>
		public Int64 MaxMaterialCount { get; set; }
		/// <summary> 最大攻撃獲得量 </summary>
		public Int64 MaxAttackAddition { get; set; }
		/// <summary> 最大体力獲得量 </summary>
		public Int64 MaxHpAddition { get; set; }
		/// <summary> 最大防御獲得量 </summary>
		public Int64 MaxDefenceAddition { get; set; }
		/// <summary> ☆１売却時の限定交換ポイント数 </summary>
		public Int64 SellGearValue1 { get; set; }
		/// <summary> ☆２売却時の限定交換ポイント数 </summary>
		public Int64 SellGearValue2 { get; set; }
		/// <summary> ☆３売却時の限定交換ポイント数 </summary>
		public Int64 SellGearValue3 { get; set; }
		/// <summary> ☆４売却時の限定交換ポイント数 </summary>
		public Int64 SellGearValue4 { get; set; }
		/// <summary> ☆５売却時の限定交換ポイント数 </summary>
		public Int64 SellGearValue5 { get; set; }
		/// <summary> ☆６売却時の限定交換ポイント数 </summary>
		public Int64 SellGearValue6 { get; set; }
		/// <summary> ☆７売却時の限定交換ポイント数 </summary>
		public Int64 SellGearValue7 { get; set; }
		/// <summary> その他売却時のレアリティ </summary>
		public Int64 SellGearOtherRarity { get; set; }
		/// <summary> その他売却時の数 </summary>
		public Int64 SellGearOtherCount { get; set; }
		/// <summary> スキルアップ時のHPアップ量 </summary>
		public Int64 SkillUpBonusHp1 { get; set; }
		/// <summary> スキルアップ時のHPアップ量 </summary>
		public Int64 SkillUpBonusHp2 { get; set; }
		/// <summary> スキルアップ時のHPアップ量 </summary>
		public Int64 SkillUpBonusHp3 { get; set; }
		/// <summary> スキルアップ時のHPアップ量 </summary>
		public Int64 SkillUpBonusHp4 { get; set; }
		/// <summary> スキルアップ時のHPアップ量 </summary>
		public Int64 SkillUpBonusHp5 { get; set; }
		/// <summary> スキルアップ時のHPアップ量 </summary>
		public Int64 SkillUpBonusHp6 { get; set; }
		/// <summary> スキルアップ時のHPアップ量 </summary>
		public Int64 SkillUpBonusHp7 { get; set; }
		/// <summary> スキルアップ時の攻撃アップ量 </summary>
		public Int64 SkillUpBonusAtk1 { get; set; }
		/// <summary> スキルアップ時の攻撃アップ量 </summary>
		public Int64 SkillUpBonusAtk2 { get; set; }
		/// <summary> スキルアップ時の攻撃アップ量 </summary>
		public Int64 SkillUpBonusAtk3 { get; set; }
		/// <summary> スキルアップ時の攻撃アップ量 </summary>
		public Int64 SkillUpBonusAtk4 { get; set; }
		/// <summary> スキルアップ時の攻撃アップ量 </summary>
		public Int64 SkillUpBonusAtk5 { get; set; }
		/// <summary> スキルアップ時の攻撃アップ量 </summary>
		public Int64 SkillUpBonusAtk6 { get; set; }
		/// <summary> スキルアップ時の攻撃アップ量 </summary>
		public Int64 SkillUpBonusAtk7 { get; set; }
		/// <summary> 強化合成時のHPアップ量 </summary>
		public Int64 PowerUpBonusHp1 { get; set; }
		/// <summary> 強化合成時のHPアップ量 </summary>
		public Int64 PowerUpBonusHp2 { get; set; }
		/// <summary> 強化合成時のHPアップ量 </summary>
		public Int64 PowerUpBonusHp3 { get; set; }
		/// <summary> 強化合成時のHPアップ量 </summary>
		public Int64 PowerUpBonusHp4 { get; set; }
		/// <summary> 強化合成時のHPアップ量 </summary>
		public Int64 PowerUpBonusHp5 { get; set; }
		/// <summary> 強化合成時のHPアップ量 </summary>
		public Int64 PowerUpBonusHp6 { get; set; }
		/// <summary> 強化合成時のHPアップ量 </summary>
		public Int64 PowerUpBonusHp7 { get; set; }
		/// <summary> 強化合成時の攻撃アップ量 </summary>
		public Int64 PowerUpBonusAtk1 { get; set; }
		/// <summary> 強化合成時の攻撃アップ量 </summary>
		public Int64 PowerUpBonusAtk2 { get; set; }
		/// <summary> 強化合成時の攻撃アップ量 </summary>
		public Int64 PowerUpBonusAtk3 { get; set; }
		/// <summary> 強化合成時の攻撃アップ量 </summary>
		public Int64 PowerUpBonusAtk4 { get; set; }
		/// <summary> 強化合成時の攻撃アップ量 </summary>
		public Int64 PowerUpBonusAtk5 { get; set; }
		/// <summary> 強化合成時の攻撃アップ量 </summary>
		public Int64 PowerUpBonusAtk6 { get; set; }
		/// <summary> 強化合成時の攻撃アップ量 </summary>
		public Int64 PowerUpBonusAtk7 { get; set; }
		/// <summary> フレンド申請の最大数 </summary>
		public Int64 MaxRequestFriendCount { get; set; }
		/// <summary> 助っ人選択で必要なフレンド数 </summary>
		public Int64 SelectedNeedFriendNumber { get; set; }
		/// <summary> 助っ人選択で必要なフレンド以外の数 </summary>
		public Int64 SelectedNeedOtherNumber { get; set; }
		/// <summary> フレンド検索の時の選択範囲（最大レベル） </summary>
		public Int64 SelectedUpperLevel { get; set; }
		/// <summary> フレンド検索の時の選択範囲（最小レベル） </summary>
		public Int64 SelectedLowerLevel { get; set; }
		/// <summary> フレンド検索の時の選択範囲（拡張時/最大レベル） </summary>
		public Int64 SelectedUpperExtendLevel { get; set; }
		/// <summary> フレンド検索の時の選択範囲（拡張時/最小レベル） </summary>
		public Int64 SelectedLowerExtendLevel { get; set; }
		/// <summary> モンスター所持数の初期最大値 </summary>
		public Int64 DefaultMaxMonsterBoxCount { get; set; }
		/// <summary> チャレンジ達成時の倍率（％） </summary>
		public Int64 MultiplyChallengePercent { get; set; }
		/// <summary> パーフェクト時の加算量 </summary>
		public Int64 AddChallengePerfect { get; set; }
		/// <summary> ターン倍率（％） </summary>
		public Int64 MultiplyTurnPercent { get; set; }
		/// <summary> コンボ倍率（％） </summary>
		public Int64 MultiplyComboPercent { get; set; }
		/// <summary> ユーザーレベルの上限値 </summary>
		public Int64 MaximumLevelOfTheUser { get; set; }
		/// <summary> メッセージボックスの最大件数 </summary>
		public Int64 MaxMessageBoxCount { get; set; }
		/// <summary> フレンドガチャの料金 </summary>
		public Int64 FriendGachaPrice { get; set; }
		/// <summary> プレミアムガチャ（チケット）の料金 </summary>
		public Int64 PremiumGachaTicketPrice { get; set; }
		/// <summary> プレミアムガチャ（ジェム）の料金 </summary>
		public Int64 PremiumGachaGemPrice { get; set; }
		/// <summary> 限定ガチャ（チケット）の料金 </summary>
		public Int64 PremiumLimitedGachaTicketPrice { get; set; }
		/// <summary> 限定ガチャ（ジェム）の料金 </summary>
		public Int64 PremiumLimitedGachaGemPrice { get; set; }
		/// <summary> 特別ガチャの料金 </summary>
		public Int64 SpecialGachaPrice { get; set; }
		/// <summary> 神々ガチャの料金 </summary>
		public Int64 RaidGachaPrice { get; set; }
		
		/// <summary> フレンドガチャの初回料金 </summary>
		public Int64 FriendGachaFirstPrice { get; set; }
		/// <summary> フレンドガチャ（10回）の初回料金 </summary>
		public Int64 FriendGachaTenFirstPrice { get; set; }
		/// <summary> プレミアムガチャ（チケット）の初回料金 </summary>
		public Int64 PremiumGachaTicketFirstPrice { get; set; }
		/// <summary> プレミアムガチャ（チケット10回）の初回料金 </summary>
		public Int64 PremiumGachaTicketTenFirstPrice { get; set; }
		/// <summary> プレミアムガチャ（ジェム）の初回料金 </summary>
		public Int64 PremiumGachaGemFirstPrice { get; set; }
		/// <summary> プレミアムガチャ（ジェム10回）の初回料金 </summary>
		public Int64 PremiumGachaGemTenFirstPrice { get; set; }
		/// <summary> 限定ガチャ（チケット）の初回料金 </summary>
		public Int64 PremiumLimitedGachaTicketFirstPrice { get; set; }
		/// <summary> 限定ガチャ（チケット10回）の初回料金 </summary>
		public Int64 PremiumLimitedGachaTicketTenFirstPrice { get; set; }
		/// <summary> 限定ガチャ（ジェム）の初回料金 </summary>
		public Int64 PremiumLimitedGachaGemFirstPrice { get; set; }
		/// <summary> 限定ガチャ（ジェム10回）の初回料金 </summary>
		public Int64 PremiumLimitedGachaGemTenFirstPrice { get; set; }
		/// <summary> 特別ガチャの初回料金 </summary>
		public Int64 SpecialGachaFirstPrice { get; set; }
		/// <summary> 特別ガチャ10回の初回料金 </summary>
		public Int64 SpecialGachaTenFirstPrice { get; set; }
		/// <summary> 神々ガチャの初回料金 </summary>
		public Int64 RaidGachaFirstPrice { get; set; }
		/// <summary> 神々ガチャ10回の初回料金 </summary>
		public Int64 RaidGachaTenFirstPrice { get; set; }
		/// <summary> キープアライブ間隔 </summary>
		public Int64 KeepAliveInterval { get; set; }
		/// <summary> スキルアップ開放条件 </summary>
		public Int64 OpenLevelSkillUp { get; set; }
		/// <summary> イベントエリア開放条件 </summary>
		public Int64 OpenLevelEventArea { get; set; }
		/// <summary> 神々開放条件 </summary>
		public Int64 OpenLevelRaid { get; set; }
		/// <summary> シェイクガチャ回数 </summary>
		public Int64 ShakeGachaCount { get; set; }
		/// <summary> シェイク取引回数 </summary>
		public Int64 ShakeTradeCount { get; set; }
		/// <summary> メンテナンスフラグ (1:メンテナンス中, 0:通常) </summary>
		public Int64 Maintenance { get; set; }
		
		/// <summary> ユーザーランクの初期最大値 </summary>
		public Int64 InitMaxUserRank { get; set; }
	}
	
	/// <summary>
	/// プレイ中のエリアを表すクラス
	/// </summary>
	public class PlayArea
	{
		/// <summary> プレイ中のエリア</summary>
		public String AreaId { get; set; }
		/// <summary> プレイ中の難易度</summary>
		public QuestMenu.DifficultType Difficult { get; set; }
		
		public PlayArea(){
			AreaId		= "0";
			Difficult	= QuestMenu.DifficultType.NONE;
		}
	}
	/// <summary> 
	/// 時刻を保持します
	/// サーバ時刻の更新と、ローカルDateTimeの取得ができるようになっています
	/// </summary>
	public class TimeNow
	{
		/// <summary> ローカルDateTimeNowを記録 </summary>
		/// <param name="serverTime"> サーバ時刻 </param>
		public TimeNow(String serverTime){
			ServerTime = DateTime.Parse(serverTime);
		}
		
		/// <summary> ローカルから差分時刻を計算して返します </summary>
		public DateTime DateTimeNow {
			get {
				// サーバ時刻が未登録なら初期値を返す
				if (ServerTime.Ticks == 0) {
					return new DateTime();
				}
				// 記録したTickとDiffTickの値を返す
				return new DateTime( ServerTime.Ticks + differenceTime.ElapsedTicks );
			}
		}
		
		private DateTime serverDateTime;
		public Stopwatch differenceTime;
		
		/// <summary> サーバ時刻 </summary>
		public DateTime ServerTime {
			// 受け取る
			get {
				return serverDateTime;
			}
			// 送る
			set {
				serverDateTime = value;
				if( differenceTime != null ) {
					differenceTime.Reset();
					differenceTime.Start();
				} else {
					differenceTime = Stopwatch.StartNew();
				}
			}
		}
	}
}
