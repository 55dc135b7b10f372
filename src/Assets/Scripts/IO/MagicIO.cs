/*
 * Loads spell records from the Resources asset XML/magicInfoXML and can write them back as XML.
 * Read copies nine attributes of each StatList child into a magicStat, including screen-shake
 * settings and a sound name, all kept as strings. Write emits the same StatList/Stat layout to
 * filePath.
 */
using System.Xml;
using System.Collections.Generic; 
using UnityEngine;

/// <summary>
/// 마법 스텟의 XML IO용
/// </summary>
public class magicStat{//실제내용의 리스트
	/// <summary>
	/// The identifier attribute is spelled ID in uppercase here, unlike the lowercase id used by
	/// the name files, and Read and Write must both keep that spelling.
	/// </summary>
	public string ID;
	public string power;
	public string needMp;
	public string needItem;
	public string prop;
	public string circleSound;
	public string shakePower;
	public string shakeTime;
	public string shakeTiming;
}

public sealed class MagicIO{ //main entry
	public static List<magicStat> Read(string filePath){
		var xmlManual = new XmlDocument();
		// A null resolver stops the parser from fetching external DTDs or entities.
		xmlManual.XmlResolver = null;
		TextAsset textAsset = (TextAsset)Resources.Load ("XML/magicInfoXML", typeof(TextAsset)); 
		xmlManual.LoadXml(textAsset.text);
		
		// The root must be named StatList, and each child must be an element, because each is cast
		// to XmlElement.
		var mainTag = xmlManual["StatList"];
		var statCollection = new List<magicStat>();
		foreach(XmlElement item in mainTag.ChildNodes){//make items _list, extract elements from XML node
			var singleStat = new magicStat();
			singleStat.ID = item.GetAttribute("ID");
			singleStat.power = item.GetAttribute("power");
			singleStat.needMp = item.GetAttribute("needMp");
			singleStat.needItem = item.GetAttribute("needItem");
			singleStat.prop = item.GetAttribute("prop");
			singleStat.circleSound = item.GetAttribute("circleSound");
			singleStat.shakePower = item.GetAttribute("shakePower");
			singleStat.shakeTime = item.GetAttribute("shakeTime");
			singleStat.shakeTiming = item.GetAttribute("shakeTiming");
			statCollection.Add(singleStat);
		}
		return statCollection;
    }
	
	/// <summary>
	/// Attribute names must match the ones Read uses; entries are written in list order, and
	/// filePath is replaced.
	/// </summary>
	public static void Write(List<magicStat> StatList, string filePath){
		var xmlManual = new XmlDocument();
		var statListElement = xmlManual.CreateElement("StatList");
		xmlManual.AppendChild(statListElement);
		foreach(magicStat item in StatList){
			var statElement = xmlManual.CreateElement("Stat");
			statElement.SetAttribute("ID",item.ID);
			statElement.SetAttribute("power",item.power);
			statElement.SetAttribute("needMp",item.needMp);
			statElement.SetAttribute("needItem",item.needItem);
			statElement.SetAttribute("prop",item.prop);
			statElement.SetAttribute("circleSound",item.circleSound);
			statElement.SetAttribute("shakePower",item.shakePower);
			statElement.SetAttribute("shakeTime",item.shakeTime);
			statElement.SetAttribute("shakeTiming",item.shakeTiming);
			statListElement.AppendChild(statElement);
		}
		xmlManual.Save(filePath);
	}
}
