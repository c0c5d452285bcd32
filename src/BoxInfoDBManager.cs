/*
 * Loads a tab-separated box table into a static dictionary keyed by box ID and answers lookups
 * from it. The Instance getter reads the file on first access, so GetBoxInfo and GetBoxDic hold
 * data only after Instance has been used or ReadBoxInfo has been called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BoxInfoDBManager : MonoBehaviour
{
	#region SingleTon
	private static BoxInfoDBManager		_instance;
	public static BoxInfoDBManager      Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new BoxInfoDBManager();
				_instance.ReadBoxInfo();
			}
			return _instance;
		}
	}
	
	#endregion
	
	public class BoxInfo
	{
		public int boxID;
		public int type;
		public List<int> componentItemIDList = new List<int>();
		public List<int> amountList = new List<int>();
		public List<int> probList = new List<int>();
		
		/// <summary>
		/// Expects at least five columns: ID, type, then three lists of numbers in braces and
		/// commas. A list column of exactly "0" leaves that list empty.
		/// </summary>
		public BoxInfo(string[] data)
		{
			boxID = int.Parse(data[0]);
			type = int.Parse(data[1]);
			
			char[] delimiterChars = { ',', '{', '}' };
			
			if(data[2] != "0")
			{
				// For example "{101,102}" splits into "", "101", "102", "". The empty tokens are
				// skipped and any other non-number is dropped by the catch, which gives [101,
				// 102].
				string[] str = data[2].Split(delimiterChars);
				for(int i = 0; i < str.Length; i++)
					if(str[i].Length > 0 || str[i] != string.Empty)
						try
					{
						componentItemIDList.Add(int.Parse(str[i]));
					}catch(FormatException){
						
					}
			}
			
			if(data[3] != "0")
			{
				string[] str = data[3].Split(delimiterChars);
				for(int i = 0; i < str.Length; i++)
					if(str[i].Length > 0 || str[i] != string.Empty)
						try
					{
						amountList.Add(int.Parse(str[i]));
					}catch(FormatException){
						
					}
			}
			
			if(data[4] != "0")
			{
				string[] str = data[4].Split(delimiterChars);
				
				for(int i = 0; i < str.Length; i++)
					if(str[i].Length > 0 || str[i] != string.Empty)
						try
					{
						probList.Add(int.Parse(str[i]));
					}catch(FormatException){
						
					}
			}
		}
	}
	
	static Dictionary<int, BoxInfo> boxInfoDic = new Dictionary<int, BoxInfo>();
	
	public void	ReadBoxInfo ()
	{
		string	fileString = CommonUtils.ReadFile(ABPath.BOXINFO, false);
		if (fileString == string.Empty)
			return ;
		string[]	lines = fileString.Split (new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);

		// Starts at 1 to skip the header row. The trailing carriage return left by Windows line
		// endings is trimmed from the last field.
		for (int i = 1; i < lines.Length; i++){
			string[]	words = lines[i].Split ('\t');
			UInt16	lastWord = (UInt16)(words.Length - 1);
			words[lastWord] = words[lastWord].Trim (new char[] { '\r' });
			
			if(words.Length > 0){
				BoxInfo info = new BoxInfo(words);
				
				// A repeated box ID replaces the earlier row.
				if(boxInfoDic.ContainsKey(info.boxID))
				{
					boxInfoDic[info.boxID] = info;
				}
				else
				{
					boxInfoDic.Add(info.boxID , info);
				}
			} 
		}
	}
	
	public BoxInfo GetBoxInfo(int boxID)
	{
		// Throws KeyNotFoundException for an ID that is not in the table.
		return boxInfoDic[boxID];
	}
	
	public Dictionary<int, BoxInfo> GetBoxDic()
	{
		return boxInfoDic;
	}
}
