/*
 * Plain record for one achievement, laid out for XmlSerializer.
 */
using UnityEngine;
using System.Xml.Serialization;

public class AchievementData
{
	[XmlAttribute("name")]
	public string	Name;
	/// <summary>
	/// Fields without attributes map to child elements with the same name.
	/// </summary>
	public string	Code;
	public string	Type;
	public int		Number;
}
