/*
 * Plays an intro sequence as a state machine in LateUpdate, keyed by step. Each stage sets a text
 * by info ID and fades the text, the button or the background at fixed rates per second. It then
 * either schedules NextStep or idles until NextStep or OkAndNextStep is called, both of which add
 * one to step. At the end it waits for CheckPackage to return a positive count, fades the whole
 * panel, notifies TitleManager, records StartPanel in PlayerPrefs and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartPanel : MonoBehaviour
{
	private Text mainText;
	private CanvasGroup cg;
	private UIOperator ui;
	private DataSet dataSet;
	private Image backGround;
	private GameObject button1;
	/// <summary>
	/// Current stage. Empty cases such as 2, 4 and 7 only wait for an outside step++, and 100
	/// matches no case, so LateUpdate stops acting.
	/// </summary>
	private int step;

	//start処理
	void Start ()
	{
		GameObject systemObj = GameObject.Find ("SystemManager").gameObject;
		ui = systemObj.GetComponent <UIOperator>();
		dataSet = systemObj.GetComponent <DataSet>();
		cg = this.GetComponent <CanvasGroup>();
		mainText = this.transform.Find(this.gameObject.name + "_sub/mainText").GetComponent <Text>();
		backGround = this.transform.Find(this.gameObject.name + "_sub/Image").GetComponent <Image>();
		button1 = this.transform.Find(this.gameObject.name + "_sub/button_c1").gameObject;
		button1.GetComponent <Button>().interactable = false;
		button1.GetComponent <CanvasGroup>().alpha = 0f;
	}

	void LateUpdate ()
	{
		switch(step){
		case 0:
			mainText.text = ui.GetInfoText(443);
			// Starts fully transparent so that step 1 can fade it in.
			mainText.color = new Color(1f, 1f, 1f, 0f);
			step++;
			break;
		case 1:
			if(mainText.color.a < 1f){
				// Alpha rises 2 per second, about 0.033 per frame at 60 fps, so the fade takes
				// about half a second.
				mainText.color += new Color(1f, 1f, 1f, 2f) * Time.deltaTime;
			}else{
				Text t1 = button1.transform.Find("Text").GetComponent<Text>();
				t1.text = ui.GetInfoText(446);
				// The button takes the label's preferred width, and its height stays 70.
				button1.GetComponent <RectTransform>().sizeDelta = new Vector2(t1.preferredWidth, 70f);
				step++;
				// Step is now 2, which does nothing; NextStep moves it to 3 half a second later.
				Invoke("NextStep", 0.5f);
			}
			break;
		case 2:
			break;
		case 3:
			if(button1.GetComponent <CanvasGroup>().alpha < 1f){
				button1.GetComponent <CanvasGroup>().alpha += 2f * Time.deltaTime;
			}else{
				button1.GetComponent <CanvasGroup>().alpha = 1f;
				// From here, step 4 idles until NextStep or OkAndNextStep advances it.
				button1.GetComponent <Button>().interactable = true;
				step++;
			}
			break;
		case 4:
			break;
		case 5:
			if(button1.GetComponent <CanvasGroup>().alpha > 0f){
				button1.GetComponent <CanvasGroup>().alpha -= 2f * Time.deltaTime;
				mainText.color -= new Color(2f, 2f, 2f, 2f) * Time.deltaTime;
			}else{
				mainText.text = ui.GetInfoText(449);
				step++;
			}
			break;
		case 6:
			if(backGround.color.r < 1f){
				backGround.color += new Color(2f, 2f, 2f, 2f) * Time.deltaTime;
				// Kept opaque black so the text reads against the brightening background.
				mainText.color = new Color(0f, 0f, 0f, 1f);
			}else{
				// Runs once, because step leaves 6 in the same branch; NextStep later moves 7 to
				// 8.
				Invoke("NextStep", 1.5f);
				step++;
			}
			break;
		case 7:
			break;
		case 8:
			if(backGround.color.r > 0f){
				backGround.color -= new Color(2f, 2f, 2f, 2f) * Time.deltaTime;
			}else{
				mainText.color = new Color(0f, 0f, 0f, 0f);
				mainText.text = ui.GetInfoText(444);
				step++;
			}
			break;
		case 9:
			if(mainText.color.a < 1f){
				// Adding 2 to RGB as well turns the transparent black text white as it appears.
				mainText.color += new Color(2f, 2f, 2f, 2f) * Time.deltaTime;
			}else{
				step++;
			}
			break;
		case 10:
			// Case 10 lasts one frame: it schedules NextStep, relabels the button and moves to the
			// idle step 11.
			Invoke("NextStep", 1f);
			Text t2 = button1.transform.Find("Text").GetComponent<Text>();
			t2.text = ui.GetInfoText(447);
			button1.GetComponent <RectTransform>().sizeDelta = new Vector2(t2.preferredWidth, 70f);
			step++;
			break;
		case 11:
			break;
		case 12:
			if(button1.GetComponent <CanvasGroup>().alpha < 1f){
				button1.GetComponent <CanvasGroup>().alpha += 2f * Time.deltaTime;
			}else{
				button1.GetComponent <CanvasGroup>().alpha = 1f;
				button1.GetComponent <Button>().interactable = true;
				step++;
			}
			break;
		case 13:
			break;
		case 14:
			if(button1.GetComponent <CanvasGroup>().alpha > 0f){
				button1.GetComponent <CanvasGroup>().alpha -= 2f * Time.deltaTime;
				mainText.color -= new Color(2f, 2f, 2f, 2f) * Time.deltaTime;
			}else{
				mainText.text = ui.GetInfoText(450);
				step++;
			}
			break;
		case 15:
			if(backGround.color.r < 1f){
				backGround.color += new Color(2f, 2f, 2f, 2f) * Time.deltaTime;
				mainText.color = new Color(0f, 0f, 0f, 1f);
			}else{
				Invoke("NextStep", 1.5f);
				step++;
			}
			break;
		case 16:
			break;
		case 17:
			if(backGround.color.r > 0f){
				backGround.color -= new Color(1f, 1f, 1f, 1f) * Time.deltaTime;
				// Subtracting negative RGB raises the text colour while its alpha falls, at one
				// unit per second.
				mainText.color -= new Color(-1f, -1f, -1f, 1f) * Time.deltaTime;
			}else{
				mainText.color = new Color(0f, 0f, 0f, 0f);
				mainText.text = ui.GetInfoText(445);
				step++;
			}
			break;
		case 18:
			if(mainText.color.a < 1f){
				mainText.color += new Color(1f, 1f, 1f, 1f) * Time.deltaTime;
			}else{
				Text t3 = button1.transform.Find("Text").GetComponent<Text>();
				t3.text = ui.GetInfoText(448);
				button1.GetComponent <RectTransform>().sizeDelta = new Vector2(t3.preferredWidth, 70f);
				Invoke("NextStep", 1f);
				step++;
			}
			break;
		case 19:
			break;
		case 20:
			if(button1.GetComponent <CanvasGroup>().alpha < 1f){
				button1.GetComponent <CanvasGroup>().alpha += 2f * Time.deltaTime;
			}else{
				button1.GetComponent <CanvasGroup>().alpha = 1f;
				button1.GetComponent <Button>().interactable = true;
				step++;
			}
			break;
		case 21:
			break;
		case 22:
			if(button1.GetComponent <CanvasGroup>().alpha > 0f){
				button1.GetComponent <CanvasGroup>().alpha -= 2f * Time.deltaTime;
				mainText.color -= new Color(2f, 2f, 2f, 2f) * Time.deltaTime;
			}else{
				mainText.text = ui.GetInfoText(451);
				step++;
			}
			break;
		case 23:
			if(backGround.color.r < 1f){
				backGround.color += new Color(2f, 2f, 2f, 2f) * Time.deltaTime;
				mainText.color = new Color(0f, 0f, 0f, 1f);
			}else{
				Invoke("NextStep", 2.5f);
				step++;
			}
			break;
		case 24:
			break;
		case 25:
			if(backGround.color.r > 0f){
				backGround.color -= new Color(2f, 2f, 2f, 2f) * Time.deltaTime;
				mainText.color -= new Color(0f, 0f, 0f, 1f);
			}else{
				// Stays in this step, polling CheckPackage every frame, until it returns more than
				// zero.
				if(dataSet.CheckPackage() > 0){
					step++;
					dataSet.PlayBGM("BGM_title", 0f);
				}
			}
			break;
		case 26:
			if(cg.alpha > 0f){
				// Fading at 1 per second takes about one second before TitleManager is sent
				// CheckLogin.
				cg.alpha -= Time.deltaTime;
			}else{
				GameObject.Find ("TitleManager").SendMessage("CheckLogin");
				PlayerPrefs.SetInt("StartPanel", 1);
				step = 100;
				Destroy(gameObject);
			}
			break;
		}
	}

	void NextStep(){
		// Clearing interactable keeps the button from being used again until a later stage enables
		// it.
		button1.GetComponent<Button>().interactable = false;
		step++;
	}

	void OkAndNextStep(){
		dataSet.PlaySound("moonPowerCharged");
		button1.GetComponent<Button>().interactable = false;
		step++;
	}

}
