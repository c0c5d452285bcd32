using Xunit;

// The nickname rules of character select and of the nickname change, checked before the server is asked.
public class NicknameTests
{
	[Theory]
	[InlineData("ab", false)]
	[InlineData("abcdefghijkl", true)]
	[InlineData("abcdefghijklm", false)]
	[InlineData("가나다라마바사아", true)]
	[InlineData("가나다라마바사아자", false)]
	public void WidthCountsHangulAsTwoAndAllowsSixteenWithHangulButTwelveWithout(string name, bool ok)
	{
		Assert.Equal(ok, UserInfo.checkNickName(name));
	}

	[Fact]
	public void OnlyLettersDigitsAndHangulAreValid()
	{
		var user = UserInfo.Instance();
		Assert.True(user.IsVaildStr("Fisher12한글"));
		Assert.False(user.IsVaildStr("fish er"));
		Assert.False(user.IsVaildStr("fish!"));
	}
}
