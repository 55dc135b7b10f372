/*
 * Loads enemy stat records from the Resources asset XML/enemyInfoXML and can write a list of them
 * back out as XML. Read parses the StatList root and copies eight attributes of each child into an
 * enemyStat, keeping every value as a string. Write builds the same StatList/Stat layout and saves
 * it to filePath, matching what Read parses.
 */
using System.Xml;
using System.Collections.Generic; 
using UnityEngine;

/// <summary>
/// 몬스터 스텟의 XML IO용
/// </summary>
public class enemyStat{//실제내용의 리스트
	/// <summary>
	/// Each field holds the raw attribute text, so numeric values must be converted by callers; a
	/// missing attribute gives an empty string.
	/// </summary>
	public string enemyID;
	public string hp;
	public string att;
	public string sp;
	public string agt;
	public string aDef;
	public string mDef;
	public string actPattern;
}
 
public sealed class EnemyIO{ //main entry
	public static List<enemyStat> Read(string filePath){
		var xmlManual = new XmlDocument();
		// A null resolver stops the parser from fetching external DTDs or entities.
		xmlManual.XmlResolver = null;
		TextAsset textAsset = (TextAsset)Resources.Load ("XML/enemyInfoXML", typeof(TextAsset)); 
		xmlManual.LoadXml(textAsset.text);
		
		// The root must be named StatList, and every child node must be an element, because
		// foreach casts each one to XmlElement.
		var mainTag = xmlManual["StatList"];
		var statCollection = new List<enemyStat>();
		foreach(XmlElement item in mainTag.ChildNodes){//make items _list, extract elements from XML node
			var singleStat = new enemyStat();
			singleStat.enemyID = item.GetAttribute("enemyID");
			singleStat.hp = item.GetAttribute("hp");
			singleStat.att = item.GetAttribute("att");
			singleStat.sp = item.GetAttribute("sp");
			singleStat.agt = item.GetAttribute("agt");
			singleStat.aDef = item.GetAttribute("aDef");
			singleStat.mDef = item.GetAttribute("mDef");
			singleStat.actPattern = item.GetAttribute("actPattern");
			statCollection.Add(singleStat);
		}
		return statCollection;
    }
	
	/// <summary>
	/// Writes one Stat element per list item, in list order, and replaces whatever is at filePath.
	/// </summary>
	public static void Write(List<enemyStat> StatList, string filePath){
		var xmlManual = new XmlDocument();
		var statListElement = xmlManual.CreateElement("StatList");
		xmlManual.AppendChild(statListElement);
		foreach(enemyStat item in StatList){
			var statElement = xmlManual.CreateElement("Stat");
			statElement.SetAttribute("enemyID",item.enemyID);
			statElement.SetAttribute("hp",item.hp);
			statElement.SetAttribute("att",item.att);
			statElement.SetAttribute("sp",item.sp);
			statElement.SetAttribute("agt",item.agt);
			statElement.SetAttribute("aDef",item.aDef);
			statElement.SetAttribute("mDef",item.mDef);
			statElement.SetAttribute("actPattern",item.actPattern);
			statListElement.AppendChild(statElement);
		}
		xmlManual.Save(filePath);
	}
}
