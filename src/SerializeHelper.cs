using System;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using UnityEngine;
public class SerializeHelper<T>
{
    /// <summary>
    /// Convert from object to xml file
    /// </summary>
    /// <param name="path"></param>
    /// <param name="data"></param>
    public void Serialize(string path, T data)
    {
        // A null is only logged; serialization still proceeds.
        if (data == null) Debug.Log("Serialize:Data is Null");

        //Create Directory 
        string[] folderPath = path.Split(new char[] { '/' });
        folderPath[folderPath.Length - 1] = string.Empty;
        if (folderPath.Length > 1) Directory.CreateDirectory(string.Join("/", folderPath));

        using (TextWriter writter = new StreamWriter(path))
        {
            XmlSerializer seriallizer = new XmlSerializer(typeof(T));
            seriallizer.Serialize(writter,data);
            writter.Close();
        }
    }
    
    /// <summary>
    /// Convert from xml to Object
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public T Deserialize(string path )
    {           
        // FileMode.Open throws if the file does not exist.
        using (Stream reader = new FileStream(path, FileMode.Open, FileAccess.Read))
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            T data = (T) serializer.Deserialize(reader);
            reader.Close();

            return data;
        }
    }

    /// <summary>
    /// Convert from a xml as string to object
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public T DeserializeString(string data)
    {
        using (StringReader  reader = new StringReader(data))
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            XmlTextReader xml = new XmlTextReader(reader);
            // With no resolver set, external DTDs and entities in the string are not fetched.
            xml.XmlResolver = null;

            T targetObject = (T) serializer.Deserialize(xml);
            xml.Close();
            reader.Close();


            reader.Dispose();

            return targetObject;
        }

    }
}
