/// <summary>
/// The top bar's buttons, numbered as TopHUDController.OnClickButton receives them and hands them
/// on to the screen's delegate: 0 to 2 and 7 open the shop at the hook, coin or cash tab (emerald
/// shares the cash tab), 3 opens the settings.
/// </summary>
public enum TOP_MENU_TYPE
{
	FISHHOOK = 0,
	COIN = 1,
	CASH = 2,
	OPTION = 3,
	BACK = 4,
	MAIL = 5,
	TEST = 6,
	EMERALD = 7,
	MENU = 8,
}
