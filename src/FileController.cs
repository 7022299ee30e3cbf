/*
 * Saves and loads data as XML files and PNG images, mainly under Unity's persistent data folder,
 * with the project's AdsSDK Resources folder as an alternative location. XML paths all come from
 * GetPath, so CreateFile and ReadFile meet at the same file for a given name.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class FileController
{
	public static void CreateFile<T>(string fileName, T t)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		// FileMode.Create overwrites any existing file of that name, replacing the previous data
		// entirely.
		using (Stream stream = new FileStream(GetPath(fileName), FileMode.Create))
		{
			serializer.Serialize(stream, t);
			stream.Close();
		}
	}

	public static T ReadFile<T>(string fileName)
	{
		// A missing file yields default(T), which is null for reference types, so callers must
		// handle that case.
		if (!File.Exists(GetPath(fileName)))
		{
			return default(T);
		}
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		using (Stream stream = new FileStream(GetPath(fileName), FileMode.Open))
		{
			T t = (T)serializer.Deserialize(stream);
			stream.Close();
			return t;
		}
	}

	public static string GetPath(string fileName)
	{
		// For example, the name "config" maps to persistentDataPath/config.xml.
		return String.Format("{0}/{1}.xml", Application.persistentDataPath, fileName);
	}

	public static void SaveToResource(string fileName, string data)
	{
		File.WriteAllText(String.Format("{0}/AdsSDK/Resources/{1}.xml", Application.dataPath, fileName), data);
	}

	public static string ReadFromResource(string fileName)
	{
		return Resources.Load<TextAsset>(fileName).text;
	}

	public static void SaveImageToResources(string textureName, Texture2D texture)
	{
		byte[] bytes = texture.EncodeToPNG();
		var path = Path.Combine(Application.persistentDataPath, textureName + ".png");
		// Outside play mode the image goes into the project's Resources folder instead of the
		// persistent folder.
		if (!Application.isPlaying)
		{
			path = Path.Combine(Application.dataPath + "/AdsSDK/Resources/MoregameImages/", textureName + ".png");
		}
		File.WriteAllBytes(path, bytes);
	}

	public static Texture2D ReadImageFromReources(string textureName)
	{
		var path = Path.Combine(Application.persistentDataPath, textureName + ".png");
		if (File.Exists(path))
		{
			Debug.Log("Read moregame from memory");
			// LoadImage replaces the placeholder 300x300 size with the PNG's own dimensions.
			Texture2D imageTexture = new Texture2D(300, 300);
			imageTexture.LoadImage(File.ReadAllBytes(path));
			return imageTexture;
		}
		Debug.Log("Read moregame from resources folder");
		return Resources.Load<Texture2D>("MoregameImages/" + textureName);
	}
}
