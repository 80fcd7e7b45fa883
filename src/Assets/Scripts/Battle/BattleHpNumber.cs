/*
 * Shows a number as a row of digit sprites that appear one by one. Start splits Value into decimal
 * digits. Update then spawns one prefab child for each 0.05 s of Director.DeltaTime, and each
 * child's digit is offset by the Type code. Once every digit is spawned and all children are gone,
 * the object destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;
using static gv;

namespace Pluto.Battle
{
public class BattleHpNumber  : MonoBehaviour
{
	private const int MaxLength = 10;

	[SerializeField]
	private GameObject _prefab;
	[SerializeField]
	private int _number = 0;
	[SerializeField]
	private float _width = 0.3f;
	[SerializeField]
	private int _order = 1;
	
	private int _digitAt = 0;
	private float _worktime = 0.0f;
	private Types _type = Types.Normal;
	private List<int> _digits = new List<int>();
	
	public enum Types
	{
		Strong = 0,
		Normal = 10,
		Weak = 20,
		Recover = 30,
	}

	public int Value
	{
		get
		{
			return _number;
		}
		set
		{
			_number = value;
		}
	}

	public Types Type
	{
		get
		{
			return _type;
		}
		set
		{
			_type = value;
		}
	}

	private void Start()
	{
		int num = _number;
		while (num > 0)
		{
			// Digits are stored least significant first, so 305 becomes [5, 0, 3].
			_digits.Add(num % 10);
			num /= 10; 
		}
		
		// A zero or negative number gives no digits, so a single 0 is shown.
		if (_digits.Count <= 0)
		{
			_digits.Add(0);
		}
	}

	private void Update()
	{
		if (_digitAt >= _digits.Count && transform.childCount <= 0)
		{
			Destroy(gameObject);
		}
		
		_worktime += Director.DeltaTime;
		// A loop rather than an if, so a long frame can spawn several digits at once.
		while (_worktime >= 0.05f && _digitAt < _digits.Count)
		{
			GameObject go = Instantiate(_prefab) as GameObject;

			BattleHpDigit digit = go.GetComponent<BattleHpDigit>();
			// The Type value is a base of tens added to the digit, e.g. Weak (20) plus 7 sends 27.
			digit.Number = (int)_type + _digits[_digitAt];
			digit.OrderInLayer = _order;
			go.transform.parent = transform;
			go.layer = gameObject.layer;
			// The ones digit sits rightmost. With 3 digits and width 0.3, the x positions are
			// 0.45, 0.15 and -0.15, and each later digit is 0.01 nearer in z.
			go.transform.localPosition = new Vector3(_width * _digits.Count * 0.5f - _width  * _digitAt, 0, _digitAt * -0.01f);
			go.transform.localScale = Vector3.one;

			_worktime -= 0.05f;
			++_digitAt;
		}
	}
}
}
