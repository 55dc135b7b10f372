/*
 * Converts lists of RecTalk records to and from XML with an ItemList root holding one Item per
 * record, in two layouts. ReadValue and WriteValue keep the six fields as child elements, while
 * Read and Write keep them as attributes of Item. Read takes its data from a TextAsset under
 * Resources chosen by language, not from the path it is given.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public sealed class TalkIO{
	public TalkIO(){

	}

	/// <summary>
	/// Loads from the file system. If an Item lacks any of the six child elements, the indexer
	/// returns null and the InnerText access throws. Any non-element child of ItemList, such as a
	/// comment, fails the cast in the foreach.
	/// </summary>
	public static List<RecTalk> ReadValue(string filePath){
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.Load (filePath);

		XmlElement ItemList = xmlDocument["ItemList"];
		
		//すべてのItemプロパティに、ファイルの値をセットしていく
		List<RecTalk> talkList = new List<RecTalk>();
		foreach(XmlElement item in ItemList.ChildNodes){
			RecTalk talk = new RecTalk();
			talk.motherEventName = item["motherEventName"].InnerText;
			talk.talkID = item["talkID"].InnerText;
			talk.name = item["name"].InnerText;
			talk.emotion = item["emotion"].InnerText;
			talk.talkText = item["talkText"].InnerText;
			talk.eventNum = item["eventNum"].InnerText;
			
			//リストにレコードを加える
			talkList.Add(talk);
		}
		return talkList;
	}

	/// <summary>
	/// filePath is only checked for "_kr". If it contains it, the base asset XML/talkListXML is
	/// used; otherwise "_" plus the languageOption saved in PlayerPrefs is appended, so "en" gives
	/// XML/talkListXML_en. If no asset matches, textAsset is null and reading its text throws.
	/// </summary>
	public static List<RecTalk> Read(string filePath){
		XmlDocument xmlDocument = new XmlDocument();

		string languageOption="";
		TextAsset textAsset;
		
		if (filePath.Contains("_kr")) {
			textAsset = Resources.Load ("XML/talkListXML", typeof(TextAsset)) as TextAsset;
		}else{
			languageOption=PlayerPrefs.GetString("languageOption");
			textAsset = Resources.Load ("XML/talkListXML_"+languageOption, typeof(TextAsset)) as TextAsset;
		}
		xmlDocument.LoadXml (textAsset.text);
		
		XmlElement ItemList = xmlDocument["ItemList"];
		
		List<RecTalk> talkList = new List<RecTalk>();
		foreach(XmlElement item in ItemList.ChildNodes){
			RecTalk talk = new RecTalk();
			// Missing attributes come back as empty strings rather than null.
			talk.motherEventName = item.GetAttribute("motherEventName");
			talk.talkID = item.GetAttribute("talkID");
			talk.name = item.GetAttribute("name");
			talk.emotion = item.GetAttribute("emotion");
			talk.talkText = item.GetAttribute("talkText");
			talk.eventNum = item.GetAttribute("eventNum");

			talkList.Add(talk);
		}
		return talkList;
	}
	
	/// <summary>
	/// Writes the element layout that ReadValue expects, replacing any existing file at filePath.
	/// </summary>
	public static void WriteValue(List<RecTalk> ItemList,string filePath){
		XmlDocument xmlDocument = new XmlDocument();
		
		//ItemListエレメント
		XmlElement root = xmlDocument.CreateElement("ItemList");
		xmlDocument.AppendChild(root);		
		foreach(RecTalk talk in ItemList){
			//Itemエレメント
			XmlElement Item = xmlDocument.CreateElement("Item");
			
			XmlElement motherEventName = xmlDocument.CreateElement("motherEventName");
			motherEventName.InnerText = talk.motherEventName;
			Item.AppendChild(motherEventName);
			
			XmlElement talkID = xmlDocument.CreateElement("talkID");
			talkID.InnerText = talk.talkID;
			Item.AppendChild(talkID);
			
			//名前エレメント
			XmlElement name = xmlDocument.CreateElement("name");
			name.InnerText = talk.name;
			Item.AppendChild(name);
			
			XmlElement emotion = xmlDocument.CreateElement("emotion");
			emotion.InnerText = talk.emotion;
			Item.AppendChild(emotion);
			
			XmlElement talkText = xmlDocument.CreateElement("talkText");
			talkText.InnerText = talk.talkText;
			Item.AppendChild(talkText);
			
			//イベント番号
			XmlElement eventNum = xmlDocument.CreateElement("eventNum");
			eventNum.InnerText = talk.eventNum;
			Item.AppendChild(eventNum);
			
			//ItemListエレメントの子供にItemを加える
			root.AppendChild(Item);
		}
		
		//XMLファイルに保存
		xmlDocument.Save(filePath);
	}

	/// <summary>
	/// Writes the attribute layout that Read parses, although Read loads from Resources rather than
	/// from filePath.
	/// </summary>
	public static void Write(List<RecTalk> ItemList,string filePath){
		XmlDocument xmlDocument = new XmlDocument();
		
		//ItemListエレメント
		XmlElement root = xmlDocument.CreateElement("ItemList");
		xmlDocument.AppendChild(root);		
		foreach(RecTalk talk in ItemList){
			//Itemエレメント
			XmlElement Item = xmlDocument.CreateElement("Item");

			Item.SetAttribute("motherEventName", talk.motherEventName);
			Item.SetAttribute("talkID", talk.talkID);
			Item.SetAttribute("name", talk.name);
			Item.SetAttribute("emotion", talk.emotion);
			Item.SetAttribute("talkText", talk.talkText);
			Item.SetAttribute("eventNum", talk.eventNum);
			
			//ItemListエレメントの子供にItemを加える
			root.AppendChild(Item);
		}
		
		//XMLファイルに保存
		xmlDocument.Save(filePath);
	}
}
