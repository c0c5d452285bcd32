/*
 * Static helpers for a seconds counter from a fixed epoch, an MD5 hex digest, loading text data
 * from Resources or an asset bundle, and parsing "year-month-day hour:minute:second" strings into
 * DateTime and TimeSpan values.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using LitJson;
using UnityEngine;

public static class CommonUtils
	{
        #region Core
        /// <summary>
        /// Whole UTC seconds since a fixed epoch; the int cast drops the fraction.
        /// </summary>
        public static int GetSeconds()
        {
            DateTime date1 = new DateTime(2012, 1, 1, 0, 0, 0);
            return (int)(System.DateTime.UtcNow.ToUniversalTime() - date1).TotalSeconds;
        }

		public static string Md5Sum(string str) {
			UTF8Encoding ue = new UTF8Encoding();
			byte[] bytes = ue.GetBytes(str);
			
			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
			byte[] hashBytes = md5.ComputeHash(bytes);
			
			string hashString = string.Empty;
			// Each byte becomes two lowercase hex digits, so 0x0A becomes "0a", giving 32
			// characters for the 16-byte hash.
			for (int i = 0; i < hashBytes.Length; i++)
			{
				hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2,'0');
			}
			
			return hashString.PadLeft(32, '0');
		}

        public static string ReadFile(string szFileName, bool isReadBundle = false)
        {
            TextAsset t_TA = null;
            if (isReadBundle) {
                t_TA = AssetBundleManager.Instance.GetAsset<TextAsset>(ABPath.AB_TEXT_DATA, szFileName);
            } else {
                t_TA = (TextAsset)Resources.Load("TextData/" + szFileName, typeof(TextAsset));
            }

		    // A missing asset yields an empty string rather than null.
		    if (t_TA == null)
		    {
			    return string.Empty;
		    }
    	
            byte[] t_Temp = t_TA.bytes;
		    System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding(true);
		    string t_GetListTemp = encoding.GetString(t_Temp);
		    return t_GetListTemp;
        }
        #endregion

        #region DateTime

        /// <summary>
        /// Expects one space between date and time, dashes in the date and colons in the time;
        /// missing parts throw IndexOutOfRangeException and non-numbers throw FormatException.
        /// </summary>
        public static DateTime DateTime(string time)
		{
			string[] split = time.Split(' ');
			string[] day = split [0].Split ('-');	
			string[]  times= split [1].Split (':');
			DateTime dt = new DateTime(int.Parse(day[0].ToString()),int.Parse(day[1].ToString()),int.Parse(day[2].ToString()),int.Parse(times[0].ToString()),int.Parse(times[1].ToString()),int.Parse(times[2].ToString()));
			return dt;
		}

		/// <summary>
		/// Reads only the date part and sets the time to midnight.
		/// </summary>
		public static DateTime DateTimeNoTime(string time)
		{
			string[] split = time.Split(' ');
			string[] day = split [0].Split ('-');	
			DateTime dt = new DateTime(int.Parse(day[0].ToString()),int.Parse(day[1].ToString()),int.Parse(day[2].ToString()),0,0,0);
			return dt;
		}

		public static TimeSpan TimeSpan(string time)
		{  
			DateTime dt = DateTime(time);
			// The parsed time is compared with UTC now, so the result is positive when it lies in
			// the future.
			TimeSpan ts = dt-System.DateTime.UtcNow;
			return ts;
		}
        #endregion
	}
