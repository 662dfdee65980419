using UnityEngine;
using System;
using System.Xml.Serialization;
using System.IO;

public class SerializebleData
{
    public SerializebleData() { }

    /// <summary>
    /// Salva as informações em Xml
    /// </summary>
    /// <param name="path"></param>
    public virtual void Save(string path)
    {
        Serialize(path, this);
    }

    /// <summary>
    /// Carrega as informações do Xml
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public virtual SerializebleData Load(string path)
    {
        return Deserialize(path);
    }

    /// <summary>
    /// Serialize o objeto
    /// </summary>
    /// <param name="path">caminho do aquivo</param>
    /// <param name="data">objeto a ser serializado</param>
    private void Serialize(string path,SerializebleData data)
    {
        if (data == null)
			Debug.Log("Serialize:Data is Null");

        string[] splited = path.Split('/');
        splited[splited.Length-1] = string.Empty;
        if (splited.Length > 1)
            Directory.CreateDirectory(string.Join("/", splited));

        using (TextWriter textWriter = new StreamWriter(path))
        {
            // GetType() is used so that the XML holds the runtime subclass's fields, and Load must
            // then be called on an instance of that same subclass.
            XmlSerializer serializer = new XmlSerializer(GetType()); 
            serializer.Serialize(textWriter, data);
            textWriter.Close();
        }
    }

    /// <summary>
    /// Desserializa o objeto
    /// </summary>
    /// <param name="path">caminho do aquivo</param>
    /// <returns>SerializebleData</returns>
    private SerializebleData Deserialize(string path)
    {
        using (Stream reader = new FileStream(path, FileMode.Open, FileAccess.Read))
        {
            XmlSerializer serializer = new XmlSerializer(GetType());
            SerializebleData result = (SerializebleData)serializer.Deserialize(reader);
            reader.Close();
            return result;
        }
    }
}
