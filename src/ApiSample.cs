/*
 * Sends account and item requests to the game server and applies the JSON replies to the shared
 * UserInfo singleton. Each method builds a string parameter dictionary, creates a ServerRequest on
 * this component and its transform, assigns OnDone, then calls POST with a NetworkData URL.
 * Handlers act only on RESULT_OK: they parse the trimmed body with LitJson and branch on the
 * integer STATUS. CheckUser sends the token that a successful CreateUser stores.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class ApiSample : MonoBehaviour
{
	/// <summary>
	/// 서버 api 호출용 monobehaviour
	/// </summary>
	private MonoBehaviour monoBehaviour;

	public ApiSample()
	{
	}

	public ApiSample(MonoBehaviour monoBehaviour)
	{
		this.monoBehaviour = monoBehaviour;
	}

	/// <summary>
	/// 게임 버전 체크 요청
	/// </summary>
	public void VersionCheck()
	{

	}

	/// <summary>
	/// 유저 생성 요청
	/// </summary>
	public void CreateUser()
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(Param.GOOGLE_ID, "testuser01");
		parameters.Add(Param.APPLE_ID, "1.0.0");
		parameters.Add(Param.FACEBOOK_ID, "A");
		parameters.Add(Param.GUEST_ID, "A");
		parameters.Add(Param.NICKNAME, "A");

		ServerRequest sr = new ServerRequest(this, transform);
		// OnDone is set before POST so this delegate handles the reply; codes other than
		// RESULT_OK, RESULT_ERROR and RESULT_TIMEOUT fall through with no action.
		sr.OnDone = delegate (WWW www, int resultCode) {
			if(resultCode == NetworkData.RESULT_OK)
			{
				var jv = JsonMapper.ToObject(www.text.Trim());
				int status = -1;
				// TryParse always overwrites the -1 default, so case -1 matches only a literal -1
				// from the server, and a non-numeric STATUS yields 0 and takes the case 0 branch.
				int.TryParse(jv[Param.STATUS].ToString(), out status);

				switch (status)
				{
					case -1:
						{
							break;
						}
					case 0:
						{
							// The stored token becomes the ACCESS_TOKEN parameter in CheckUser.
							UserInfo.Instance().accessToken = jv[Param.ACCESS_TOKEN].ToString();

							break;
						}
					case 103:
						{
							break;
						}
					case 201:
						{
							Debug.Log(string.Empty + jv[Param.ERROR]);
							break;
						}
					case 203:
						{
							break;
						}
				}
			}
			else if(resultCode == NetworkData.RESULT_ERROR)
			{
				// api 키 값 누락 등 시스템 오류
			}
			else if (resultCode == NetworkData.RESULT_TIMEOUT)
			{
				// 통신 지연
			}
		};
		sr.POST(NetworkData.URL_CREATE_USER, parameters);
	}

	/// <summary>
	/// 유저 정보 체크 요청 
	/// </summary>
	public void CheckUser()
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);

		ServerRequest sr = new ServerRequest(this, transform);
		sr.OnDone = delegate (WWW www, int resultCode)
		{
			if (resultCode == NetworkData.RESULT_OK)
			{
				var jv = JsonMapper.ToObject(www.text.Trim());
				int status = -1;
				int.TryParse(jv[Param.STATUS].ToString(), out status);

				switch(status)
				{
					case -1:
						{
							break;
						}
					case 0:
						{
							// The whole reply goes into UserInfo first, and the top bar is
							// refreshed after it.
							UserInfo.Instance().SetUserInfo(jv);
							TopHUDController.Instance.UpdateTopbarInfo();
							break;
						}
					case 103:
						{
							break;
						}
				}
			}
			else if(resultCode == NetworkData.RESULT_ERROR)
			{

			}
			else if (resultCode == NetworkData.RESULT_TIMEOUT)
			{

			}
		};
		sr.POST(NetworkData.URL_CHECK_USER, parameters);
	}

	/// <summary>
	/// 아이템 강화 요청
	/// </summary>
	public void EnchantItem()
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(Param.INVEN_SEQ, "20");
		parameters.Add(Param.ENCHANT_TYPE, "0");

		ServerRequest sr = new ServerRequest(this, transform);
		sr.OnDone = delegate (WWW www, int resultCode) {
			if (resultCode == NetworkData.RESULT_OK)
			{
				var jv = JsonMapper.ToObject(www.text.Trim());
				int status = -1;
				int.TryParse(jv[Param.STATUS].ToString(), out status);

				switch(status)
				{
					case -1:
						{
							break;
						}
					case 0:
						{
							// int.Parse throws if INVEN_SEQ is not an integer, unlike the TryParse
							// used for STATUS.
							int seq = int.Parse(jv[Param.INVEN_SEQ].ToString());
							// Only items already in the local item map are updated from ITEM_INFO,
							// and an unknown seq is ignored.
							if (UserInfo.Instance().getItems().ContainsKey(seq))
							{
								UserInfo.Instance().getItems()[seq].SetItemInfo(jv[Param.ITEM_INFO]);
							}
							
							break;
						}
					case 103:
						{
							break;
						}
					case 301:
						{
							break;
						}
				}
			}
			else if (resultCode == NetworkData.RESULT_ERROR)
			{

			}
			else if (resultCode == NetworkData.RESULT_TIMEOUT)
			{

			}
		};
		sr.POST(NetworkData.URL_ENCHANT_ITEM, parameters);
	}	
}
