/*
 * Builds the monster menu's three party panels and keeps the one chosen by SelectPartyId in the
 * center of a horizontal scroll. Start clones each template in _partyObjList under this object.
 * CreateIcon then fills each clone with five monster icons, sums their cost against the party cost
 * limit, and lays out the cost labels and background from the number of digits in that limit.
 * Update rebuilds everything when MonsterMenuUpdateFlag is raised. It also snaps the scroll back
 * to zero once it has moved a whole panel width, stepping SelectPartyId with wrap-around, and
 * SetPartyObjXpos places the chosen party at the center with its neighbours to the right and left.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Pluto
{
	namespace Menu
	{
		public class MonsterMenuIconCreate : MonoBehaviour
		{
			/// <summary>
			/// X positions for the center, right and left slots; SetPartyObjXpos hands them out
			/// starting from the chosen party.
			/// </summary>
			private float[]					_partyObjOfsX = { 0, 1136, -1136 };
			/// <summary>
			/// Per-party totals, reset at the start of each CreateIcon and added to by
			/// CreateMonsterIcon for every filled slot.
			/// </summary>
			private long					_hpAll;
			private long					_atkAll;
			private long					_hitAll;
			private long					_costAll;
			private SceneMonsterBox			_monsterData;
			private Vector3					_scrollPos;
			/// <summary>
			/// One entry per CreateIcon call, matched by index with _costOverObjList, which holds
			/// that party's cost label.
			/// </summary>
			private List<bool>				_costOverList = new List<bool>();
			private List<GameObject>		_costOverObjList = new List<GameObject>();
			/// <summary>
			/// Shifts the AllCost label left by 12 units for each digit of the cost limit beyond
			/// two.
			/// </summary>
			private float					_partyCostOfsX = -12.0f;											//パーティコスト表示位置について
			private float					_costBgPosX    = 170.5f;											//Agent総コスト背景位置
			private int						_costBgW       = 300;											//Agent総コスト背景幅
			/// <summary>
			/// For each digit beyond two, the cost background moves left by _costBgAddPosX and
			/// widens by _costBgAddW from its base position and width.
			/// </summary>
			private float					_costBgAddPosX = 8.0f;											//Agentコスト背景位置
			private int						_costBgAddW    = 16;											//Agentコスト背景幅

			//モンスターアイコンデータ
			public GameObject				_iconObject1;
			/// <summary>
			/// Each of _iconObject1 to _iconObject5 is the template for one party slot, chosen by
			/// slot index in CreateMonsterIcon.
			/// </summary>
			public GameObject				_iconObject2;
			public GameObject				_iconObject3;
			public GameObject				_iconObject4;
			public GameObject				_iconObject5;

			private	List<GameObject>		_partyObjCloneList = new List<GameObject>();								//Agent編成情報Clone用リスト
			/// <summary>
			/// Templates for the party panels; SetPartyObjXpos indexes their clones from 0 to 2, so
			/// three are expected.
			/// </summary>
			public	List<GameObject>		_partyObjList = new List<GameObject>();										//Agent編成情報リスト
			public	GameObject				_scrollObj;																	//移動用スクロールオブジェクト
			#region PUBLIC_METHOD

			void Start	() 	{
			
				_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();

				// Agent編成情報リストを渡す
				_partyObjCloneList.Clear();
				// The clones, not the templates, receive the icons, so a rebuild can destroy and
				// recreate them.
				foreach (GameObject elem in _partyObjList)
				{
					GameObject clone_obj = NGUITools.AddChild( gameObject, elem );
					clone_obj.name = elem.name;
					_partyObjCloneList.Add(clone_obj);
				}

				int i = 0;

				// Agent編成情報作成
				foreach( GameObject elem in _partyObjCloneList )
				{
					// The position in the clone list becomes the party id used to fetch team
					// monsters and tag the organize button.
					CreateIcon( i, elem );
					i++;
				}
					
				// 現在の中心編成を取得	
				_scrollPos = _scrollObj.transform.localPosition;

				// 編成スクロールオブジェクトの位置を設定
				SetPartyObjXpos( _monsterData.SelectPartyId );

			}
			
			//-----------------------------------------------------------------------------
			//表示用Agentアイコンを作成
			//-----------------------------------------------------------------------------
		void CreateIcon( int id,GameObject obj )
			{
				var parent_obj = obj;
				// Totals are reset for each party, so every panel shows only its own cost.
				_costAll = 0;
				_hpAll = _atkAll = _hitAll = 0;

				// All five slots must be filled before the total is read for the AllCost label.
				CreateMonsterIcon( id,0,"1",parent_obj );
				CreateMonsterIcon( id,1,"2",parent_obj );
				CreateMonsterIcon( id,2,"3",parent_obj );
				CreateMonsterIcon( id,3,"4",parent_obj );
				CreateMonsterIcon( id,4,"5",parent_obj );
				
				UILabel partyCost =  parent_obj.transform.Find("AllCost/CostAllNumFont").GetComponent<UILabel>();
				partyCost.text = _costAll.ToString();

				// 編成コストのリミットを設定する
				long partyLimitCost = 0;
				// The cost limit comes from the player record when one exists, otherwise from
				// SceneMonsterBox.PartyMaxCost.
				if( UniqueComponent<gv>.Instance.My != null )
				{
					partyLimitCost = UniqueComponent<gv>.Instance.My.Cost;
				}
				else
				{
					partyLimitCost = _monsterData.PartyMaxCost;
				}

				// コストオーバーフラグ
				var costOverFlag = false;
				
				// コスト表示の設定
				if(_costAll > partyLimitCost)
				{
					// When over the limit, the label keeps its current color and its TweenColor
					// components.
					costOverFlag = true;
				}
				else
				{
					// Within the limit, the label is set to white and every TweenColor on it is
					// destroyed immediately, so no color animation is left running.
					partyCost.color= new Color(1.0f, 1.0f, 1.0f);

					if( parent_obj.transform.Find ("AllCost/CostAllNumFont").gameObject.GetComponents<TweenColor> () != null )
					{
						var tween_color = parent_obj.transform.Find ("AllCost/CostAllNumFont").gameObject.GetComponents<TweenColor> ();
						foreach (TweenColor elem in tween_color)
						{
							GameObject.DestroyImmediate( elem, true );
						}
					}
				}

				// コストオーバーフラグを設定
				_costOverList.Add (costOverFlag);

				// コストオーバーエフェクトオブジェクトを設定
				_costOverObjList.Add( parent_obj.transform.Find ("AllCost/CostAllNumFont").gameObject );

				// コスト表示の位置を調整
				GameObject costObj = parent_obj.transform.Find ("AllCost").gameObject;

				var costPos = costObj.transform.localPosition;

				// For a limit of 1500 (four digits), x = -12 * (4 - 2) = -24; limits of one or two
				// digits give 0.
				if( partyLimitCost.ToString().Length > 2 )
				{
					costPos.x = _partyCostOfsX * (partyLimitCost.ToString().Length - 2);
				}
				else
				{
					costPos.x = 0;
				}

				costObj.transform.localPosition = costPos;

				// コスト背景の位置を調整
				costObj = parent_obj.transform.Find ("BgCost").gameObject;

				UISprite costSprite = costObj.GetComponent<UISprite> ();

				costPos = costObj.transform.localPosition;

				if( partyLimitCost.ToString().Length > 2 )
				{
					// For a four-digit limit, the background x is 170.5 - 8 * 2 = 154.5 and its
					// width is 300 + 16 * 2 = 332; shorter limits keep 170.5 and 300.
					costPos.x = _costBgPosX - (_costBgAddPosX * (partyLimitCost.ToString().Length - 2));
					costSprite.width = _costBgW + (_costBgAddW * (partyLimitCost.ToString().Length - 2));
				}
				else
				{
					costPos.x = _costBgPosX;
					costSprite.width = _costBgW;
				}

				costObj.transform.localPosition = costPos;

				// 編成上限コストの文字列
				partyCost =  parent_obj.transform.Find("CostLimitFont").GetComponent<UILabel>();
				// Shown after the total label as "/" plus the limit, for example "/1500".
				partyCost.text = "/" + partyLimitCost.ToString();

				// 編成再編ボタンのIDデータを分かるように格納する
				parent_obj.transform.Find( "PartyOrganizeButton" ).GetComponent<MonsterIconData>().PartyId = id;
			}
			
	/// <summary>
	/// Adds one slot icon under parent_obj and tags it with its party and slot; filled slots add
	/// their cost, HP, attack and SkillUpCount to the running totals.
	/// </summary>
	void CreateMonsterIcon(int party,int id, string id_str,GameObject parent_obj )
			{
				var master_obj = _iconObject1;
				
				// Slot ids 0 to 4 pick their own template; any other id keeps _iconObject1.
				switch( id )
				{
				case 0:
					master_obj = _iconObject1;
					break;
				case 1:
					master_obj = _iconObject2;
					break;
				case 2:
					master_obj = _iconObject3;
					break;
				case 3:
					master_obj = _iconObject4;
					break;
				case 4:
					master_obj = _iconObject5;
					break;
				default:
					break;
				}
				
				GameObject icon_obj = NGUITools.AddChild( parent_obj, master_obj );
				
				icon_obj.name = "MonsterMenuIcon" + id_str;

				// A null result means the slot is empty, and this is handled just below.
				Pluto.Model.Monster data = Director.GameData.GetTeamMonsterAt( party,id);
				
				GameObject iconObj = icon_obj.transform.Find("PartyIcon"+id_str).gameObject;
				
				// アイコンオブジェクトにモンスターデータ情報を保持しておく
				iconObj.GetComponent<MonsterIconData>().BaseMonster = data;
				iconObj.GetComponent<MonsterIconData>().PartyId = party;
				iconObj.GetComponent<MonsterIconData>().PartySlotId = id;
				
				// For an empty slot the monster icon is hidden and the PartyNoIcon placeholder
				// shown; the placeholder carries the same party and slot ids.
				if( data == null )
				{
					iconObj.SetActive( false );

					icon_obj.transform.Find("PartyNoIcon").gameObject.SetActive(true);
					icon_obj.transform.Find("PartyNoIcon").gameObject.GetComponent<MonsterIconData>().PartyId = party;
					icon_obj.transform.Find("PartyNoIcon").gameObject.GetComponent<MonsterIconData>().PartySlotId = id;
				}
				else
				{
					iconObj.SetActive( true );

					icon_obj.transform.Find("PartyNoIcon").gameObject.SetActive(false);

					// Only filled slots add to the cost, so an empty party totals 0.
					_costAll += data.Cost;

					MonsterBoxCommon monBox = GameObject.Find("MonsterBox").GetComponent<MonsterBoxCommon>();

					//Agentアイコン
					monBox.MonsterIconSetSprite( iconObj,data );
						
					//レベル
					monBox.MonsterIconLevelSet( iconObj.transform.Find( "PartyLevelFont"+id_str ).gameObject,iconObj.transform.Find( "PartyLevelNumFont"+id_str ).gameObject,data);
						
					//My編成判定
					GameObject rightIcon = iconObj.transform.Find("RightIcon").gameObject;

					monBox.MonsterIconRightSetSprite( rightIcon,data );

					//ロック表示
					GameObject lockedIcon = iconObj.transform.Find("LockedIcon").gameObject;

					monBox.MonsterIconLockedSetSprite( lockedIcon,data );
						
					// _hitAll adds SkillUpCount, not a hit value.
					_hpAll += data.Hp;
					_atkAll += data.Attack;
					_hitAll += data.SkillUpCount;
				}
			}
			
			#endregion
			
			#region PRIVATE_METHOD
			
			#endregion
			
			#region UNITY_MONO
			//-----------------------------------------------------------------------------
			void Update () {
				// 編成情報を再作成
				if( _monsterData != null && _monsterData.MonsterMenuUpdateFlag )
				{
					// アップデートフラグをオフ
					_monsterData.MonsterMenuUpdateFlag = false;

					// Party ids restart from 0 for the rebuilt clones.
					var id = 0;

					// 編成情報リストを渡す
					foreach (GameObject elem in _partyObjCloneList)
					{
						// The old clones are destroyed before new ones are made, so the panels are
						// not duplicated.
						GameObject.DestroyImmediate( elem, true );
					}
					_partyObjCloneList.Clear();
					foreach (GameObject elem in _partyObjList)
					{
						GameObject clone_obj = NGUITools.AddChild( gameObject, elem );
						clone_obj.name = elem.name;
						_partyObjCloneList.Add(clone_obj);
					}

					// 編成情報作成
					foreach( GameObject elem in _partyObjCloneList )
					{
						CreateIcon( id,elem );
						id++;
					}
					
					// 現在の中心編成を取得	
					_scrollPos = _scrollObj.transform.localPosition;

					// 編成スクロールオブジェクトの位置を設定
					SetPartyObjXpos( _monsterData.SelectPartyId );
				}

				// Works out how many whole panel widths the scroll has moved: truncating x / 1135
				// gives -1 at x = -1200, 0 at x = 500 and 1 at x = 1200. After the sign flip,
				// dragging left by one panel steps the party forward and dragging right steps it
				// back.
				if( 1135.0f >= _scrollObj.transform.localPosition.x || -1135.0f <= _scrollObj.transform.localPosition.x )
				{
					// スクロールオブジェクトの位置情報を取得	
					_scrollPos = _scrollObj.transform.localPosition;

					// 編成数で切り捨て　0か-1
					int id = (int)_scrollPos.x / 1135;
					
					// マイナスを解除
					id *= -1;

					// IDが変動している場合は
					if( id != 0 )
					{
						// スクロールオブジェクトの位置を0に戻す
						var pos = _scrollObj.transform.localPosition;
						// Recentering the scroll to x = 0 lets SetPartyObjXpos place the new party
						// there.
						pos.x = 0;
						_scrollObj.transform.localPosition = pos;

						// 移動後のadd編成情報を中心軸となっている位置情報を渡し
						// 外枠の編成情報は画面外に置いておく
						var panel = _scrollObj.GetComponent<UIPanel>();
						// The clip offset is zeroed together with the position, and the
						// SpringPanel is disabled so no spring movement carries on after the snap.
						panel.clipOffset = new Vector2( 0.0f, 0.0f );

						var spring = _scrollObj.GetComponent<SpringPanel>();
						spring.enabled = false;

						// 選択中の編成IDを更新
						_monsterData.SelectPartyId += id;
						// Wraps around three parties: stepping forward from 2 goes to 0, and
						// stepping back from 0 goes to 2.
						if( _monsterData.SelectPartyId > 2 )
						{
							_monsterData.SelectPartyId = 0;
						}
						else if( _monsterData.SelectPartyId < 0 )
						{
							_monsterData.SelectPartyId = 2;
						}

						id = _monsterData.SelectPartyId;
						// Places the panels again around the updated selection.
						SetPartyObjXpos( id );
					}
				}
			}
			#endregion

			//-----------------------------------------------------------------------------
			//編成情報に編成情報を反映
			//-----------------------------------------------------------------------------
			void SetPartyObjXpos( int id )
			{
				// 編成情報の座標を移動
				for( int i = 0; i < 3;i++ )
				{
					// Places party id at 0, the next at 1136 and the one after at -1136, wrapping
					// modulo 3; for id 2 that puts party 2 at 0, party 0 at 1136 and party 1 at
					// -1136.
					Vector3 pos = _partyObjCloneList[id].transform.localPosition;
					pos.x = _partyObjOfsX[i];
					_partyObjCloneList[id].transform.localPosition = pos;
					id++;
					if( id >= 3 )
					{
						id = 0;
					}
				}
			}
		}
	}
}
