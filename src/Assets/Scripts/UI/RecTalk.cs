using UnityEngine;

/// <summary>
/// 실험용 스크립트
/// </summary>
public class RecTalk{//실제내용의 리스트
	/// <summary>
	/// All fields are kept as strings, like the XML records.
	/// </summary>
	public string motherEventName;
	public string talkID;
	public string name;
	public string emotion;
	public string talkText;
	public string eventNum;
}
