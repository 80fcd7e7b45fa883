/*
 * Refreshes the skill-up confirm area whenever MonsterBox sets EnterBtnUpdateFlag, clearing the
 * flag so each request is handled once. With no materials selected, or when the player's coins are
 * zero or below the cost, it hides the button and navi, shows NotPowerUpIcon and a localized
 * message, and places an exclamation icon next to the message. Otherwise it shows the button and
 * starts the navi icons.
 */
using UnityEngine;

namespace Pluto.Menu
{
	/// <summary>
	/// Skill up enter button.
	/// </summary>
	public class SkillUpEnterBtn : MonoBehaviour
	{
		/// <summary>
		/// Update does nothing until Start has set this.
		/// </summary>
		private SceneMonsterBox _monsterData;
		[SerializeField]
		private GameObject _naviBase;
		/// <summary>
		/// Position and draw offset passed to NaviIconCreate when the button is enabled.
		/// </summary>
		private Vector3 _naviIconPos = new Vector3(-173.0f, -222.0f, 0.0f);
		private int _naviIconDrawOfs = 15;
		/// <summary>
		/// Per-character offset for the exclamation icon; it is negative, so longer messages push
		/// the icon further left.
		/// </summary>
		private float _mojiOfsX = -12.0f;

		void Start()
		{
			_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
		}

		void Update()
		{
			GameObject boardObj;
			GameObject notObj;
			if (_monsterData != null)
			{
				if (_monsterData.EnterBtnUpdateFlag == true) 
				{
					_monsterData.EnterBtnUpdateFlag = false;
					if (_monsterData.SelectMonsters.Count <= 0)
					{
						if (_naviBase != null)
						{
							_naviBase.SetActive(false);
						}
						transform.FindChild("SkillUpBtn").gameObject.SetActive(false);
						transform.FindChild("NotPowerUpIcon").gameObject.SetActive(true);
						notObj = transform.FindChild("NotMatFont").gameObject;
						notObj.SetActive(true);
						UILocalize mojiLocalize = notObj.GetComponent<UILocalize>();
						// Sets the key and resolves its text at once, so the label length used
						// below is current.
						mojiLocalize.key = "MO_46";
						mojiLocalize.value = Localized.Text(mojiLocalize.key);
						UILabel mojiLabel = notObj.GetComponent<UILabel>();
						boardObj = transform.FindChild("ExclamationIcon").gameObject;
						boardObj.SetActive(true);
						Vector3 resultVec = boardObj.transform.localPosition;
						// Icon x = (characters + 2) × -12 + label x; for example, 8 characters
						// with the label at x = 100 gives 10 × -12 + 100 = -20.
						resultVec.x = (mojiLabel.text.Length + 2) * _mojiOfsX + notObj.transform.localPosition.x;
						boardObj.transform.localPosition = resultVec;
					}
					else
					{
						// Coins are checked only when player data exists; without it the button is
						// enabled. Zero coins disables the button even when the cost is zero.
						if(UniqueComponent<gv>.Instance.My != null && (_monsterData.NeedCoinNum > UniqueComponent<gv>.Instance.My.Coin || UniqueComponent<gv>.Instance.My.Coin == 0)){
							if (_naviBase != null)
							{
								_naviBase.SetActive(false);
							}
							transform.FindChild("SkillUpBtn").gameObject.SetActive(false);
							transform.FindChild("NotPowerUpIcon").gameObject.SetActive(true);
							notObj = transform.FindChild("NotMatFont").gameObject;
							notObj.SetActive(true);
							UILocalize mojiLocalize = notObj.GetComponent<UILocalize>();
							mojiLocalize.key = "MO_84";
							mojiLocalize.value = Localized.Text(mojiLocalize.key);
							UILabel mojiLabel = notObj.GetComponent<UILabel>();
							boardObj = transform.FindChild("ExclamationIcon").gameObject;
							boardObj.SetActive(true);
							Vector3 resultVec = boardObj.transform.localPosition;
							resultVec.x = (mojiLabel.text.Length + 2) * _mojiOfsX + notObj.transform.localPosition.x;
							boardObj.transform.localPosition = resultVec;
						}else{
							transform.FindChild("SkillUpBtn").gameObject.SetActive(true);
							transform.FindChild("NotPowerUpIcon").gameObject.SetActive(false);
							transform.FindChild("NotMatFont").gameObject.SetActive(false);
							transform.FindChild("ExclamationIcon").gameObject.SetActive(false);
							if (_naviBase != null)
							{
								_naviBase.SetActive(true);
								NaviIconCreate naviIcon = _naviBase.GetComponent<NaviIconCreate>();
								// Starts the navi icons with assets from the selected monster's
								// bundle cache.
								naviIcon.SetNaviIconStart(_monsterData.MonsterBundle.GetCache(), _naviIconPos, _naviIconDrawOfs);
							}
						}
					}
				}
			}
		}
	}
}
