/*
 * Loads item stat records from the Resources asset XML/itemInfoXML and can write a list back as
 * XML. Read copies seven attributes of each StatList child into an itemStat, keeping every value
 * as a string. Write emits the same StatList/Stat layout to filePath.
 */
using System.Xml;
using System.Collections.Generic; 
using UnityEngine;

/// <summary>
/// 아이템 스텟의 XML IO용
/// </summary>
public class itemStat{//실제내용의 리스트
	/// <summary>
	/// These are raw attribute strings; numeric values are converted elsewhere, and a missing
	/// attribute reads as empty.
	/// </summary>
	public string id;
	public string area;
	public string type;
	public string power;
	public string needItem;
	public string cost;
	public string spriteName;
}
 
public sealed class ItemIO{ //main entry
	public static List<itemStat> Read(string filePath){
		var xmlManual = new XmlDocument();
		// A null resolver keeps the parser from loading external DTDs or entities.
		xmlManual.XmlResolver = null;
		TextAsset textAsset = (TextAsset)Resources.Load ("XML/itemInfoXML", typeof(TextAsset)); 
		xmlManual.LoadXml(textAsset.text);
		
		// The root must be named StatList, and every child must be an element, since each is cast
		// to XmlElement.
		var mainTag = xmlManual["StatList"];
		var statCollection = new List<itemStat>();
		foreach(XmlElement item in mainTag.ChildNodes){//make items _list, extract elements from XML node
			var singleStat = new itemStat();
			singleStat.id = item.GetAttribute("id");
			singleStat.area = item.GetAttribute("area");
			singleStat.type = item.GetAttribute("type");
			singleStat.power = item.GetAttribute("power");
			singleStat.needItem = item.GetAttribute("needItem");
			singleStat.cost = item.GetAttribute("cost");
			singleStat.spriteName = item.GetAttribute("spriteName");
			statCollection.Add(singleStat);
		}
		return statCollection;
    }
	
	/// <summary>
	/// Writes one Stat per item, in list order, using the same attribute names Read expects, and
	/// replaces filePath.
	/// </summary>
	public static void Write(List<itemStat> StatList, string filePath){
		var xmlManual = new XmlDocument();
		var statListElement = xmlManual.CreateElement("StatList");
		xmlManual.AppendChild(statListElement);
		foreach(itemStat item in StatList){
			var statElement = xmlManual.CreateElement("Stat");
			statElement.SetAttribute("id",item.id);
			statElement.SetAttribute("area",item.area);
			statElement.SetAttribute("type",item.type);
			statElement.SetAttribute("power",item.power);
			statElement.SetAttribute("needItem",item.needItem);
			statElement.SetAttribute("cost",item.cost);
			statElement.SetAttribute("spriteName",item.spriteName);
			statListElement.AppendChild(statElement);
		}
		xmlManual.Save(filePath);
	}
}
