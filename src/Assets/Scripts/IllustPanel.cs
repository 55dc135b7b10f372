/*
 * Builds the illustration album. Start finds the DataSet and UIOperator on SystemManager, reads up
 * to thirty saved diary records from PlayerPrefs, and turns their flags into names in illustList
 * through AddIllust. SetIllust then sorts the list and creates one panel per entry inside the
 * scroll view content. An entry may join several image names with commas: the first is the main
 * picture and the rest are overlays.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class IllustPanel : MonoBehaviour {
	DataSet dataSet;
	UIOperator ui;
	Transform canvasTransform;
	float multiRatio;
	public List<string> illustList=new List<string>();
	Vector3 centerPos;
	
	void CloseWindow(){
		ui.CloseNowWindow();
	}

	/// <summary>
	/// A new name is skipped when any stored entry already contains it as a substring, so a name
	/// reached from several diary slots is kept once. Names containing "end" get a "yyy" prefix so
	/// that sorting puts them after names like "prison_1". SetIllust strips the prefix again.
	/// </summary>
	void AddIllust(string s){
		bool b = true;
		for(int i=0;i<illustList.Count;i++){
			if(illustList[i].Contains(s)){
				b = false;
				break;
			}
		}
		if (b) {
			if(s.Contains("end")){
				s="yyy"+s;
			}
			illustList.Add(s);
		}
	}

	// Use this for initialization
	void Start () {
		GameObject systemManager = GameObject.Find ("SystemManager").gameObject;
		dataSet = systemManager.GetComponent<DataSet> ();
		ui = systemManager.GetComponent<UIOperator> ();

		//キャンバスオブジェクトを設定しておく
		canvasTransform=transform.Find(this.gameObject.name+"_sub/Scroll View/Viewport/Content").transform;
		multiRatio = ui.multiRatio*transform.localScale.x;
		centerPos=transform.Find(this.gameObject.name+"_sub/Scroll View/Viewport/Content/albumCenterPos").transform.position;

		transform.Find (this.gameObject.name+"_sub/button_close").GetComponent<ButtonBasic>().targetObj = this.gameObject;

		// Records are stored under keys diary_0 to diary_29 as '|'-separated strings. Field 4
		// holds the flags and field 13 the points. Records with fewer than five fields, or with a
		// field 4 of ten characters or less, are skipped.
		for (int i=0; i<30; i++) {
			if(PlayerPrefs.HasKey("diary_"+i)){
				string[] diaryFields=PlayerPrefs.GetString("diary_"+i).Split('|');

				if(diaryFields.Length>4 && diaryFields[4].Length>10){
					bool[] diary=dataSet.ParseArrayToBool(diaryFields[4]);
					int point = int.Parse(diaryFields[13]);
					
					for(int j=0;j<diary.Length;j++){
						if(diary[43]){
							AddIllust("afterRobinBetray1");
							AddIllust("afterRobinBetray2");
							AddIllust("afterRobinBetray3");
						}
						if(diary[76]){
							AddIllust("lunaJoyWithPieberry");
						}
						if(diary[71]){
							AddIllust("memoryWithRobin1");
							AddIllust("memoryWithRobin2");
							AddIllust("memoryWithRobin3");
							AddIllust("memoryWithRobin4");
						}
						if(diary[72]){
							AddIllust("ill80-1");
							AddIllust("ill80-2");
						}
						if(diary[136]){
							AddIllust("rudina_luna_0");
						}
						if(diary[106] || PlayerPrefs.GetInt("robin")==1){
							AddIllust("prison_1");
						}
						if(diary[218] || PlayerPrefs.GetInt("kiss")==1){
							AddIllust("zz0kiss");
						}
						// Both point comparisons are strict. A total of 25 adds end_2 only, 40
						// adds end_2 and the end_3 group, and exactly 20 adds neither.
						int pointEnd = 20;
						int goodEndPoint = 33;
						if(diary[224] || PlayerPrefs.GetInt("endingOK")==1){
							if(diary[140]){
								AddIllust("end_1");
							}
							if(point>pointEnd){
								AddIllust("end_2");
							}
							if(point>goodEndPoint){
								string s="end_3-2";
								if(diary[136]){
									s=s+",end_3-1";
								}
								s=s+",end_3";
								AddIllust(s);
							}
							// Flags 140 and 193 choose at most one of end_4-3, end_4-2 or end_4-4
							// to place between end_4-1 and end_4. Flag 201 adds end_4-5. For
							// example, flags 140, 193 and 201 give
							// "end_4-1,end_4-3,end_4-5,end_4".
							string s2="end_4-1";
							if(diary[140] && diary[193]){
								diary[206]=true;
								s2=s2+",end_4-3";
							}else if(diary[140] && !diary[193]){
								s2=s2+",end_4-2";
							}else if(!diary[140] && diary[193]){
								s2=s2+",end_4-4";
							}
							if(diary[201]){
								s2=s2+",end_4-5";
							}
							s2=s2+",end_4";
							AddIllust(s2);
						}
					}
				}
			}
		}
		SetIllust ();
	}
	
	void SetIllust(){
		
		if (illustList.Count > 0) {
			illustList.Sort();
			Destroy (transform.Find (this.gameObject.name+"_sub/noAlbumText").gameObject);
			
			// The content is widened by 1180 per entry so the scroll can reach the last panel,
			// which sits i*1095*multiRatio to the right of albumCenterPos.
			transform.Find (this.gameObject.name+"_sub/Scroll View/Viewport/Content").GetComponent<RectTransform>().sizeDelta = new Vector2(1180*illustList.Count,300);
			
			for(int i=0;i<illustList.Count;i++){
				string s=illustList[i].Replace("yyy",string.Empty);
				GameObject illustP = Instantiate(Resources.Load("UI/illustrationPanel2")as GameObject, centerPos + new Vector3 (i*1095*multiRatio,0,0), Quaternion.identity)as GameObject;
				illustP.name="illustrationPanel";
				illustP.transform.SetParent (canvasTransform);
				illustP.transform.localScale=illustP.transform.localScale*multiRatio;
				
				illustP.transform.Find ("Panel/Image").GetComponent<Image>().sprite = Resources.Load("IllustImages/"+s.Split(',')[0],typeof(Sprite))as Sprite;
				
				for(int j=0;j<6;j++){
					illustP.transform.Find ("Panel/Image_"+j).GetComponent<Image>().color=new Color(1.0f,1.0f,1.0f,0.0f);
				}
				
				// Parts after the first go to Image_1, Image_2 and onward and are made opaque. The
				// six overlays were all set transparent just above, so only the named ones show.
				if(s.Contains(",")){
					string[] ss=s.Split(',');
					for(int j=1;j<ss.Length;j++){
						illustP.transform.Find ("Panel/Image_"+j).GetComponent<Image>().sprite = Resources.Load("IllustImages/"+ss[j],typeof(Sprite))as Sprite;
						illustP.transform.Find ("Panel/Image_"+j).GetComponent<Image>().color=new Color(1.0f,1.0f,1.0f,1.0f);
					}
				}
				illustP.GetComponent<NarrationPanel>().eo = this.GetComponent<EventOperator>();
				
				
			}
			
		}
	}
	
}
