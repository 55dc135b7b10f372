/*
 * Loads spell names and descriptions from a Resources XML asset chosen by the stored language key
 * and can save such a list as XML. Read maps the id, name and explain attributes of each StatList
 * child to a magicNameStat; Write writes the same layout to filePath.
 */
using System.Xml;
using System.Collections.Generic; 
using UnityEngine;

/// <summary>
/// 마법 정보의 XML IO용
/// </summary>
public class magicNameStat{//실제내용의 리스트
	public string id;
	public string name;
	public string explain;
}
 
public sealed class MagicNameIO{ //main entry
	public static List<magicNameStat> Read(string filePath){
		var xmlManual = new XmlDocument();
		xmlManual.XmlResolver = null;
		// The asset name is magicNameXML_ followed by the PlayerPrefs string language, so each
		// language needs its own asset.
		TextAsset textAsset = (TextAsset)Resources.Load ("XML/magicNameXML_"+PlayerPrefs.GetString("language"), typeof(TextAsset)); 
		xmlManual.LoadXml(textAsset.text);
		
		var mainTag = xmlManual["StatList"];
		var statCollection = new List<magicNameStat>();
		// Every StatList child must be an element, since foreach casts it to XmlElement.
		foreach(XmlElement item in mainTag.ChildNodes){//make items _list, extract elements from XML node
			var singleStat = new magicNameStat();
			singleStat.id = item.GetAttribute("id");
			singleStat.name = item.GetAttribute("name");
			singleStat.explain = item.GetAttribute("explain");
			statCollection.Add(singleStat);
		}
		return statCollection;
    }
	
	/// <summary>
	/// Writes entries in list order and replaces filePath.
	/// </summary>
	public static void Write(List<magicNameStat> StatList, string filePath){
		var xmlManual = new XmlDocument();
		var statListElement = xmlManual.CreateElement("StatList");
		xmlManual.AppendChild(statListElement);
		foreach(magicNameStat item in StatList){
			var statElement = xmlManual.CreateElement("Stat");
			statElement.SetAttribute("id",item.id);
			statElement.SetAttribute("name",item.name);
			statElement.SetAttribute("explain",item.explain);
			statListElement.AppendChild(statElement);
		}
		xmlManual.Save(filePath);
	}
}
