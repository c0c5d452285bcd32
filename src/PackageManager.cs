/// <summary>
/// Loads a two-column tab-separated table of integer pairs into a static dictionary. GetDic hands
/// out that dictionary itself. ReadPackage fills it, and before that GetDic returns the empty
/// dictionary made by the static constructor.
/// </summary>
public class PackageManager : UnityEngine.MonoBehaviour {
    private static PackageManager _instance;

    private static System.Collections.Generic.Dictionary<int, int> packageInfoDic;

    public PackageManager() {
    }

    public static PackageManager Instance {
        get {
            if (_instance == null) {
                _instance = new PackageManager();
            }
            return _instance;
        }
    }

    public void ReadPackage() {
        string content = CommonUtils.ReadFile(ABPath.PACKAGE, false);
        if (content == string.Empty) {
            return;
        }
        // RemoveEmptyEntries drops blank lines. Windows line endings are split on as well, and any
        // stray "\r" is trimmed from the last column below.
        string[] rows = content.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        // Skips the header row. The first column is the key and the second the value, and a later
        // duplicate key overwrites the earlier value.
        for (int row = 1; row < rows.Length; row++) {
            string[] columns = rows[row].Split('\t');
            int lastColumn = columns.Length - 1;
            columns[lastColumn] = columns[lastColumn].Trim('\r');
            if (columns.Length <= 0) {
                continue;
            }
            int column = 0;
            int key = int.Parse(columns[column++]);
            int value = int.Parse(columns[column++]);
            if (packageInfoDic.ContainsKey(key)) {
                packageInfoDic[key] = value;
            } else {
                packageInfoDic.Add(key, value);
            }
        }
    }

    public System.Collections.Generic.Dictionary<int, int> GetDic() {
        // Returns the live shared dictionary, so any change a caller makes is seen by every later
        // caller.
        return packageInfoDic;
    }

    static PackageManager() {
        packageInfoDic = new System.Collections.Generic.Dictionary<int, int>();
    }
}
