/*
 * Keeps the version of each asset bundle type and of the app, stored as JSON in two files under
 * Application.persistentDataPath. ReadAppVersion and ReadAssetData load them and, once both have
 * run, call the registered VersionLoadDelegate. SetAssetVersionList turns the server's data list
 * into ABInfo entries keyed by dataSeq. It lists in DownList every type whose stored version is
 * lower, or every type when no asset file was read. After downloads, SetVersion updates the
 * in-memory versions and WriteAssetData saves them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using LitJson;

public class VersionManager
{
	public delegate void VersionLoadDelegate();

	/// <summary>
	/// Set by the two Read methods; whichever runs second sees both true and fires the delegate.
	/// Neither flag is cleared.
	/// </summary>
	bool isReadAppVersion = false;
	bool isReadAssetData = false;

	VersionLoadDelegate versionLoadDelegate;

	/// <summary>
	/// False when the asset version file is missing or not valid JSON; SetAssetVersionList then
	/// marks every entry for download.
	/// </summary>
	bool isAssetFileExist;

	/// <summary>
	/// JsonUtility writes these public fields under their names. Renaming one makes an older file
	/// load 0 for it, and 0 is below any positive server index, so that type is downloaded again.
	/// </summary>
	[Serializable]
	struct AssetVersionData
	{
		public int fish;
		public int fishdata;
		public int game_scene;
		public int image;
		public int item;
		public int item_option;
		public int prefab;
		public int sky;
		public int sound;
		public int textdata;
		public int ocean;
		public int character;
		public int help;
		public int fishery;
	}

	[Serializable]
	struct AppVersionData
	{
		public string appVersion;
	}

	string fish = "fish";
	string fishdata = "fishdata";
	string game_scene = "game_scene";
	string image = "image";
	string item = "item";
	string item_option = "item_option";
	string prefab = "prefab";
	string sky = "sky";
	string sound = "sound";
	string textdata = "textdata";
	string ocean = "ocean";
	string character = "character";
	string help = "help";
	string fishery = "fishery";


	AssetVersionData assetVersionData = new AssetVersionData();
	AppVersionData appVersionData = new AppVersionData();

	/// <summary>
	/// One ABInfo per dataSeq, replaced when a later server list repeats that dataSeq; entries are
	/// never removed.
	/// </summary>
	Dictionary<int, ABInfo> dicABInfo = new Dictionary<int, ABInfo>();
	/// <summary>
	/// dataSeq values to download, in server list order; cleared at the start of each
	/// SetAssetVersionList.
	/// </summary>
	List<int> downList = new List<int>();

	string assetPath = Application.persistentDataPath + "/assetVersion.dat";
	string appPath = Application.persistentDataPath + "/appVersion.dat";

	/// <summary>
	/// Maps types 1 to 14 to the bundle names above; any other type gives string.Empty.
	/// </summary>
	private string GetAssetName(int type)
	{
		string name = string.Empty;

		switch (type)
		{
			case 1:
				name = fish;
				break;
			case 2:
				name = fishdata;
				break;
			case 3:
				name = game_scene;
				break;
			case 4:
				name = image;
				break;
			case 5:
				name = item;
				break;
			case 6:
				name = item_option;
				break;
			case 7:
				name = prefab;
				break;
			case 8:
				name = sky;
				break;
			case 9:
				name = sound;
				break;
			case 10:
				name = textdata;
				break;
			case 11:
				name = ocean;
				break;
			case 12:
				name = character;
				break;
			case 13:
				name = help;
				break;
			case 14:
				name = fishery;
				break;
		}

		return name;
	}

	/// <summary>
	/// Changes only the in-memory value, so WriteAssetData must follow for it to persist. Types
	/// outside 1 to 14 are ignored.
	/// </summary>
	public void SetVersion(int type, int version)
	{
		switch (type)
		{
			case 1:
				assetVersionData.fish = version;
				break;
			case 2:
				assetVersionData.fishdata = version;
				break;
			case 3:
				assetVersionData.game_scene = version;
				break;
			case 4:
				assetVersionData.image = version;
				break;
			case 5:
				assetVersionData.item = version;
				break;
			case 6:
				assetVersionData.item_option = version;
				break;
			case 7:
				assetVersionData.prefab = version;
				break;
			case 8:
				assetVersionData.sky = version;
				break;
			case 9:
				assetVersionData.sound = version;
				break;
			case 10:
				assetVersionData.textdata = version;
				break;
			case 11:
				assetVersionData.ocean = version;
				break;

			case 12:
				assetVersionData.character = version;
				break;
				case 13:
				assetVersionData.help = version;
				break;
				case 14:
				assetVersionData.fishery = version;
				break;
		}
	}

	/// <summary>
	/// True only when the stored version is strictly lower: a stored sky version of 3 with server
	/// index 4 gives true, and index 3 or lower gives false. Unknown types give false.
	/// </summary>
	private bool IsVersionUpdate(int type, int version)
	{
		bool isUpdate = false;

		switch (type)
		{
			case 1:
				if (assetVersionData.fish < version)
				{
					isUpdate = true;
				}
				break;
			case 2:
				if (assetVersionData.fishdata < version)
				{
					isUpdate = true;
				}
				break;
			case 3:
				if (assetVersionData.game_scene < version)
				{
					isUpdate = true;
				}
				break;
			case 4:
				if (assetVersionData.image < version)
				{
					isUpdate = true;
				}
				break;
			case 5:
				if (assetVersionData.item < version)
				{
					isUpdate = true;
				}
				break;
			case 6:
				if (assetVersionData.item_option < version)
				{
					isUpdate = true;
				}
				break;
			case 7:
				if (assetVersionData.prefab < version)
				{
					isUpdate = true;
				}
				break;
			case 8:
				if (assetVersionData.sky < version)
				{
					isUpdate = true;
				}
				break;
			case 9:
				if (assetVersionData.sound < version)
				{
					isUpdate = true;
				}
				break;
			case 10:
				if (assetVersionData.textdata < version)
				{
					isUpdate = true;
				}
				break;
			case 11:
				if (assetVersionData.ocean < version)
				{
					isUpdate = true;
				}
				break;
			case 12:
				if (assetVersionData.character < version)
				{
					isUpdate = true;
				}
				break;
				case 13:
				if (assetVersionData.help < version)
				{
					isUpdate = true;
				}
				break;
				case 14:
				if (assetVersionData.fishery < version)
				{
					isUpdate = true;
				}
				break;
		}

		return isUpdate;
	}

	public bool IsDownLoad()
	{
		if (DownList.Count > 0)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Overwrites the whole file with all fourteen versions.
	/// </summary>
	public void WriteAssetData()
	{
		File.WriteAllText(assetPath, JsonUtility.ToJson(assetVersionData));
	}

	/// <summary>
	/// JsonUtility.FromJson throws ArgumentException on malformed JSON, which is caught and treated
	/// like a missing file.
	/// </summary>
	public void ReadAssetData()
	{
		
		if (File.Exists(assetPath))
		{
			try
			{
				assetVersionData = JsonUtility.FromJson<AssetVersionData>(File.ReadAllText(assetPath));
				this.isAssetFileExist = true;
			}
			catch (ArgumentException)
			{
				this.isAssetFileExist = false;
			}
		}
		else
		{
			this.isAssetFileExist = false;
		}
		

		isReadAssetData = true;

		if (isReadAppVersion && isReadAssetData && versionLoadDelegate != null)
		{
			versionLoadDelegate();
		}
	}

	/// <summary>
	/// Takes the highest-version node of the reply and writes the file only when its app version
	/// differs from the one held in memory.
	/// </summary>
	public void WriteAppVersion(JsonData data)
	{
		string appVersion = data[Param.APP_VERSION].ToString();

		bool haveToWrite = true;
		if (appVersionData.appVersion != null && appVersionData.appVersion.Equals(appVersion))
		{
			haveToWrite = false;
		}

		if (haveToWrite)
		{
			appVersionData.appVersion = appVersion;

			File.WriteAllText(appPath, JsonUtility.ToJson(appVersionData));
		}
	}

	/// <summary>
	/// Also creates the bundle directory, so the first run has a directory to write bundles into. A
	/// missing, malformed or version-less file leaves AppVersion empty, which makes
	/// requestCheckVersion omit the version parameter.
	/// </summary>
	public void ReadAppVersion()
	{
		if (!Directory.Exists(ABPath.ASSETBUNDLE_DIRECTORY))
		{
			Directory.CreateDirectory(ABPath.ASSETBUNDLE_DIRECTORY);
		}
		if (File.Exists(appPath))
		{
			try
			{
				appVersionData = JsonUtility.FromJson<AppVersionData>(File.ReadAllText(appPath));
			}
			catch (ArgumentException)
			{
				appVersionData.appVersion = string.Empty;
			}
			if (appVersionData.appVersion == null)
			{
				appVersionData.appVersion = string.Empty;
			}
		}
		else
		{
			appVersionData.appVersion = string.Empty;
		}

		isReadAppVersion = true;

		if (isReadAppVersion && isReadAssetData && versionLoadDelegate != null)
		{
			versionLoadDelegate();
		}
	}

	/// <summary>
	/// Each element of data becomes an ABInfo whose isDownLoad compares its index with the stored
	/// version of its dataSeq type.
	/// </summary>
	public void SetAssetVersionList(JsonData data)
	{
		downList.Clear();

		for (int i = 0; i < data.Count; i++)
		{
			ABInfo info = new ABInfo(data[i]);

			if (isAssetFileExist)
			{

				info.isDownLoad = this.IsVersionUpdate(info.dataSeq, info.index);
			}
			else
			{
				info.isDownLoad = true;
			}
			
			if (DicABInfo.ContainsKey(info.dataSeq))
			{
				DicABInfo[info.dataSeq] = info;
			}
			else
			{
				DicABInfo.Add(info.dataSeq, info);
			}

			if (info.isDownLoad)
			{
				downList.Add(info.dataSeq);
			}
		}
	}

	public void SetVersionLoadDelegate(VersionLoadDelegate versionLoadDelegate)
	{
		this.versionLoadDelegate = versionLoadDelegate;
	}

	public string AppVersion
	{
		get
		{
			return this.appVersionData.appVersion;
		}
	}

	/// <summary>
	/// Returns the dictionary itself, so callers read and change the live entries.
	/// </summary>
	public Dictionary<int, ABInfo> DicABInfo
	{
		get
		{
			return this.dicABInfo;
		}
	}

	public List<int> DownList
	{
		get
		{
			return this.downList;
		}
	}



	/// <summary>
	/// One server list entry: appSeq and index pick the download URL, and dataName names the local
	/// file. isDownLoad is set by SetAssetVersionList and cleared after a successful download.
	/// </summary>
	public class ABInfo
	{
		public int appSeq;
		public int dataSeq;
		public int index;
		public string dataName;
		public bool isDownLoad;

		/// <summary>
		/// int.Parse throws FormatException if any of the three numeric fields is not an integer.
		/// </summary>
		public ABInfo(JsonData data)
		{
			appSeq = int.Parse(data[Param.APP_SEQ].ToString());
			dataSeq = int.Parse(data[Param.DATA_SEQ].ToString());
			index = int.Parse(data[Param.DATA_IDX].ToString());
			dataName = data[Param.DATA_NAME].ToString();
		}

		public ABInfo()
		{

		}

		/// <summary>
		/// For appSeq 2, dataName "sky" and index 5 this is ASSET_PATH followed by "2/sky_5".
		/// </summary>
		public string PATH
		{
			get
			{
				return string.Format("{0}{1}/{2}_{3}", ABPath.ASSET_PATH, appSeq, dataName, index);
			}
		}
		/// <summary>
		/// dataName, with no extension, inside the bundle directory; throws through CheckedFileName
		/// for a name with a directory part or equal to "..".
		/// </summary>
		public string FILE_PATH
		{
			get
			{
				return string.Format("{0}/{1}", ABPath.ASSETBUNDLE_DIRECTORY, CheckedFileName(dataName));
			}
		}

		private static string CheckedFileName(string name)
		{
			if (name != Path.GetFileName(name) || name == "..")
			{
				throw new InvalidOperationException("Invalid asset bundle name: " + name);
			}
			return name;
		}
	}
}
