/*
 * Keeps named floats in a static in-memory table and persists them to one binary file: a device id
 * string, an Int32 count, then each key string and float value. Start loads the file, or writes a
 * blank one if it is missing. The table is written back when the application pauses or quits, and
 * the object survives scene loads.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SaveLoad_Manager : MonoBehaviour 
{
	/// <summary>
	/// The store is static, so it is shared and survives scene loads.
	/// </summary>
	static Dictionary<string, float> floats = new Dictionary<string, float>();

	public static string SavePath
	{
		get { return Application.persistentDataPath + "/Evas00.sav"; }
	}
	
	public static void WriteBlank()
	{
		if (!File.Exists(SavePath))
		{
			FileStream file = new FileStream(SavePath, FileMode.CreateNew);
			BinaryWriter writer = new BinaryWriter(file);
			
			writer.Write(SystemInfo.deviceUniqueIdentifier);  // device id
			// Two zero floats are written; the first one's four zero bytes read back as a count of
			// 0.
			writer.Write(0.0f);
			writer.Write(0.0f);
			
			file.Close();

			if(File.Exists(SavePath))
			Debug.Log("The File is created");
		}
		else
		Debug.Log("The File has been created !");
	}
	
	public static void RemoveSave()
	{
		if (File.Exists(SavePath))
		{
			File.Delete(SavePath);
			if(!File.Exists(SavePath))
			Debug.Log("The File IS Dead");
		}
		else
			Debug.Log("There is no any File");
	}

	public static void SetFloat(string key, float value)
	{
		floats[key] = value;
	}

	public static float GetFloat(string key, float @default = 0.0f)
	{
		float value;
		if (floats.TryGetValue(key, out value))
			return value;
		else
			return @default;
	}

	public void ClearData()
	{
		// Clears memory only; the file keeps its old values until the next save.
		floats.Clear();
	}

	void Awake()
	{
			DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		BinaryReader reader = null;
		try
		{
			if (File.Exists(SavePath))
			{
				Stream stream = File.OpenRead(SavePath);
				reader = new BinaryReader(stream);

				var id = reader.ReadString();
				// A file written on another device is not loaded, and the table keeps its current
				// contents. The finally block still closes the reader.
				if (id != SystemInfo.deviceUniqueIdentifier)
				{
					Debug.Log("It's NOT currect");
					return;
			  	}
			
				var floatCount = reader.ReadInt32();

				for (int i = 0; i < floatCount; i++)
				{
					var key = reader.ReadString();
					var value = reader.ReadSingle();
					// The store is static, so a manager loaded again finds its keys already there.
					floats[key] = value;
				}  
			}
			else
            {
				Debug.Log("There was NOT Save FILE, It will create new one...[]");
				WriteBlank();
			}
		}
		catch (System.Exception)
		{
			Debug.LogError("An exception occurred while reading save file, loading with default values.");
			// A read error discards any values that were partly loaded.
			floats.Clear();
		}
		finally
		{
			if (reader != null)
				reader.Close();
		}
	}

	void OnApplicationPause(bool value)
	{
		// Saves only when pausing, not when resuming.
		if (value)
		{
			save();
		}
	}

	void OnApplicationQuit()
	{
		save();
		Debug.Log("Game Saved");
	}

	void save()
	{
		Debug.Log(Application.persistentDataPath);

		// FileMode.Open needs the file to exist, which Start arranges through WriteBlank.
		FileStream file = new FileStream(SavePath, FileMode.Open);
		BinaryWriter writer = new BinaryWriter(file);
		
		writer.Write(SystemInfo.deviceUniqueIdentifier);  // device id
		Debug.Log("strings Count = " + floats.Count);
		writer.Write(floats.Count);
		
		
		foreach (KeyValuePair<string, float> keyValuePair in floats)
		{
			writer.Write(keyValuePair.Key);
			writer.Write(keyValuePair.Value);
		}
		
		file.Close();

		Debug.Log("doules Count = " + floats.Count);
	}
}
