using UnityEngine;
using System.Collections;

public class GPGSManager : MonoBehaviour {

	private DataSet dataSet;

	void Awake(){
		dataSet = GetComponent<DataSet>();
	}

	public bool Checking(){
		return Social.localUser.authenticated;
	}

	public void LoginGPGS(){
		// The panel is told whether or not sign-in succeeded.
		Social.localUser.Authenticate((bool success) => {
			CallPanel("OKLoginCheck");
		});
	}

	public void LogoutGPGS(){
		GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
	}

	public void ShowAchievement(){
		Social.ShowAchievementsUI();
	}

	public void PostAchievement(string s){
		if(Checking()){
			Social.ReportProgress(s, 100.0, (bool success) => {});
		}
	}

	public void SaveToCloud(){
		StartCoroutine(WaitAndCall("UpFiles", "EndSave"));
	}

	public void LoadFromCloud(){
		StartCoroutine(WaitAndCall("DoDown", "EndLoad"));
	}

	/// <summary>
	/// Waits for the named DataSet coroutine to finish, then tells the panel.
	/// </summary>
	IEnumerator WaitAndCall(string routine, string answer){
		yield return dataSet.StartCoroutine(routine);
		CallPanel(answer);
	}

	void CallPanel(string s){
		// Does nothing if the panel isn't open.
		if(GameObject.Find("googlePlayPanel")){
			GameObject.Find("googlePlayPanel").SendMessage(s);
		}
	}
}
