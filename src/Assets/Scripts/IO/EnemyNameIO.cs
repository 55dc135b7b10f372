/*
 * Loads enemy names and descriptions from a Resources XML asset chosen by the stored language key
 * and can write such a list back as XML. Read copies the id, name and explain attributes of each
 * StatList child into an enemyNameStat; Write saves the same layout to filePath.
 */
using System.Xml;
using System.Collections.Generic; 
using UnityEngine;

/// <summary>
/// 몬스터 이름의 XML IO용
/// </summary>
public class enemyNameStat{//실제내용의 리스트
	public string id;
	public string name;
	public string explain;
}
 
public sealed class EnemyNameIO{ //main entry
	public static List<enemyNameStat> Read(string filePath){
		var xmlManual = new XmlDocument();
		xmlManual.XmlResolver = null;
		// The asset name is enemyNameXML_ followed by the PlayerPrefs string language, so each
		// supported language needs its own asset.
		TextAsset textAsset = (TextAsset)Resources.Load ("XML/enemyNameXML_"+PlayerPrefs.GetString("language"), typeof(TextAsset)); 
		xmlManual.LoadXml(textAsset.text);
		
		var mainTag = xmlManual["StatList"];
		var statCollection = new List<enemyNameStat>();
		// Each child of StatList must be an element, because foreach casts it to XmlElement.
		foreach(XmlElement item in mainTag.ChildNodes){//make items _list, extract elements from XML node
			var singleStat = new enemyNameStat();
			singleStat.id = item.GetAttribute("id");
			singleStat.name = item.GetAttribute("name");
			singleStat.explain = item.GetAttribute("explain");
			statCollection.Add(singleStat);
		}
		return statCollection;
    }
	
	/// <summary>
	/// Entries are written in list order, and filePath is replaced.
	/// </summary>
	public static void Write(List<enemyNameStat> StatList, string filePath){
		var xmlManual = new XmlDocument();
		var statListElement = xmlManual.CreateElement("StatList");
		xmlManual.AppendChild(statListElement);
		foreach(enemyNameStat item in StatList){
			var statElement = xmlManual.CreateElement("Stat");
			statElement.SetAttribute("id",item.id);
			statElement.SetAttribute("name",item.name);
			statElement.SetAttribute("explain",item.explain);
			statListElement.AppendChild(statElement);
		}
		xmlManual.Save(filePath);
	}
}
