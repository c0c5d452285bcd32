/// <summary>
/// Loads a tab-separated attendance table into a static dictionary keyed by day and returns entries
/// by day. ReadAttendance must run before GetDic, because the static constructor only creates the
/// dictionary empty and reading is the one thing that fills it. Instance creates the shared object
/// on first access.
/// </summary>
public class AttendanceManager : UnityEngine.MonoBehaviour {
    public class AttendanceInfo {
        public int day;

        public int itemSeq;

        public int rewardCount;

        public string description;

        public string textId;

        public AttendanceInfo() {
        }
    }

    private static AttendanceManager _instance;

    /// <summary>
    /// Static, so every instance sees the same entries. It is never cleared, so a second read
    /// replaces matching days and keeps the rest.
    /// </summary>
    private static System.Collections.Generic.Dictionary<int, AttendanceManager.AttendanceInfo> attendanceInfoDic;

    public AttendanceManager() {
    }

    public static AttendanceManager Instance {
        get {
            if (_instance == null) {
                _instance = new AttendanceManager();
            }
            return _instance;
        }
    }

    public void ReadAttendance() {
        string content = CommonUtils.ReadFile(ABPath.ATTENDANCE, false);
        if (content == string.Empty) {
            return;
        }
        string[] rows = content.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        // Starting at 1 skips the header row. The first three columns must be integers, or
        // int.Parse throws and stops the read, leaving the rows before it stored.
        for (int row = 1; row < rows.Length; row++) {
            string[] columns = rows[row].Split('\t');
            int lastColumn = columns.Length - 1;
            // Trims a stray "\r" so the text id doesn't end with it.
            columns[lastColumn] = columns[lastColumn].Trim('\r');
            if (columns.Length <= 0) {
                continue;
            }
            int column = 0;
            AttendanceManager.AttendanceInfo info = new AttendanceManager.AttendanceInfo();
            info.day = int.Parse(columns[column++]);
            info.itemSeq = int.Parse(columns[column++]);
            info.rewardCount = int.Parse(columns[column++]);
            info.description = columns[column++];
            info.textId = columns[column++];
            // A repeated day replaces the earlier row, so the last one in the file wins.
            if (attendanceInfoDic.ContainsKey(info.day)) {
                attendanceInfoDic[info.day] = info;
            } else {
                attendanceInfoDic.Add(info.day, info);
            }
        }
    }

    public AttendanceManager.AttendanceInfo GetDic(int day) {
        // Throws KeyNotFoundException for a day that no read has loaded.
        return attendanceInfoDic[day];
    }

    static AttendanceManager() {
        attendanceInfoDic = new System.Collections.Generic.Dictionary<int, AttendanceManager.AttendanceInfo>();
    }
}
