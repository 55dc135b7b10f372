/*
 * Loads the table of interface info texts, pairs of an ID and a text, from a Resources XML asset
 * picked by the languageOption setting, and can write such a table back as XML. Unlike the stat
 * files, the root here is ItemList and the children are Item elements, and Read and Write use that
 * same layout.
 */
using System.Xml;
using System.Collections.Generic; 
using UnityEngine;

/// <summary>
/// 안내 문구의 XML IO용
/// </summary>
public class InfoXMLField{//실제내용의 리스트
	public string infoTextID;
	public string infoText;
}
 
public sealed class InfoXML{ //main entry
	public static List<InfoXMLField> Read(string filePath){
		var xmlManual = new XmlDocument();
		xmlManual.XmlResolver = null;
		TextAsset textAsset = null;
		// The value kr selects the unsuffixed infoTextXML asset; any other value selects
		// infoTextXML_ followed by that value. This key is languageOption, not the language key
		// used by the name files.
		if(PlayerPrefs.GetString("languageOption") == "kr"){
			textAsset = (TextAsset)Resources.Load ("XML/infoTextXML", typeof(TextAsset));
		}else{
			textAsset = (TextAsset)Resources.Load ("XML/infoTextXML_"+PlayerPrefs.GetString("languageOption"), typeof(TextAsset));
		}
		xmlManual.LoadXml(textAsset.text);
		
		// The root must be named ItemList, and each child must be an element, because foreach
		// casts it to XmlElement.
		var mainTag = xmlManual["ItemList"];
		var statCollection = new List<InfoXMLField>();
		foreach(XmlElement item in mainTag.ChildNodes){//make items _list, extract elements from XML node
			var singleStat = new InfoXMLField();
			singleStat.infoTextID = item.GetAttribute("infoTextID");
			singleStat.infoText = item.GetAttribute("infoText");
			statCollection.Add(singleStat);
		}
		return statCollection;
    }
	
	/// <summary>
	/// Writes Item elements in list order under ItemList and replaces filePath.
	/// </summary>
	public static void Write(List<InfoXMLField> ItemList, string filePath){
		var xmlManual = new XmlDocument();
		var statListElement = xmlManual.CreateElement("ItemList");
		xmlManual.AppendChild(statListElement);
		foreach(InfoXMLField item in ItemList){
			var statElement = xmlManual.CreateElement("Item");
			statElement.SetAttribute("infoTextID",item.infoTextID);
			statElement.SetAttribute("infoText",item.infoText);
			statListElement.AppendChild(statElement);
		}
		xmlManual.Save(filePath);
	}
}
