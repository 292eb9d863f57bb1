/*
 * Persists game state with BinaryFormatter in two files under Application.persistentDataPath: one
 * GameSave and a capped list of pending GameData records. Loads open with FileMode.Open, so
 * callers check SaveExists or HasPendingGame first. Only SerializationException is caught and
 * logged; other I/O errors propagate, and each stream is closed in a finally block.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using JsonParams;

public class StateSaver
{
	/// <summary>
	/// Both names begin with a slash because they are appended straight to persistentDataPath.
	/// </summary>
	const string saveGameFilename = "/gamestate.byte";
	const string pendingGameFilename = "/miscp.byte";
	
	public StateSaver ()
	{
	}
	
	public static void SaveState (GameSave save)
	{
		Debug.Log ("Saving game");
		string path = Application.persistentDataPath;
		// FileMode.Create truncates any existing save before writing.
		FileStream pFile = new FileStream (path + saveGameFilename, FileMode.Create);
		
		BinaryFormatter formatter = new BinaryFormatter ();
		try {
			formatter.Serialize (pFile, save);
		} catch (System.Runtime.Serialization.SerializationException se) {
			Debug.Log (se);
		} finally {
			pFile.Close ();
		}
	}

	public static GameSave LoadState ()
	{
		string path = Application.persistentDataPath;
		FileStream pFile = new FileStream (path + saveGameFilename, FileMode.Open);
		
		GameSave result = null;
		
		BinaryFormatter formatter = new BinaryFormatter ();
		try {
			// On a SerializationException the result stays null, so callers must handle a null
			// save.
			result = (GameSave)formatter.Deserialize (pFile);
		} catch (System.Runtime.Serialization.SerializationException se) {
			Debug.Log (se);
		} finally {
			pFile.Close ();
		}
		
		return result;
	}
	
	public static bool SaveExists ()
	{
		string path = Application.persistentDataPath;
		return File.Exists (path + saveGameFilename);
	}
	
	public static void DeleteSave ()
	{
		string path = Application.persistentDataPath;
		if (File.Exists (path + saveGameFilename)) {
			File.Delete (path + saveGameFilename);
		}
	}



	//Pending Game Save

	public static void SavePendingGameData (GameData gameData)
	{
		string path = Application.persistentDataPath;
		List<GameData> pendingData = null;

		if (File.Exists (path + pendingGameFilename)) {
			// The load finishes and closes its stream before the same file is reopened with
			// FileMode.Create below.
			pendingData = LoadPendingGameData ();
		} else {
			pendingData = new List<GameData> ();
		}

		// At the cap the new record is dropped and the file left untouched; with a cap of 3 and
		// three stored records, a fourth call returns here.
		if (pendingData.Count >= GameStandard.maxSavedPendingData) {
			return;
		}

		pendingData.Add (gameData);

		// The whole list, old records plus the new one, is rewritten on every call.
		FileStream file = new FileStream (path + pendingGameFilename, FileMode.Create);

		BinaryFormatter formatter = new BinaryFormatter ();

		try {
			formatter.Serialize (file, pendingData);
		} catch (System.Runtime.Serialization.SerializationException se) {
			Debug.Log (se.Message);
		} finally {
			file.Close ();
		}
	}

	public static List<GameData> LoadPendingGameData ()
	{
		string path = Application.persistentDataPath;
		FileStream file = new FileStream (path + pendingGameFilename, FileMode.Open);

		List<GameData> pendingData = new List<GameData> ();
		BinaryFormatter formatter = new BinaryFormatter ();

		try {
			// A SerializationException leaves the empty list, so a corrupt file reads as no
			// pending games.
			pendingData = (List<GameData>)formatter.Deserialize (file);
		} catch (System.Runtime.Serialization.SerializationException se) {
			Debug.Log (se.Message);
		} finally {
			file.Close ();
		}

		return pendingData;
	}

	public static bool HasPendingGame ()
	{
		string path = Application.persistentDataPath;
		// Checks only that the file exists; a file holding an empty list still counts.
		return File.Exists (path + pendingGameFilename);
	}

	public static void ClearPendingGames ()
	{
		string path = Application.persistentDataPath;

		if (File.Exists (path + pendingGameFilename)) {
			File.Delete (path + pendingGameFilename);
		}
	}

	public static void DeletePendingGameData ()
	{
		string path = Application.persistentDataPath + pendingGameFilename;

		if (File.Exists (path)) {
			File.Delete (path);
		}
	}
}
