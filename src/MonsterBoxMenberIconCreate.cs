using UnityEngine;
using System;
using System.Collections.Generic;

namespace Pluto
{
namespace Menu
{
	public class MonsterBoxMenberIconCreate : MonoBehaviour
	{
		[SerializeField] GameObject _iconObject;
		[SerializeField] GameObject _hitObject;
		[SerializeField] GameObject _hitSoObject;
		[SerializeField] GameObject _cancelObject;
		[SerializeField] UIScrollView _scrollView;
		
		private SceneMonsterBox _monsterData;

		private Vector3 _monsterIconPos = new Vector3(-300.0f, 194.0f, 0.0f);
		private Vector3 _viewOrigin = new Vector3(-72.0f, -92.0f, 0.0f);
		private Vector2 _clipOffset = new Vector2(0.0f,-34.0f);
		
		private int _monsterIconColumn = 6;
		private int _monsterIconRow = 6;
		private float _monsterIconXOfs = 120.0f;
		private float _monsterIconYOfs = 128.0f;
		private float _monsterIconYSoOfs = 16.0f;
		private List<GameObject> _monsterIconList = new List<GameObject>();
		
		private int _visibleRow = Int32.MinValue;
		private List<GameObject> _visibleIcons = new List<GameObject>();
		
		void Start ()
		{
			if (_monsterData == null){_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();}
		}
		
		private void MakeMonsterIcon()
		{
			MonsterBoxCommon common = _monsterData.GetComponent<MonsterBoxCommon>();
			GameObject parentObj = gameObject;
			// The panel position and clip offset are reset before rebuilding, so the row index in
			// Update starts from the same origin.
			parentObj.transform.parent.localPosition = _viewOrigin;
			UIPanel panel = parentObj.transform.parent.gameObject.GetComponent<UIPanel>();
			panel.clipOffset = _clipOffset;
			
			long monsterListNum = _monsterData.SortMonsterList.Count;
			long i;
			int j = 0;
			Vector3 p = _monsterIconPos;
		
			_monsterIconList.Clear();
			_monsterData.MonsterListNum = 0;
		
			// The cancel icon takes slot 0 only while a party slot is being edited and a monster
			// is already selected.
			if (_monsterData.SelectPartyId != 0 || _monsterData.SelectPartySlotId != 0)
			{
				if (_monsterData.SelectMonster != null)
				{
					GameObject monsterIcon = NGUITools.AddChild(parentObj, _cancelObject);
					monsterIcon = monsterIcon.transform.FindChild("Icon").gameObject;
					monsterIcon.transform.localPosition = p;
					UISprite iconSprite = monsterIcon.GetComponent<UISprite>();
					iconSprite.depth = 400;
					p.x += _monsterIconXOfs;
					_monsterIconList.Add(monsterIcon);
					_monsterData.MonsterListNum++;
					j++;
				}
			}

			long totalCost = 0;
			if (UniqueComponent<gv>.Instance.My != null)
			{
			totalCost = UniqueComponent<gv>.Instance.My.Cost;
			}
			else{
				totalCost = _monsterData.PartyMaxCost;
			}
			
			// Used as a set of monsters that already have an icon, so the last pass gives every
			// other monster a masked icon.
			Dictionary<Pluto.Model.Monster,int> dictionaryMonster = new Dictionary<Pluto.Model.Monster,int>();
			
			long monsterCost = 0;
			
			for (i = 0; i < monsterListNum; i++)
			{
				Pluto.Model.Monster monster = _monsterData.SortMonsterList[(int)i];

				if ((long)monster.Type > 4)
				{
					continue;
				}
				if (_monsterData.PartyUseMonster(monster.Id, _monsterData.SelectPartyId) == true)
				{
					continue;
				}
				
				
				// The selected monster is not counted against the cost, because it is the one
				// being swapped out.
				if (_monsterData.SelectMonster == null ||
				    monster.Id != _monsterData.SelectMonster.Id)
				{
					monsterCost += monster.Cost;
				}
				
				// make monster icon
				CreateMonsterIcon(monster, ref p, ref j, (int)i, common, _monsterData.SelectMonster != null && monster.Id == _monsterData.SelectMonster.Id);
				
				dictionaryMonster[monster] = 1;
			}
		
			// Clamped at zero. For example, total 100 and used 70 leave 30, so only party members
			// costing 30 or less get an unmasked icon in the second pass.
			long monsterLeftCost = totalCost - monsterCost;
			
			if (monsterLeftCost < 0)
			{
				monsterLeftCost = 0;
			}
			
			if (monsterLeftCost > 0)
			{
				for (i = 0; i < monsterListNum; i++)
				{
					Pluto.Model.Monster monster = _monsterData.SortMonsterList[(int)i];
					
					
					if (monster.Cost > monsterLeftCost)
					{
						continue;
					}
					
					if ((long)monster.Type > 4)
					{
						continue;
					}
					
					if (_monsterData.PartyUseMonster(monster.Id, _monsterData.SelectPartyId) == false)
					{
						continue;
					}
					
					
					// make monster icon
					CreateMonsterIcon(monster, ref p, ref j, (int)i, common);
					
					dictionaryMonster[monster] = 1;
				}
			}
			
			for (i = 0; i < monsterListNum; i++)
			{
				Pluto.Model.Monster monster = _monsterData.SortMonsterList[(int)i];
				
				if (dictionaryMonster.ContainsKey(monster) == false)
				{
					// make monster icon
					CreateMonsterIcon(monster, ref p, ref j, (int)i, common, true);
				}
			}
			
			monsterListNum = _monsterData.MonsterListNum;
			// Pads to whole rows with at least four rows. For example, 13 icons pad to 18, which
			// is raised to 24.
			long surplus = monsterListNum % _monsterIconColumn;
			
			if (surplus > 0)
			{
				monsterListNum += _monsterIconColumn - surplus;
			}
			
			bool placeFour = false;
			
			if (monsterListNum < _monsterIconColumn * 4)
			{
				monsterListNum = _monsterIconColumn * 4;
				placeFour = true;
			}
			for (i = _monsterData.MonsterListNum; i < monsterListNum; i++)
			{

				GameObject monsterIcon = NGUITools.AddChild(parentObj, _hitObject);
				_monsterIconList.Add(monsterIcon);
				
				Vector3 pos = monsterIcon.transform.localPosition;
				pos.x = p.x;
				pos.y = p.y;
				monsterIcon.transform.localPosition = pos;
				p.x += _monsterIconXOfs;
				j++;
				
				if (j >= _monsterIconColumn)
				{
					j = 0;
					p.x = _monsterIconPos.x;
					p.y -= _monsterIconYOfs;
				}
			}
			// Moves up half a row and down half a bottom-strip step (+64 - 8 = +56), so the strip
			// starts just under the last row.
			p.y += _monsterIconYOfs * 0.5f;
			p.y -= _monsterIconYSoOfs * 0.5f;

			if (placeFour == true)
			{
				monsterListNum += 4;
			}
			else
			{
				monsterListNum += 6;
			}
			for (; i < monsterListNum; i++)
			{
				GameObject monsterIcon = NGUITools.AddChild(parentObj, _hitSoObject);
				_monsterIconList.Add(monsterIcon);
				
				Vector3 pos = monsterIcon.transform.localPosition;
				pos.x = 0.0f;
				pos.y = p.y;
				monsterIcon.transform.localPosition = pos;
				p.y -= _monsterIconYSoOfs;
			}
		}
		
		private void CreateMonsterIcon(Pluto.Model.Monster monster, ref Vector3 p, ref int j, int i,
									   MonsterBoxCommon common, bool masked = false)
		{
			GameObject parentObj = gameObject;
			GameObject monsterIcon = NGUITools.AddChild(parentObj, _iconObject);
			monsterIcon.name = "MonsterMemberIcon" + monster.Id;
			monsterIcon.transform.localPosition = p;
			// Icons start hidden, and Update shows only those in the visible rows.
			monsterIcon.SetActive(false);
			
			MonsterIconData data = monsterIcon.GetComponent<MonsterIconData>();
			data.MonsterData = _monsterData;
			data.BaseMonster = monster;
			// Stores the index into SortMonsterList, not the slot on screen.
			data.BaseMonsterId = i;
			
			if (masked == true)
			{
				common.IconSetColor(data.GoBase, new Color(0.3f, 0.3f, 0.3f));
				data.BhvButtonClick.SetBtnOnOrOff(masked);
			}
			
			common.MonsterIconSetSprite(data.GoBase, monster, 400);
			common.MonsterIconLeftSetSprite(_monsterData, data.GoTapeMark, monster, 0.0f, 0.0f, 401);
			common.MonsterIconLevelSet(_monsterData ,data.GoLvMark, data.GoLvNumber, monster, 0.0f, 0.0f, 403);
			common.MonsterIconRightSetSprite(data.GoBadgeMark, monster);
			common.MonsterIconLockedSetSprite(data.GoLockMark, monster);
			
			_monsterIconList.Add(monsterIcon);
						
			p.x += _monsterIconXOfs;
			j++;
			
			// j is the column that is shared with the caller through ref. On reaching
			// _monsterIconColumn it wraps to the next row.
			if (j >= _monsterIconColumn)
			{
				j = 0;
				p.x = _monsterIconPos.x;
				p.y -= _monsterIconYOfs;
			}
			
			_monsterData.MonsterListNum++;
		}
	
		private void MakeMonsterIconUpdate()
		{
			MonsterBoxCommon common = _monsterData.GetComponent<MonsterBoxCommon>();
			
			foreach(GameObject iconObj in _monsterIconList)
			{
				MonsterIconData data = iconObj.GetComponent<MonsterIconData>();
				
				// Padding objects have no MonsterIconData, so they are skipped.
				if (data != null)
				{
					common.MonsterIconLockedSetSprite(data.GoLockMark, data.BaseMonster);
				}
			}
		}
		
		private void DelMonsterIcon()
		{
			foreach (GameObject obj in _monsterIconList)
			{
				UnityEngine.Object.DestroyImmediate(obj, true);
			}
			
			_monsterIconList.Clear();
			_visibleRow = Int32.MinValue;
			_visibleIcons.Clear();
		}
		
		void Update()
		{
			// A full rebuild needs both flags. With only PartyMemberUpdateFlag set, just the lock
			// marks are refreshed.
			if (_monsterData != null && _monsterData.PartyMemberUpdateFlag == true && _monsterData.MonsterBaseIconResetFlag == true)
			{
				_monsterData.MonsterBaseIconResetFlag = _monsterData.PartyMemberUpdateFlag = false;
				DelMonsterIcon();
				MakeMonsterIcon();
			}
			else if (_monsterData != null && _monsterData.PartyMemberUpdateFlag == true)
			{
				_monsterData.PartyMemberUpdateFlag = false;
				MakeMonsterIconUpdate();
			}
			
			// Row index of the scroll offset, measured from _viewOrigin so the top row is row 0.
			// For example, y = 292 gives (292 + 92) / 128 = 3.
			int index = Mathf.FloorToInt((_scrollView.transform.localPosition.y - _viewOrigin.y) / _monsterIconYOfs);
			
			if (index == _visibleRow){return;}
			
			_visibleRow = index;
			List<GameObject> prevVisibles = _visibleIcons;
			_visibleIcons = new List<GameObject>();

			// Slot 0 and the last real icon are kept visible at every scroll position, so the loop
			// below skips both.
			_visibleIcons.Add(_monsterIconList[0]);
			if (_monsterData.MonsterListNum > 0)
			{
				_visibleIcons.Add(_monsterIconList[(int)(_monsterData.MonsterListNum - 1)]);
			}
			
			// The window covers _monsterIconRow rows plus one spare row above and below. For
			// example, index 2 gives 12..48, widened to 6..54, then clamped to the last real icon.
			int startIndex = index * _monsterIconColumn;
			int endIndex = startIndex + _monsterIconColumn * _monsterIconRow;
			
			startIndex -= _monsterIconColumn;
			endIndex += _monsterIconColumn;
			
			if (startIndex < 0)
			{
				startIndex = 0;
			}
			
			// Only real icons (below MonsterListNum) are ever toggled, so padding objects keep the
			// active state they were created with.
			if (endIndex > _monsterData.MonsterListNum - 1)
			{
				endIndex = (int)_monsterData.MonsterListNum - 1;
			}
			
			for (int i = startIndex; i < endIndex; i++)
			{
				if (i > 0 && i < _monsterData.MonsterListNum - 1)
				{
				GameObject obj = _monsterIconList[i];
				_visibleIcons.Add(obj);
				}
			}
			
			foreach (GameObject obj in prevVisibles)
			{
				if (!_visibleIcons.Contains(obj))
				{
					obj.SetActive(false);
				}
			}
			
			foreach (GameObject obj in _visibleIcons)
			{
				if (obj.activeSelf == false)
				{
					obj.SetActive(true);
				}
			}
		}
	}
}
}
