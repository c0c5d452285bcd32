/*
 * Holds one friend's data parsed from a LitJson object, either through the JsonData constructor or
 * a later SetfriendInfo call.
 */
using UnityEngine;
using System;
using LitJson;

public class FriendUserInfo : MonoBehaviour {
	public string country;
	public int level;
	public string friendName;
	public int fishingPower;
	public string lastConnectTime;
	bool isPresent;
	public int friendSeq;
	public int type;

	public int upMin;

	public int sendMin;

	public FriendUserInfo(JsonData data){
		this.SetfriendInfo (data);
	}

	public FriendUserInfo(){}



	/// <summary>
	/// Numeric fields go through ToString and then int.Parse, so a value that is not an integer
	/// throws FormatException. SEND_MIN is optional, and -1 marks it as absent. The type and
	/// isPresent fields are not set here.
	/// </summary>
	public void SetfriendInfo(JsonData data){

		friendSeq = int.Parse(data[Param.USER_SEQ].ToString());
		friendName = data[Param.NICKNAME].ToString();
		level = int.Parse(data[Param.LEVEL].ToString());
		lastConnectTime = data[Param.UP_DATE].ToString();
		country = data[Param.COUNTRY].ToString();
		fishingPower = int.Parse(data[Param.FISHING_POWER].ToString());
		upMin = int.Parse (data[Param.UP_MIN].ToString());

		if(data.Keys.Contains(Param.SEND_MIN))
			sendMin = int.Parse (data [Param.SEND_MIN].ToString ());
		else
			sendMin = -1;
	}
}
