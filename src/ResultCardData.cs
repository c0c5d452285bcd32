/// <summary>
/// One reward card of a result screen: an item of the item database and how many were got.
/// </summary>
public class ResultCardData
{
	public int itemSeq;
	public int itemCount;
}
