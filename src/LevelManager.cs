/// <summary>
/// Loads a tab-separated level table into a static dictionary keyed by level and returns rows by
/// level. SetLevelInfo only forwards to ReadLevelInfo, which must run before GetLevelInfo. The
/// dictionary is created empty by the static constructor and is shared by every instance, including
/// the one Instance creates on first access.
/// </summary>
public class LevelManager : UnityEngine.MonoBehaviour {
    public class LevelInfo {
        public int level;

        public int exp;

        public int totalExp;

        public int itemSeq;

        public int itemCount;

        public int atk;

        public int str;

        public int dex;

        public int maxHook;

        public int skillPoint;

        public LevelInfo() {
        }
    }

    private static LevelManager _instance;

    /// <summary>
    /// Never cleared, so rereading replaces matching levels and keeps the rest.
    /// </summary>
    private static System.Collections.Generic.Dictionary<int, LevelManager.LevelInfo> levelInfoDic;

    public LevelManager() {
    }

    public static LevelManager Instance {
        get {
            if (_instance == null) {
                _instance = new LevelManager();
            }
            return _instance;
        }
    }

    public void SetLevelInfo() {
        ReadLevelInfo();
    }

    public void ReadLevelInfo() {
        string content = CommonUtils.ReadFile(ABPath.LEVEL_INFO, true);
        if (content == string.Empty) {
            return;
        }
        string[] rows = content.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        // Row 0 is a header and is skipped. Each later row needs at least ten integer columns in
        // the order read below. Fewer columns throw IndexOutOfRangeException and non-numeric text
        // throws FormatException, either of which ends the read with the earlier rows already
        // stored.
        for (int row = 1; row < rows.Length; row++) {
            string[] columns = rows[row].Split('\t');
            int lastColumn = columns.Length - 1;
            columns[lastColumn] = columns[lastColumn].Trim('\r');
            if (columns.Length <= 0) {
                continue;
            }
            int column = 0;
            LevelManager.LevelInfo info = new LevelManager.LevelInfo();
            info.level = int.Parse(columns[column++]);
            info.exp = int.Parse(columns[column++]);
            info.totalExp = int.Parse(columns[column++]);
            info.itemSeq = int.Parse(columns[column++]);
            info.itemCount = int.Parse(columns[column++]);
            info.atk = int.Parse(columns[column++]);
            info.str = int.Parse(columns[column++]);
            info.dex = int.Parse(columns[column++]);
            info.maxHook = int.Parse(columns[column++]);
            info.skillPoint = int.Parse(columns[column++]);
            // A duplicate level keeps the last row read.
            if (levelInfoDic.ContainsKey(info.level)) {
                levelInfoDic[info.level] = info;
            } else {
                levelInfoDic.Add(info.level, info);
            }
        }
    }

    public LevelManager.LevelInfo GetLevelInfo(int level) {
        // Throws KeyNotFoundException when the level was not loaded.
        return levelInfoDic[level];
    }

    static LevelManager() {
        levelInfoDic = new System.Collections.Generic.Dictionary<int, LevelManager.LevelInfo>();
    }
}
