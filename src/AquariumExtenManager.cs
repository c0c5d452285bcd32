/*
 * Loads a tab-separated table from a file into a static dictionary keyed by current level,
 * skipping the header row and parsing each row's current level, next level, type and value as
 * integers. GetDic reads the file on the first lookup, when the dictionary is still empty, and
 * then returns the row for the requested level. Because the dictionary is static, every instance
 * shares one table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AquariumExtenManager : MonoBehaviour
{
    private static AquariumExtenManager _instance;
    public static AquariumExtenManager Instance {
        get
        {
            if (_instance == null)
            {
                _instance = new AquariumExtenManager();
            }
            return _instance;
        }
    }
    private static Dictionary<int, AquariumExtenInfo> aquariumExtenInfoDic = new Dictionary<int, AquariumExtenInfo>();

    public class AquariumExtenInfo
    {
        public int currentLevel;
        public int nextLevel;
        public int extenType;
        public int extenValue;
    }
    public void ReadAquariumExten()
    {
        string txtContent = CommonUtils.ReadFile(ABPath.AQUARIUM_EXTEN, false);
        if (txtContent != string.Empty)
        {
            string[] lineContent = txtContent.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
            // Starts at 1 so the header line is never parsed; the split has already removed blank
            // lines.
            for (int i = 1; i < lineContent.Length; i++)
            {
                string[] dataContent = lineContent[i].Split('\t');
                ushort len = (ushort)(dataContent.Length - 1);
                // Strips a stray carriage return before int.Parse reads the last column.
                dataContent[len] = dataContent[len].Trim('\r');
                if (dataContent.Length > 0)
                {
                    int countId = 0;
                    AquariumExtenInfo dic = new AquariumExtenInfo();
                    // Columns are read in the fixed order 0 to 3, so a row needs at least four
                    // integer cells or the index or int.Parse throws.
                    dic.currentLevel = int.Parse(dataContent[countId++]);
                    dic.nextLevel = int.Parse(dataContent[countId++]);
                    dic.extenType = int.Parse(dataContent[countId++]);
                    dic.extenValue = int.Parse(dataContent[countId++]);
                    
                    // Add throws if the same currentLevel appears on two rows.
                    aquariumExtenInfoDic.Add(dic.currentLevel, dic);
                    print("currentLevel = " + dic.currentLevel);
                }
            }
        }
    }

    public AquariumExtenInfo GetDic(int currentLevel)
    {
        // An empty dictionary triggers the file read; a level missing from the table makes the
        // indexer below throw KeyNotFoundException.
        if (aquariumExtenInfoDic.Count == 0)
        {
            _instance.ReadAquariumExten();
        }
        print("get dic - "+currentLevel + " - "+ aquariumExtenInfoDic[currentLevel].extenValue);
        return aquariumExtenInfoDic[currentLevel];
    }
}
