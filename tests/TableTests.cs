using Xunit;

// The tab-separated tables that CommonUtils.ReadFile reads from Resources/TextData: the header row is skipped,
// a Windows line end is trimmed from the last column, blank lines are dropped and a repeated key keeps the later row.
public class TableTests
{
	[Fact]
	public void AttendanceRowsAreReadByDayAndARepeatedDayKeepsTheLaterRow()
	{
		TestEnv.Fresh(("attendance", "day\titemSeq\trewardCount\tdescription\ttextId\r\n901\t1001\t100\tcoin\tatt_a\r\n\n902\t1002\t5\tcash\tatt_b\r\n901\t1003\t7\tgem\tatt_c\r\n"));
		AttendanceManager.Instance.ReadAttendance();

		var day = AttendanceManager.Instance.GetDic(901);
		Assert.Equal(1003, day.itemSeq);
		Assert.Equal(7, day.rewardCount);
		Assert.Equal("att_c", day.textId);
		Assert.Equal("att_b", AttendanceManager.Instance.GetDic(902).textId);
	}

	[Fact]
	public void BoxContentsAreBraceListsAndZeroMeansNone()
	{
		TestEnv.Fresh(("boxinfo", "boxId\ttype\titemIds\tamounts\tprobabilities\n9101\t1\t{101,102}\t{3,4}\t{60,40}\r\n9102\t2\t0\t0\t0\r\n"));
		BoxInfoDBManager.Instance.ReadBoxInfo();

		var box = BoxInfoDBManager.Instance.GetBoxInfo(9101);
		Assert.Equal(new[] { 101, 102 }, box.componentItemIDList);
		Assert.Equal(new[] { 3, 4 }, box.amountList);
		Assert.Equal(new[] { 60, 40 }, box.probList);
		Assert.Empty(BoxInfoDBManager.Instance.GetBoxInfo(9102).componentItemIDList);
	}

	[Fact]
	public void PackageDaysMapToValuesAndAMissingTableLeavesThemAsTheyWere()
	{
		TestEnv.Fresh(("package", "day\tvalue\n801\t30\r\n802\t60\r\n"));
		PackageManager.Instance.ReadPackage();
		Assert.Equal(60, PackageManager.Instance.GetDic()[802]);

		TestEnv.Fresh(("attendance", "day\n"));
		PackageManager.Instance.ReadPackage();
		Assert.Equal(30, PackageManager.Instance.GetDic()[801]);
	}
}
