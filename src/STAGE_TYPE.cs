/// <summary>
/// Stage kinds as numbered in the stage data (the stageType column of the stagedb table and
/// MapInfo.stageType): 0 is a normal catching stage and 3 a boss stage; 1 and 2 are catching stages
/// whose stage button lights its first or second bonus icon. GameManager also casts
/// StageInfo.STAGE_TYPE onto it, where SINGLE (0) meets CATCH.
/// </summary>
public enum STAGE_TYPE
{
	CATCH = 0,
	BOSS = 3,
}
