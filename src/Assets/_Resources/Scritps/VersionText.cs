/*
 * Shows DataSet's version name in this object's Text 0.2 s after Start, with a prefix for each
 * build flag that is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionText : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Invoke ("CheckVersion", 0.2f);
	}


	//버전 체크해서 버전에 따른 text보여주기
	void CheckVersion(){

		DataSet dataSet = GameObject.Find("SystemManager").GetComponent<DataSet>();

		if(dataSet.OtherAndroidMarcket == true){
			dataSet.verstionName = "ts."+dataSet.verstionName;
		}

		if(dataSet.forTest == true){
			dataSet.verstionName = "forTest."+dataSet.verstionName;
		}
		// The prefixes are written back into dataSet.verstionName and stack: all three flags give
		// "freePlay.forTest.ts." before the name.
		if(dataSet.testVersion == true){
			dataSet.verstionName = "freePlay."+dataSet.verstionName;
		}
		GetComponent<Text>().text = dataSet.verstionName;
	}
}
