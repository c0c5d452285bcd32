/*
 * Posts item requests to URL_REPAIR_ITEM, URL_CELL_ITEM, URL_EQUIP_ITEM and
 * URL_CHANGE_ITEM_OPTION. Each is built the same way: a dictionary holding only ACCESS_TOKEN, a
 * ServerRequest on this component, an OnDone handler, then POST. Every handler parses the reply
 * and reads STATUS only when resultCode is RESULT_OK, and no branch here changes any state. All
 * four methods are private, and none calls another.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class ApiSample2 : MonoBehaviour
{
	/// <summary>
	/// 아이템 수리
	/// </summary>
	private void RepairItem()
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(Param.ACCESS_TOKEN, "1");

		ServerRequest sr = new ServerRequest(this, transform);
		// A non-OK reply goes to the RESULT_ERROR or RESULT_TIMEOUT branch, and any other code is
		// ignored.
		sr.OnDone = delegate (WWW www, int resultCode)
		{
			if (resultCode == NetworkData.RESULT_OK)
			{
				var jv = JsonMapper.ToObject(www.text.Trim());
				int status = -1;
				// As in the other handlers, a non-numeric STATUS parses to 0 and reaches case 0,
				// and -1 is matched only when the server sends it.
				int.TryParse(jv[Param.STATUS].ToString(), out status);

				switch(status)
				{
					case -1:
						{
							break;
						}
					case 0:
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
		sr.POST(NetworkData.URL_REPAIR_ITEM, parameters);
	}

	/// <summary>
	/// 아이템 판매
	/// </summary>
	private void SellItem()
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(Param.ACCESS_TOKEN, "1");

		ServerRequest sr = new ServerRequest(this, transform);
		// This handler also tests ITEM_NOT_CELL, ITEM_RQUIP and ITEM_NOTHING against resultCode,
		// not STATUS, before the error and timeout codes.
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
							break;
						}
				}
			}
			else if (resultCode == NetworkData.ITEM_NOT_CELL)
			{

			}
			else if (resultCode == NetworkData.ITEM_RQUIP)
			{

			}
			else if (resultCode == NetworkData.ITEM_NOTHING)
			{

			}
			else if (resultCode == NetworkData.RESULT_ERROR)
			{

			}
			else if (resultCode == NetworkData.RESULT_TIMEOUT)
			{

			}
		};
		sr.POST(NetworkData.URL_CELL_ITEM, parameters);
	}

	/// <summary>
	/// 아이템 착용
	/// </summary>
	private void RquiplItem()
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(Param.ACCESS_TOKEN, "1");

		ServerRequest sr = new ServerRequest(this, transform);
		// It uses the same result-code chain as SellItem, including the three ITEM_ codes checked
		// on resultCode.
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
							break;
						}
				}
			}
			else if (resultCode == NetworkData.ITEM_NOT_CELL)
			{

			}
			else if (resultCode == NetworkData.ITEM_RQUIP)
			{

			}
			else if (resultCode == NetworkData.ITEM_NOTHING)
			{

			}
			else if (resultCode == NetworkData.RESULT_ERROR)
			{

			}
			else if (resultCode == NetworkData.RESULT_TIMEOUT)
			{

			}
		};
		sr.POST(NetworkData.URL_EQUIP_ITEM, parameters);
	}

	/// <summary>
	/// It sends the same single-token payload as the three methods above, to
	/// URL_CHANGE_ITEM_OPTION.
	/// </summary>
	private void ChangeItemOption()
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(Param.ACCESS_TOKEN, "1");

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
		sr.POST(NetworkData.URL_CHANGE_ITEM_OPTION, parameters);
	}
}
