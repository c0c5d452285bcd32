using UnityEngine;
using Xunit;

// The start: permissions, the version check and bundle download, a guest log-in that creates the
// account, and the touch that takes a new player to character select.
public class LoginTests
{
	[Fact]
	public void AGuestWithoutAnAccountIsCreatedLoggedInAndSentToCharacterSelect()
	{
		ServerFixture.Start();
		TestEnv.Fresh();
		Scenes.Register();
		EngineHost.LoadScene(SeceneInfo.SECENE_LOGIN);

		LoginController login = null;
		Assert.True(ServerFixture.RunUntil(() => (login = (LoginController)EngineHost.FindInScene("LoginController")) != null && login.txtBundleInfo.text.StartsWith("Version")));
		Assert.NotNull(AssetBundleManager.Instance.GetAsset<TextAsset>(ABPath.AB_TEXT_DATA, "level_info"));

		login.OnClickLoginButton(1);
		Assert.True(ServerFixture.RunUntil(() => login.txt_touchTheScreen.gameObject.activeInHierarchy));
		Assert.False(string.IsNullOrEmpty(UserInfo.Instance().accessToken));
		Assert.Equal(1, PlayerPrefs.GetInt(preferenceInfo.PREFER_LOGIN_TYPE));
		Assert.True(PlayerPrefs.HasKey(preferenceInfo.PREFER_DEVICE_ID));
		Assert.Equal(0, UserInfo.Instance().selectCharacter);

		Input.SetMouseButton(0, true, Vector3.zero);
		Assert.True(ServerFixture.RunUntil(() => Application.loadedLevelName == SeceneInfo.SECENE_LOBBY_SELECT));
		Input.SetMouseButton(0, false, Vector3.zero);
		Assert.NotNull(EngineHost.FindInScene("CharacterSelectControllerNew"));
	}
}
