/// <summary>
/// Buttons of the item option popup (ItemOptionPopup.OnClickButton): close, re-roll the options
/// paying emerald or coral (cash), and OK to take the re-rolled options.
/// </summary>
public enum BUTTON_TYPE
{
	CANCEL = 0,
	OPTION_CHNAGE_EMERALD = 1,
	OPTION_CHANGE_CORAL = 2,
	OK = 3,
}
