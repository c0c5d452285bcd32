/// <summary>
/// Names of the fishing regions and stages from the language table. Maps are numbered from 1
/// ("common_map_1" ...), as UnlockMapStagePopup names them, and stages go by their seq
/// ("stage_12"). A missing text shows its key.
/// </summary>
public class MapStageName
{
	private static MapStageName instance = null;
	public static MapStageName Instance
	{
		get
		{
			if (instance == null)
				instance = new MapStageName();

			return instance;
		}
	}

	public string GetMapName(int map)
	{
		return Localization.Instance.Get(string.Format("common_map_{0}", map));
	}

	public string GetStageName(int stageSeq)
	{
		return Localization.Instance.Get(string.Format("stage_{0}", stageSeq));
	}
}
