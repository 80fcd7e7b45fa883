/*
 * Displays a loading percentage from 0 to 100 with up to three digit sprites. Start looks up the
 * digit and background objects by scene name, dims the background and shows 0. After that, once a
 * cache is set, Update maps the cache's progress fraction into the range given to
 * SetPercentageRange each frame and redraws the digits.
 */
using UnityEngine;
using System.Collections.Generic;

public class PercentageView : MonoBehaviour {
	private const string LOADING_TEMPLATE = "loading_numbers_?.png";
	private const float BG_OPACITY = 0.5f;

	[SerializeField] private ResourceCache m_cache;

	/// <summary>
	/// Digit sprites indexed by digit value, so entries 0 through 9 must be filled.
	/// </summary>
	[SerializeField] private List<Sprite> m_images = new List<Sprite>();

	private GameObject m_handred;
	private GameObject m_tenDigit;
	private GameObject m_digit;
	private GameObject m_bg;

	private int m_min;
	private int m_max;

	private void Start() {
		m_handred = GameObject.Find("handred");
		m_tenDigit = GameObject.Find("tenDigit");
		m_digit = GameObject.Find("digit");
		m_bg = GameObject.Find("Background");

		m_bg.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, BG_OPACITY);
		SetPercentage(0);
	}

	private void Update() {
		if (m_cache != null) {
			float percent = m_cache.GetPercenteage();
			// Example: a range of 20 to 60 with progress 0.5 gives 20 + (int)(40 * 0.5) = 40.
			// Until SetPercentageRange is called, both bounds are 0, so 0 is shown.
			int value = (int)m_min + (int)((m_max-m_min)*percent);
			SetPercentage((int)value);
		}
	}

	public void SetPercentageRange(int min, int max) {
		m_min = min;
		m_max = max;
	}

	public void SetCache(ResourceCache cache) {
		m_cache = cache;
	}

	private void SetPercentage(int value) {
		// Clamping to 0 to 100 keeps every sprite index below within 0 to 9, because 100 has its
		// own branch.
		value = Mathf.Min(100, value);
		value = Mathf.Max(0, value);

		if (value >= 100) {
			m_handred.SetActive(true);
			m_tenDigit.SetActive(true);
			m_digit.SetActive(true);

			m_handred.GetComponent<SpriteRenderer>().sprite = m_images[1];
			m_tenDigit.GetComponent<SpriteRenderer>().sprite = m_images[0];
			m_digit.GetComponent<SpriteRenderer>().sprite = m_images[0];
		} else if (value <= 0) {
			m_handred.SetActive(false);
			m_tenDigit.SetActive(false);
			m_digit.SetActive(true);
			m_digit.GetComponent<SpriteRenderer>().sprite = m_images[0];
		} else {
			m_handred.SetActive(false);

			m_tenDigit.SetActive(value >= 10);
			m_digit.SetActive(true);

			if (value >= 10) {
				// For 47, the tens digit shows m_images[4] and the ones digit shows m_images[7].
				m_tenDigit.GetComponent<SpriteRenderer>().sprite = m_images[value/10];
			}
			m_digit.GetComponent<SpriteRenderer>().sprite = m_images[value%10];
		}
	}
}
