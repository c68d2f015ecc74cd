using UnityEngine;

/// <summary>
/// A message with an OK button, or Yes and No buttons. Any button closes it; with a receiver, the
/// receiver then gets ResponseMessagebox(isYes) (OK counts as yes), with _attribut set to the
/// attribute the box was opened with so the receiver can tell its boxes apart.
/// </summary>
public class UIPanelMessagebox : MonoBehaviour
{
	public enum Type
	{
		OK,
		YesNo,
	}

	public static int _attribut = 0;

	public UILabel m_strText;
	public GameObject m_BtnOK;
	public GameObject m_BtnYes;
	public GameObject m_BtnNo;

	GameObject m_receiver;
	int m_attribut;

	public static void ShowMessagebox(Transform parent, string text, Type type = Type.OK, GameObject receiver = null, int attribut = 0)
	{
		UIPanel panel = GameDefine.Define.Instance.CreateUIPanel(parent, "Panel/PanelMessagebox", Vector3.zero, Vector3.one);
		UIPanelMessagebox box = panel.GetComponent<UIPanelMessagebox>();
		box.m_strText.text = text;
		box.m_BtnOK.SetActive(type == Type.OK);
		box.m_BtnYes.SetActive(type == Type.YesNo);
		box.m_BtnNo.SetActive(type == Type.YesNo);
		box.m_receiver = receiver;
		box.m_attribut = attribut;
	}

	void Awake()
	{
		GameDefine.Define.Instance.AddClickEventListener(m_BtnOK, onClickYes);
		GameDefine.Define.Instance.AddClickEventListener(m_BtnYes, onClickYes);
		GameDefine.Define.Instance.AddClickEventListener(m_BtnNo, onClickNo);
	}

	void onClickYes(GameObject go)
	{
		Close(true);
	}

	void onClickNo(GameObject go)
	{
		Close(false);
	}

	void Close(bool isYes)
	{
		Destroy(gameObject);
		_attribut = m_attribut;
		if (m_receiver != null)
		{
			m_receiver.SendMessage("ResponseMessagebox", isYes);
		}
	}
}
