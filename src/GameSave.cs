/*
 * Keeps a key/value save in memory as byte arrays and writes it to a file under the persistent
 * data path, one line per entry as Base64 key, a semicolon, then Base64 value. The typed setters
 * turn ints, floats and bools into text and then into UTF-8 bytes, and the getters reverse those
 * steps. Load moves a file found at the older device-based path to the player-based path, reads
 * the current file, and falls back to an empty save. It caches the result in a static instance
 * that Delete clears.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using Galnovo;
using Galnovo.Relays;

/// <summary>
/// The XML attributes only name things for XmlSerializer; Serialize and Deserialize write and read
/// their own line-based text format.
/// </summary>
[XmlType("Ge")]
public class GameSave
{
    /// <summary>
    /// One shared UTF-8 encoder is used for keys, values and file names, so text is encoded and
    /// decoded the same way everywhere.
    /// </summary>
    static UTF8Encoding s_encoder                 = new UTF8Encoding();
    /// <summary>
    /// The instance Load returns. Load reuses it only when its FilePath matches the requested save,
    /// and Delete sets it to null.
    /// </summary>
    static GameSave     m_gameSaveInstance        = null;
    static bool         m_isInitialize            = false;
    /// <summary>
    /// OnInitSaveManager copies these listeners out and clears them before it dispatches, so a
    /// listener added during the dispatch waits for the next call.
    /// </summary>
    static Relay<bool>  m_initCallback            = new Relay<bool>(2, 0);

    [XmlIgnore]
    public string            FilePath;
    [XmlElement("A")]
    public EncodedDictionary<byte[]> SaveData { get; set; }
    Action<SaveManager.BaseResponse.ReturnCodeEnum, GameSave> m_callbackLoad;

    public GameSave ()
    {
        SaveData = new EncodedDictionary<byte[]>();
    }

    public static bool Exists(string gameSaveName)
    {
        return File.Exists(GetFilePath(gameSaveName));
    }

    /// <summary>
    /// Reports success to the callback at once, on the calling thread.
    /// </summary>
    public static void Initialize(Action<bool> initCallback)
    {
        initCallback(true);
    }

    public static void CleanGameSaveList()
    {
    }

    static void OnInitSaveManager(bool isInitialize)
    {
        m_isInitialize = isInitialize;

        Relay<bool> outRelay = new Relay<bool>();
        m_initCallback.CopyTo(outRelay);
        m_initCallback.RemoveAll();

        outRelay.Dispatch(m_isInitialize);
    }

    /// <summary>
    /// Clears the cached instance whatever save it held, then reports Ok. File.Delete does not
    /// throw when the file is missing.
    /// </summary>
    public static void Delete(string gameSaveName, Action<SaveManager.BaseResponse.ReturnCodeEnum> deleteCallback)
    {
        File.Delete(GetFilePath(gameSaveName));
        m_gameSaveInstance = null;
        deleteCallback(SaveManager.BaseResponse.ReturnCodeEnum.Ok);
    }

    public static void Load(string gameSaveName, Action<SaveManager.BaseResponse.ReturnCodeEnum, GameSave> loadCallback)
    {

        // Dropping another save's instance means that, with no file on disk, the caller gets an
        // empty save rather than someone else's data.
        if (m_gameSaveInstance != null && m_gameSaveInstance.FilePath != GetFilePath(gameSaveName))
        {
            m_gameSaveInstance = null;
        }

        //migration
        string  filePath_Old    = GetFilePath_Old(gameSaveName);
        if (File.Exists(filePath_Old))
        {
            try
            {
                m_gameSaveInstance = Deserialize(filePath_Old);
                // The old file is deleted only after the new file was written, so a migration that fails to
                // write keeps the old file and still leaves the data in m_gameSaveInstance for this session.
            }
            catch (Exception)
            {
                // After a failed read, m_gameSaveInstance keeps its earlier value: the cached
                // instance for this save, or null.
                File.Delete(filePath_Old); //la sauvegarde est corrompu on la supprime
                Log.Error("Corrupted Game Save");
            }

            // This also holds when the old read failed but a cached instance for this save
            // survived; that instance is then written to the new path.
            if (m_gameSaveInstance != null)
            {
                string newFile = GetFilePath(gameSaveName);
                try
                {
                    m_gameSaveInstance.Serialize(newFile, null);
                    File.Delete(filePath_Old);
                }
                catch (Exception)
                {
                    Log.Error("Game Save migration failed");
                }
            }
        }
        
        
        string  filePath    = GetFilePath(gameSaveName);

        // If this read fails, the file is deleted and any instance already held, from migration or
        // an earlier load of this save, is kept.
        if (File.Exists(filePath))
        {
            try
            {
                m_gameSaveInstance = Deserialize(filePath);
            }
            catch (Exception)
            {
                File.Delete(filePath); //la sauvegarde est corrompu on la supprime
                Log.Error("Corrupted Game Save");
            }
        }

        if (m_gameSaveInstance == null)
        {
            m_gameSaveInstance = new GameSave();
        }

        // Deserialize builds a new object whose FilePath is unset, so the path is assigned here
        // after every load.
        m_gameSaveInstance.FilePath = filePath;
        loadCallback(SaveManager.BaseResponse.ReturnCodeEnum.Ok, m_gameSaveInstance);
    }

    public void Save(string filename, Action<SaveManager.BaseResponse> saveCallback)
    {
        // Updating FilePath before writing lets a later Load of this name reuse this instance.
        FilePath = GetFilePath(filename);
        Serialize(FilePath, saveCallback);
    }
    
	public void SetString(string key, string value)
	{
		byte[] byteValue	= s_encoder.GetBytes(value);
		SetValue(key, byteValue);
	}
	
    public void SetInt(string key, int value)
    {
		// An int is stored as its decimal text; for example 42 becomes "42", which is two UTF-8
		// bytes.
		string stringValue	= Convert.ToString(value);
		SetString(key, stringValue);
	}

    public void SetFloat(string key, float value)
    {
		string stringValue	= Convert.ToString(value);
		SetString(key, stringValue);
    }

    public void SetBool(string key, bool value)
    {
        // Convert.ToString gives "True" or "False", and Convert.ToBoolean reads either back.
        string  strBool = Convert.ToString (value);

        SetString(key, strBool);
	}

	public string GetString(string key)
	{
		byte[] byteKey		= s_encoder.GetBytes(key);

		if (SaveData.ContainsKey(byteKey))
		{
			byte[] byteValue	= SaveData[byteKey];
			return s_encoder.GetString(byteValue);
		}

		// Null marks a missing key, and the typed getters test for it.
		return null;
	}
	
    public float GetFloat(string key)
    {
		string stringValue	= GetString(key);

        // A missing key returns float.MinValue, which callers cannot tell apart from a stored
        // float.MinValue.
        if (stringValue != null)
            return (float)Convert.ToDouble(stringValue);
        else
            return float.MinValue;
	}

	public int GetInt(string key)
	{
		string stringValue	= GetString(key);

        // A missing key returns int.MinValue in the same way.
        if (stringValue != null)
            return Convert.ToInt32(stringValue);
        else
            return int.MinValue;
	}

    public bool GetBool(string key)
    {
        string  strBool = GetString(key);
        // A missing key reads as false. A stored value that is not a boolean string makes
        // Convert.ToBoolean throw FormatException.
        return (strBool != null) && Convert.ToBoolean (strBool);
    }

    public string GetString(string key, string defaultValue)
	{
		byte[] byteKey		= s_encoder.GetBytes(key);

		if (SaveData.ContainsKey(byteKey))
		{
			byte[] byteValue	= SaveData[byteKey];
			return s_encoder.GetString(byteValue);
		}

		// The default is written into the save, so it is kept on the next Save and returned by
		// later calls.
		SetString(key, defaultValue);
		return defaultValue;
	}
	
    public float GetFloat(string key, float defaultValue)
    {
		string stringValue	= GetString(key);

        if (stringValue != null)
            return (float)Convert.ToDouble(stringValue);
        else
        {
            // Because the default is stored, GetFloat("k", 1) followed by GetFloat("k", 2) returns
            // 1 both times.
            SetFloat(key, defaultValue);
            return defaultValue;
        }
	}
	
    public int GetInt(string key, int defaultValue)
	{
		string stringValue	= GetString(key);

		if(stringValue != null)
			return Convert.ToInt32(stringValue);
		else
		{
			SetInt(key, defaultValue);
			return defaultValue;
		}
	}

    public bool GetBool(string key, bool defaultValue)
    {
        string strBool = GetString(key);

        if (strBool != null)
            return Convert.ToBoolean (strBool);
        else
        {
            SetBool(key, defaultValue);
            return defaultValue;
        }
    }

	static string GetFilePath_Old(string gameSaveName)
	{
		string	baseFilename								= SystemInfo.deviceUniqueIdentifier;

		byte[]	baseFilenameBytes						= s_encoder.GetBytes(baseFilename);
		byte[]	filenameBytes							= s_encoder.GetBytes(gameSaveName);

		string	filename								= Convert.ToBase64String(baseFilenameBytes) 
														+ Convert.ToBase64String(filenameBytes);

		// Replaces one substring of the persistent data path with another, so the old file is
		// looked up under a different directory name.
		return Path.Combine(Application.persistentDataPath.Replace("com.lorvevik.garfieldkartfuriousracing.steam", "unity.TallariaInteractive.GarfieldKart_FuriousRacing"), filename);
	}

    static string GetFilePath(string gameSaveName)
    {
		// The prefix is the first player's online id. For example, id "ab" and save "x" give
		// "YWI=" + "eA==", so the file name is "YWI=eA==".
		var player = Singleton<GameConfigurator>.Instance.GetPlayerConfig(0);
		string	baseFilename							= player.PlayerHandle.GetOnlineId();

		byte[]	baseFilenameBytes						= s_encoder.GetBytes(baseFilename);
        byte[]	filenameBytes							= s_encoder.GetBytes(gameSaveName);

        string	filename								= Convert.ToBase64String(baseFilenameBytes) 
                                                        + Convert.ToBase64String(filenameBytes);

        return Path.Combine(Application.persistentDataPath.Replace("Tallaria Interactive", "Lorvevik"), filename);
    }

    static GameSave Deserialize(string filePath)
    {
        var gameSave = new GameSave();

        // A line without ';' or with invalid Base64 throws here, and the exception reaches the
        // catch in Load.
        var          fileStream       = File.Open (filePath, FileMode.Open);
        var          streamReader     = new StreamReader (fileStream);
        try
        {
            string       line             = null;
            while ((line = streamReader.ReadLine ()) != null)
            {
                string[]    paire       = line.Split (new char[] { ';' });
                byte[]      key         = Convert.FromBase64String (paire [0]);
                byte[]      value       = Convert.FromBase64String (paire [1]);

                gameSave.SaveData.Add (key, value);
            }
        }
        finally
        {
            // Closing in finally releases the file even when a line fails to parse, so Load can
            // then delete it.
            streamReader.Close ();
            fileStream.Close ();
        }

		return gameSave;
    }

    void Serialize(string filePath, Action<SaveManager.BaseResponse> saveCallback)
    {
        // FileMode.Create truncates any existing file, so the whole dictionary is rewritten on
        // each save.
        var fileStream   = File.Open (filePath, FileMode.Create);
        var streamWriter = new StreamWriter (fileStream);

        foreach (SerializablePair<byte[], byte[]> data in SaveData)
        {
            string      key         = Convert.ToBase64String (data.Key);
            string      value       = Convert.ToBase64String (data.Value);
            streamWriter.WriteLine (key + ";" + value);
        }
        // Closing the writer flushes the buffered lines; the callback runs only after the file is
        // closed.
        streamWriter.Close ();
        fileStream.Close ();

        var     ret         = new SaveManager.BaseResponse ();
        ret.ReturnCode      = SaveManager.BaseResponse.ReturnCodeEnum.Ok;

        if (saveCallback != null)
        {
            saveCallback (ret);
        }
    }

	void SetValue(string key, byte[] value)
	{
		byte[] byteKey			= s_encoder.GetBytes(key);
		
		// An existing entry is overwritten instead of being added a second time.
		if (SaveData.ContainsKey(byteKey))
		{
			SaveData[byteKey]	= value;
			return;
		}
		
		SaveData.Add(byteKey, value);
	}
}
