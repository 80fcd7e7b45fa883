using UnityEngine;
using System.Collections.Generic;

public class MessageSort : MonoBehaviour
{
	private const int OVER_FREAME_COUNT = 3;
	public GameObject prefab_MessageData;
	public MessageBoxMain _messageBoxMain;

	public UILabel m_label_NowNumber;
	public GameObject _MessageScrollView;

	private List<MessageData> m_messageData;
	private Vector3 Reset_MessageScrollViewPos;

	void Awake()
	{
	}

	void Start()
	{
		Reset_MessageScrollViewPos = _MessageScrollView.transform.localPosition;
	}

	void Update()
	{

	}

	public void SetData( List<Pluto.Model.MessageBox> _data )
	{
		m_messageData = null;
		m_messageData = new List<MessageData>();
		m_label_NowNumber.text = _data.Count.ToString();

		foreach (Pluto.Model.MessageBox box in _data )
		{
			GameObject o = Instantiate(prefab_MessageData) as GameObject;
			o.transform.parent = this.transform;
			o.name = o.name + box.MessageId;
			o.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			MessageData data = o.GetComponent<MessageData>();
			data.SetData(_messageBoxMain, box );
			m_messageData.Add(data);
		}

		if (_data.Count > OVER_FREAME_COUNT)
		{
			_MessageScrollView.GetComponent<UIScrollView>().enabled = true;						
		}
		else
		{
			_MessageScrollView.GetComponent<UIScrollView>().enabled = false;						
		}

		this.transform.GetComponent<UIGrid>().Reposition();
		_MessageScrollView.GetComponent<UIScrollView>().ResetPosition();
		_MessageScrollView.transform.localPosition = Reset_MessageScrollViewPos;
	}

	public void Endproc()
	{
		foreach (Transform child in this.transform)
		{
			Destroy(child.gameObject);
		}
	}

	public void ResetData()
	{
		Endproc();
	}

	public void SetIsOpenFlag( string _messageId , bool _flag )
	{
		string name = "MessageData(Clone)"+ _messageId;
		Transform trans = this.transform.Find(name);
		if (trans == null)
		{
			GameHelper.Error("MessageSort " + name + " not found");
			return;			
		}
		
		MessageData data = trans.GetComponent<MessageData>();
		data.SetIsOpenIcon( _flag );
	}
}
