/*
 * Removes a scene object once at startup when saved game state rules it out: an owned item, switch
 * 224, switch conditions, an owned animal, or the day/night mode. Each check reads the DataSet on
 * the object named SystemManager, and any matching check calls Destroy. The day/night test runs a
 * tenth of a second later through Invoke.
 */
using UnityEngine;

public class DestroyEvent : MonoBehaviour {

	DataSet dataSet;
	public bool destroyAfterEnding;
	/// <summary>
	/// Index of a switch whose on state removes the object; 0 turns the check off, so switch 0
	/// cannot be used here.
	/// </summary>
	public int destroySingleSwitchIfOn;
	public int destroySingleSwitchIfOff;
	public int[] destroySwitchsIfAllOn;
	public int[] destroySwitchsIfOneOn;
	public int[] destroySwitchsIfAllOff;
	public int[] destroySwitchsIfOneOff;
	public string destroyPat=string.Empty;
	public string destroyItem=string.Empty;
	public bool onlyDay;
	public bool onlyNight;

	void Start () {
		dataSet=GameObject.Find("SystemManager").GetComponent<DataSet>();
		if(destroyItem.Length>0){
			for(int i=0;i<dataSet.myItemList.Count;i++){
				// Inventory entries are split on '+' and only the first part is compared, so an
				// entry "key+3" matches destroyItem "key".
				if(dataSet.myItemList[i].Split('+')[0]==destroyItem){
					Destroy(gameObject);
					break;
				}
			}
		}
		if(destroyAfterEnding==true && dataSet.switchList[224]==true){
			Destroy(gameObject);
		}
		if(destroySingleSwitchIfOn!=0){
			if(dataSet.switchList[destroySingleSwitchIfOn]==true){
				Destroy(gameObject);
			}
		}
		if(destroySingleSwitchIfOff!=0){
			if(dataSet.switchList[destroySingleSwitchIfOff]==false){
				Destroy(gameObject);
			}
		}
		// An empty array skips the rule; otherwise every listed switch must be on. Several rules
		// may match, and each one calls Destroy on the same object.
		if(destroySwitchsIfAllOn.Length>0){
			bool allOn=true;
			for(int i=0;i<destroySwitchsIfAllOn.Length;i++){
				if(dataSet.switchList[destroySwitchsIfAllOn[i]]==false){
					allOn=false;
				}
			}
			if(allOn==true){
				Destroy(gameObject);
			}
		}
		if(destroySwitchsIfOneOn.Length>0){
			bool oneOn=false;
			for(int i=0;i<destroySwitchsIfOneOn.Length;i++){
				if(dataSet.switchList[destroySwitchsIfOneOn[i]]==true){
					oneOn=true;
				}
			}
			if(oneOn==true){
				Destroy(gameObject);
			}
		}
		if(destroySwitchsIfAllOff.Length>0){
			bool allOff=true;
			for(int i=0;i<destroySwitchsIfAllOff.Length;i++){
				if(dataSet.switchList[destroySwitchsIfAllOff[i]]==true){
					allOff=false;
				}
			}
			if(allOff==true){
				Destroy(gameObject);
			}
		}
		if(destroySwitchsIfOneOff.Length>0){
			bool oneOff=false;
			for(int i=0;i<destroySwitchsIfOneOff.Length;i++){
				if(dataSet.switchList[destroySwitchsIfOneOff[i]]==false){
					oneOff=true;
				}
			}
			if(oneOff==true){
				Destroy(gameObject);
			}
		}
		if(destroyPat.Length>0){
			for(int i=0;i<dataSet.animalList.Count;i++){
				if(dataSet.animalList[i]==destroyPat){
					Destroy(gameObject);
					break;
				}
			}
		}
		if(onlyDay==true || onlyNight==true){
			// CheckDay reads nightMode 0.1 seconds later and removes a day-only object at night
			// and a night-only object by day.
			Invoke("CheckDay",0.1f);
		}
	}

	void CheckDay(){
		if(onlyDay==true && dataSet.nightMode){
			Destroy(gameObject);
		}
		if(onlyNight==true && dataSet.nightMode==false){
			Destroy(gameObject);
		}
	}

	void Update () {
	
	}
}
