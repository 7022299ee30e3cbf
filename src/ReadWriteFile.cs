/*
 * Stores any serializable value as a binary file under Unity's persistent data path, named
 * fileName plus ".sk". Save and Read build the same path, so a value saved under a name is read
 * back under that same name.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class ReadWriteFile 
{
    public const string defaultExtention = ".sk";

  
    /// <summary>
    /// File.Create overwrites any existing file. Any exception is only logged, so callers get no
    /// signal that saving failed.
    /// </summary>
    public static void Save<T>(T data, string fileName)
    {

        try
        {
            BinaryFormatter formatter = new BinaryFormatter();
            using (FileStream file = File.Create(Application.persistentDataPath + "/" + fileName + defaultExtention))
            {
                formatter.Serialize(file, data);
                file.Close();
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("Luu loi! " + e.Message);

        }
    }
        
    
    /// <summary>
    /// A missing file yields default(T), such as null or 0. Deserialize and cast errors are not
    /// caught here and reach the caller.
    /// </summary>
    public static T Read<T>(string fileName)
    {
        if (File.Exists(Application.persistentDataPath + "/" + fileName + defaultExtention))
        {
            T info;
            BinaryFormatter formatter = new BinaryFormatter();
            using (FileStream file = File.Open(Application.persistentDataPath + "/" + fileName + defaultExtention, FileMode.Open))
            {
                info = (T)formatter.Deserialize(file);
                file.Close();
            }
            return info;
        }
        else
        {

            return default(T);
        }
       
    }
    
}
