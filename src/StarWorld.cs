using System.Xml.Serialization;

/// <summary>
/// mundo/template (Terminal) que utiliza notas(estrelas)
/// </summary>
public class StarWorld : BaseWorld<StarLevelScoreData>
{
}
