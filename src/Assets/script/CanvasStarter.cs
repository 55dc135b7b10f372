/*
 * Prepares shared DataSet state when a scene's canvas starts. It sets the volume, the home and
 * save flags and blackJoeOk, and trims duplicate warp entries once switch 224 is on. It picks the
 * BGM clip and passes skyColor to SetSystemManager last.
 */
using UnityEngine;

public class CanvasStarter : MonoBehaviour {
	public AudioClip BGM;
	public AudioClip BGM2;
	public int BGM1switch;
	public int BGM2switch;
	public bool blackJoeOk;
	public bool noSave;
	public bool noHome;
	public bool noPat;
	public bool noBGM;
	public bool NoChangePat;
	public Color skyColor = new Color (0.1f, 0.1f, 0.1f, 1f);

	void Start () {
		DataSet dataSet = GameObject.Find ("SystemManager").GetComponent <DataSet>();
		dataSet.SetVolumeNormal ();

		dataSet.nowHome = false;
		dataSet.historyTime ++;

		if (dataSet.switchList[224] == true) {
			int val = 0;
			for(int i = 0 ; i < dataSet.warpList.Count ; i++){
				if(dataSet.warpList[i] == "Castle_aramute_room"){
					val ++;
				}
			}

			// Keeps exactly one copy. With three entries val is 3, so two Remove calls run, and
			// each drops the first match.
			if(val > 1){
				for(int i = 0 ; i < val-1 ; i++){
					dataSet.warpList.Remove("Castle_aramute_room");
				}
			}
		}

		if (noSave) {
			dataSet.blockSave = true;
		} else {
			dataSet.blockSave = false;
		}

		if (noHome) {
			dataSet.blockToHome = true;
		}

		// Switch index 0 means no switch. BGM2 replaces BGM unless BGM1switch is non-zero and its
		// switch is on.
		if (BGM2switch != 0 && dataSet.switchList[BGM2switch]) {
			if(BGM1switch != 0){
				if(!dataSet.switchList[BGM1switch]){
					BGM = BGM2;
				}
			}else{
				BGM = BGM2;
			}
		}

		if(blackJoeOk){
			dataSet.blackJoeOk = true;
		}else{
			dataSet.blackJoeOk = false;
		}

		dataSet.SetSystemManager (skyColor);
	}
}
