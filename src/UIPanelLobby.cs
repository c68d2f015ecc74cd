using UnityEngine;

/// <summary>
/// The lobby's coin label and top bar.
/// </summary>
public class UIPanelLobby : MonoBehaviour
{
	public UILabel m_strCoin;
	public GameObject m_bannerTop;

	void Start()
	{
		UpdateLabel();
		SetObjectPositionFromBanner();
	}

	public void UpdateLabel()
	{
		m_strCoin.text = GameDefine.Define._coin.ToString();
	}

	/// <summary>
	/// The top bar moves down 60 to make room for the ad banner while ads are shown.
	/// </summary>
	public void SetObjectPositionFromBanner()
	{
		bool IsAD = (GameDefine.Define._isEnableBanner && GameDefine.Define._ispurchase == 0);

		if (IsAD == true)
		{
			m_bannerTop.transform.localPosition = new Vector3(0.0f, -60.0f, 0.0f);
		}
		else
		{
			m_bannerTop.transform.localPosition = Vector3.zero;
		}
	}
}
