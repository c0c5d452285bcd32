using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Xunit;

// The transport every networked job rests on: a POST key "name:n" is sent as one more "name" field, the
// reply reaches OnDone with RESULT_OK, and a server that can't be reached gives RESULT_ERROR.
public class ServerRequestTests
{
	class Owner : MonoBehaviour { }

	[Fact]
	public void RepeatedFieldsArriveAsOneListAndTheReplyReachesOnDone()
	{
		ServerFixture.Start();
		TestEnv.Fresh();
		var owner = new GameObject("owner").AddComponent<Owner>();
		string text = null;
		int result = 99;
		var req = new ServerRequest(owner, true);
		req.OnDone = (www, code) => { result = code; text = www.text; };
		req.POST(NetworkData.URL_GET_TEMP_INVENITEMS, new Dictionary<string, string> { { Param.INVEN_SEQS + ":0", "11" }, { Param.INVEN_SEQS + ":1", "12" } });

		Assert.True(ServerFixture.RunUntil(() => text != null));
		Assert.Equal(NetworkData.RESULT_OK, result);
		var seqs = JsonMapper.ToObject(text)[Param.RECEIVE_INVEN_SEQS];
		Assert.Equal(2, seqs.Count);
		Assert.Equal("12", seqs[1].ToString());
	}

	[Fact]
	public void AnUnreachableServerGivesResultError()
	{
		TestEnv.Fresh();
		var owner = new GameObject("owner").AddComponent<Owner>();
		int result = 99;
		var req = new ServerRequest(owner, true);
		req.OnDone = (www, code) => result = code;
		req.GET("http://127.0.0.1:1/check_version", new Dictionary<string, string>());

		Assert.True(ServerFixture.RunUntil(() => result != 99));
		Assert.Equal(NetworkData.RESULT_ERROR, result);
	}
}
