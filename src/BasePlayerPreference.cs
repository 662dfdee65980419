using System.Xml.Serialization;
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Single preferences object per T, stored as XML under the persistent data path.
/// </summary>
public class BasePlayerPreference<T> where T : new()
{
	
	protected const string FileName = "PlayerPreference.xml";
	private static T instance;
	
	public static void Init()
	{
		Get();
	}

	#region Get & Save & Load

	public static T Get() {			
		instance = (instance == null) ? Create () : instance;			
		return instance;
	}

	/// <summary>
	/// Cria um arquivo de progresso do player e salva com os dados padrões, caso já exista ele apenas realiza o load do arquivo.
	/// </summary>
	public static T Create()
	{
		if(!IsInstalled)
		{
			// default(T) is non-null only for value types, so reference types get new T().
			instance = (default(T) != null) ? default(T) : new T();
			Save();
		}else
		{
			instance = Deserialize(PlayerPreferencePath);
		}
		
		return instance;
	}


	protected static bool IsInstalled
	{
		get{ return File.Exists(PlayerPreferencePath); }
	}
	
	//local onde está salvo o arquivo PlayerPreference.xml
	protected static string PlayerPreferencePath {
		get { return Application.persistentDataPath + "/PlayerPreference/" + FileName; }
	}
	
	
	/// <summary>
	/// Salva o progresso do player.
	/// </summary>
	public static void Save()
	{
		Serialize(PlayerPreferencePath, instance);
	}
	#endregion

	#region Serialize & Deserialize
	
	/// <summary>
	/// Serializar os dados para o arquivo (XML)
	/// </summary>
	/// <param name='path'>
	/// Path.
	/// </param>
	/// <param name='data'>
	/// Data.
	/// </param>
	static void Serialize(string path, T data)
	{
		if(data == null) Debug.Log("Serialize:Data is Null");

		// The last path segment is blanked so that the folder is created; the joined result keeps
		// a trailing slash.
		var splited = path.Split('/');
		splited[splited.Length - 1] = string.Empty;
		Directory.CreateDirectory(string.Join("/", splited));

		// The file is overwritten in place; an exception during serialization can leave it
		// truncated.
		using (TextWriter textWriter = new StreamWriter(path)) {			
			var serializer = new XmlSerializer (typeof(T));

			serializer.Serialize (textWriter, data);
			textWriter.Close ();
		}
	}
	
	/// <summary>
	/// Desserealizar os dados da maquina para a memoria.
	/// </summary>
	/// <returns>
	/// The deserialize.
	/// </returns>
	/// <param name='path'>
	/// Path.
	/// </param>
	static T Deserialize(string path)
	{		
		using (Stream reader = new FileStream (path, FileMode.Open, FileAccess.Read)) {			
			var serializer = new XmlSerializer (typeof(T));
			
			var result = (T)serializer.Deserialize (reader);
			
			reader.Close ();
			
			return result;
		}
	}
	
	#endregion	
}
