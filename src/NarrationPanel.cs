/*
 * Fades a narration panel in and then its text, holds for times seconds, fades both out, then
 * calls eo.DoNextEvent and destroys itself. Markers in contentText control the look: "#black"
 * keeps the black child, "#bFont" sets the text colour to black, and both markers are stripped
 * before display.
 */
using UnityEngine;
using UnityEngine.UI;

public class NarrationPanel : MonoBehaviour {

	/// <summary>
	/// Seconds the fully shown text stays up before Close is invoked.
	/// </summary>
	public float times;//表示継続時間
	CanvasGroup cg;
	float panelAlpha = 0;
	float textAlpha = 0;
	public string contentText;//表示するテキスト
	Text textObj;
	bool starting;
	bool closing;
	bool startOK; //表示開始完了時のオンオフ
	public EventOperator eo;
	public bool noText = false;//テキストが無いかどうか;
	float onSpeed = 1;//表示の速度
	float fontColor = 1;

	void Start () {

		// Without the "#black" marker the Panel/black child is removed if it exists.
		if (!contentText.Contains ("#black")) {
			if (transform.Find ("Panel/black")) {
				Destroy (transform.Find ("Panel/black").gameObject);
			}
		}
		cg = GetComponent<CanvasGroup> ();
		cg.alpha = 0;
		//いきなり白文字にする場合の対応
		if (contentText.Contains ("#bFont")) {
			fontColor = 0;
		}
		//テキストオブジェクトの取得
		if (!noText) {
			textObj = transform.Find ("Panel/Text").GetComponent<Text> ();
			contentText = contentText.Replace ("#black", string.Empty).Replace("#bFont",string.Empty);
			textObj.text = contentText;
		} else {
			//テキスト無しの場合はバックスクリーンだけ
			onSpeed = 0.4f; 
		}
	
	}
	
	void Close(){
		//表示を反転
		closing = true;
	}

	void Update(){
		if (closing) {
			if (cg.alpha > 0) {
				// The panel fades out at 1 per second regardless of onSpeed, while the text fades
				// at onSpeed.
				cg.alpha -= 1 * Time.deltaTime;
				if (!noText) {
					textObj.color = new Color (fontColor, fontColor, fontColor, textAlpha);
					textAlpha -= 1 * Time.deltaTime * onSpeed;
				}
			} else {
				//進行を進める
				eo.DoNextEvent ();
				Destroy (this.gameObject);
				closing = false;
			}
		}
		// Runs in phases: the panel alpha rises to 1, then the text alpha rises, then Close is
		// scheduled. startOK stops this block from scheduling Close again.
		if(!startOK){
			if (!starting) {
				if (cg.alpha < 1) {
					cg.alpha += 1 * Time.deltaTime * onSpeed;
				} else {
					starting = true;
				}
			} else {
				if (!noText) {
					if (textAlpha < 1) {
						textAlpha += 1 * Time.deltaTime * onSpeed;
						textObj.color = new Color (fontColor, fontColor, fontColor, textAlpha);
					} else {
						// Invoke calls Close by name after times seconds, which sets closing and
						// starts the fade-out block above.
						Invoke ("Close", times);
						startOK = true;
					}
				} else {
					startOK = true;
				}
			}
		}
	}
}
