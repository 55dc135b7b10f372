/*
 * Drives the game's 2D UI: it loads the localized talk, info-text and name tables once, builds
 * panels from Resources prefabs under the scene Canvas, and positions pop-ups over world objects.
 * SetUI must run before anything else, because it fills eventOperator, dataSet, the canvas fields,
 * multiRatio and the text tables that nearly every other method reads. Modal windows go through
 * CreateWindow and CloseNowWindow, which keep panelList as a stack whose top is nowPanel.
 * Character dialogue is typed out by Update through TalkingCheck, and a click or a skip hands
 * control back to the current event point's EventLoader. Timed steps such as closing, skipping and
 * name refresh are chained with Invoke delays, so their order depends on shared boolean flags.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Text;
using System;
using System.Globalization;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MonoBehaviour that other scripts call to open windows, show texts and start dialogue, and whose
/// Update polls the mouse and Escape key.
/// </summary>
public class UIOperator : MonoBehaviour
{
    /// <summary>
    /// Language code copied from DataSet by SetLanguage; it picks the XML file suffix, the font,
    /// the newline marker and the mini talk box length thresholds.
    /// </summary>
    string language;

    /// <summary>
    /// Replaced at load time by SetLanguage with the Resources font named basicFont_ plus the
    /// language code.
    /// </summary>
    public Font basicFont; //기본 폰트
    public Font basicFont2; //스킬 등 UI용 폰트

    EventOperator eventOperator;
    /// <summary>
    /// Filled from the same GameObject in SetUI; sounds, lose state, switches and item data are all
    /// read through it.
    /// </summary>
    public DataSet dataSet;

    /// <summary>
    /// Parent for every instantiated panel; set in SetUI from the object named Canvas.
    /// </summary>
    public Transform canvasTransform;
    public Vector3 canvasPosition;
    /// <summary>
    /// Scale factor applied to each new panel, equal to screenHeight / 800; a 1080-pixel-high
    /// screen gives 1.35, so a panel built for 800 pixels is enlarged by 35%.
    /// </summary>
    public float multiRatio;

    /// <summary>
    /// Top of the modal panel stack; the Show methods fill its children right after CreateWindow
    /// sets it, and CloseNowWindow moves it back to the previous panel.
    /// </summary>
    public GameObject nowPanel;
    GameObject talkPanelPref;
    /// <summary>
    /// True from CreateCharacterTalkWindow until CloseTalkWindow; while it is set Update runs the
    /// typewriter, and a new talk line reuses the open window instead of creating one.
    /// </summary>
    public bool nowTalking;

    AudioSource audioSource;

    /// <summary>
    /// Sprite key (name_emotion) of the illustration last shown, used to skip replaying the pop
    /// animation when the same character and emotion stay on the same side.
    /// </summary>
    string nowTalkName = string.Empty;
    string pastTalkEmotion = string.Empty;
    /// <summary>
    /// Side ("0" or another value) of the last illustration; CloseTalkWindow uses it to pick which
    /// illustration to animate out.
    /// </summary>
    string pastTalkIllustPosition = "0";
    /// <summary>
    /// Index of the next character of nowTalkCharacters still to be typed into talkText.
    /// </summary>
    int talkCharacterStep;
    /// <summary>
    /// Full text of the current talk line, from GetTalk.
    /// </summary>
    string nowTalkCharacters;
    Text talkText;
    /// <summary>
    /// Accumulates the typed prefix; CreateCharacterTalkWindow recreates it for each line, sized to
    /// the line length.
    /// </summary>
    StringBuilder talkString = new StringBuilder();

    /// <summary>
    /// True while characters remain to be typed; NextByTouch ignores clicks until TalkingCheck
    /// clears it.
    /// </summary>
    bool talkTextAnimation;

    bool illustOn;
    string nowName;
    Text nameText;
    RectTransform talkTextRect;

    public Camera mainCamera;

    TextAsset textAsset;

    GameObject nPanelSample;

    /// <summary>
    /// talkList_text and talkList_id are parallel: the id at index i belongs to the text at index
    /// i, which GetTalk relies on.
    /// </summary>
    List<string> talkList_text = new List<string>();
    List<string> talkList_id = new List<string>();

    /// <summary>
    /// Lines of the name table, each in id:name form, searched by GetName.
    /// </summary>
    public string[] nameList;

    /// <summary>
    /// Parallel to infoTextIdList by index; both are rebuilt only inside SetXMLFiles.
    /// </summary>
    public List<string> infoTextList = new List<string>();
    public List<string> infoTextIdList = new List<string>();

    public GameObject nowEventPoint;

    /// <summary>
    /// When true, the next mouse press anywhere closes the latest info text window through
    /// InfoWindowTouchCheck.
    /// </summary>
    bool infoTextTouchClose;

    /// <summary>
    /// Most recent info text pop-up of any kind; InfoWindowTouchCheck plays its close animation.
    /// </summary>
    public GameObject infoTextWindow;

    public List<itemStat> itemInfo = new List<itemStat>();
    public List<itemNameStat> itemNameInfo = new List<itemNameStat>();

    /// <summary>
    /// Blocks NextByTouch so a click cannot advance the talk; CloseTalkWindow resets it to false.
    /// </summary>
    public bool dontCloseTalkWindowByTouch;

    /// <summary>
    /// Guards SetXMLFiles so the tables are parsed once per component lifetime.
    /// </summary>
    bool settingXML;

    public Transform backUI;

    /// <summary>
    /// Stack of open modal panels in opening order, including the talk window; the Escape prompt in
    /// Update appears only while it is empty.
    /// </summary>
    public List<GameObject> panelList = new List<GameObject>();

    public List<GameObject> nowAnimatingPanel = new List<GameObject>();

    /// <summary>
    /// Set by SkipTalk so a pending NextAfterTalk does not also advance the event; cleared by
    /// NextAfterTalk and DoNextAfterSkip.
    /// </summary>
    bool checkingSkipTalk;
    /// <summary>
    /// Set by SkipTalk and cleared only when the next talk line opens, so clicks are ignored while
    /// the skip is in progress.
    /// </summary>
    bool closingTalkingBySkip;

    /// <summary>
    /// True for 0.2 seconds after CloseNowWindow while the close animation plays; CloseOK resets
    /// it.
    /// </summary>
    public bool closing;

    /// <summary>
    /// Number of instant info windows shown in the current burst; each one is lifted 90 units above
    /// the previous one.
    /// </summary>
    int popCount;

    /// <summary>
    /// Talk id shown over the player by TestMiniTalk.
    /// </summary>
    public string testStringID = string.Empty;

    public GameObject nowSignObj;
    public GameObject signTargetObj;

    void TestMiniTalk()
    {
        MiniTalkWindow(dataSet.playerObj, testStringID);
    }

    /// <summary>
    /// One-shot flag consumed by the next CreateWindow or CreateInstantWindow: when set, that call
    /// skips the windowOpen sound and clears the flag, because the question windows play their own
    /// sound.
    /// </summary>
    bool noPopSound;

    private void Update()
    {
        // Typing and click handling for dialogue run each frame only while a talk window is open.
        if (nowTalking)
        {
            TalkingCheck();
        }

        // A press rather than a release is used, so the info window closes on the same click that
        // started it.
        if (infoTextTouchClose && Input.GetMouseButtonDown(0))
        {
            InfoWindowTouchCheck();
        }

        //esc 처리
        if (Input.GetKeyUp(KeyCode.Escape) && !eventOperator.eventOperating && panelList.Count == 0 && PlayerPrefs.GetInt("StartPanel") == 1)
        {
            // The Escape prompt is reached only when no event is running, no panel is open and the
            // StartPanel preference equals 1; at home it asks at once, and info text 441 is the
            // question with QuitGame on yes and CloseNowWindow on no.
            if (dataSet.nowHome)
            {
                ShowQuestionWindowYN(441, gameObject, "QuitGame", gameObject, "CloseNowWindow");
            }
            else if (playUI)
            {
                // In play scenes the prompt appears only while the player's NavMeshAgent has zero
                // velocity and playUI is not homing; a player without an agent gets no prompt.
                if (dataSet.playerObj && dataSet.playerObj.GetComponent<NavMeshAgent>())
                {
                    if (dataSet.playerObj.GetComponent<NavMeshAgent>().velocity.magnitude == 0 && !playUI.homing)
                    {
                        ShowQuestionWindowYN(441, gameObject, "QuitGame", gameObject, "CloseNowWindow");
                    }
                }
            }
            else
            {
                // Scenes with neither a home flag nor playUI also ask at once.
                ShowQuestionWindowYN(441, gameObject, "QuitGame", gameObject, "CloseNowWindow");
            }
        }
    }

    /// <summary>
    /// Target of the yes button in the Escape prompt; ButtonBasic finds it by its function name, so
    /// the name must stay unchanged.
    /// </summary>
    void QuitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Removes entries whose GameObject has been destroyed, which Unity's overloaded equality
    /// reports as null.
    /// </summary>
    public void ResetNowAnimatingPanelList()
    {
        for (int i = 0; i < nowAnimatingPanel.Count; i++)
        {
            if (nowAnimatingPanel[i] == null)
            {
                nowAnimatingPanel.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Opens infoWindow through CreateWindow and writes info text num into it; the close button is
    /// pointed at this object, so its function name comes from the prefab.
    /// </summary>
    public void ShowInfoWindow(int num)
    {
        //정보창. UI0_sub/infoText에 텍스트 처리, UI0_sub/button_close의 값 변경
        CreateWindow("infoWindow");

        string s = GetInfoText(num);

        // Children are found as name + "_sub/..." because CreateWindow renamed the clone to the
        // plain prefab name, removing the "(Clone)" suffix.
        nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>().text = s;
        nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>().font = basicFont;
        nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = gameObject;

        // Texts under 30 characters shrink the panel to 750x200 and the text box to 750x100, and
        // raise the close button by 45 to sit on the smaller panel.
        if (s.Length < 30)
        {
            nowPanel.transform.Find(nowPanel.name + "_sub").GetComponent<RectTransform>().sizeDelta = new Vector2(750, 200);
            nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<RectTransform>().sizeDelta = new Vector2(750, 100);
            nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<RectTransform>().anchoredPosition += new Vector2(0, 45);
        }
    }

    /// <summary>
    /// Same layout as the numbered overload, but the caller gives the text directly instead of an
    /// info text id.
    /// </summary>
    public void ShowInfoWindow(string text)
    {
        //정보창. UI0_sub/infoText에 텍스트 처리, UI0_sub/button_close의 값 변경
        CreateWindow("infoWindow");

        nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>().text = text;
        nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>().font = basicFont;
        nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = gameObject;

        if (text.Length < 30)
        {
            nowPanel.transform.Find(nowPanel.name + "_sub").GetComponent<RectTransform>().sizeDelta = new Vector2(750, 200);
            nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<RectTransform>().sizeDelta = new Vector2(750, 100);
            nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<RectTransform>().anchoredPosition += new Vector2(0, 45);
        }
    }

    //입력한 문자를 대신 넣어주는 버전
    public void ShowInfoWindow(int num, string replaceTargetText, string replaceText)
    {
        //정보창. UI0_sub/infoText에 텍스트 처리, UI0_sub/button_close의 값 변경
        CreateWindow("infoWindow");

        // Every occurrence of replaceTargetText in the info text is replaced, for example a
        // placeholder replaced by a count such as "3"; the 30-character size rule is checked after
        // the replacement.
        string s = GetInfoText(num).Replace(replaceTargetText, replaceText);

        nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>().text = s;
        nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>().font = basicFont;
        nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = gameObject;

        if (s.Length < 30)
        {
            nowPanel.transform.Find(nowPanel.name + "_sub").GetComponent<RectTransform>().sizeDelta = new Vector2(750, 200);
            nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<RectTransform>().sizeDelta = new Vector2(750, 100);
            nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<RectTransform>().anchoredPosition += new Vector2(0, 45);
        }
    }

    /// <summary>
    /// Shows a short-lived info pop-up that is not pushed onto panelList and does not change
    /// nowPanel. Several calls within two seconds stack upward, and only the first of a burst plays
    /// the sound.
    /// </summary>
    public void ShowInstantInfoWindow(int num, string replaceTargetText, string replaceText)
    {
        if (popCount == 0)
        {
            dataSet.PlaySound("moonPowerCharged");
        }

        GameObject iw = Instantiate(Resources.Load("UI/panel_infoTextWindow2") as GameObject, canvasPosition, Quaternion.identity) as GameObject;
        iw.name = "panel_infoTextWindow2";
        iw.transform.SetParent(canvasTransform);
        // Scaled 1.35 times more than other panels; with multiRatio 1.35 the final factor is about
        // 1.82.
        iw.transform.localScale *= multiRatio*1.35f;

        iw.transform.Find(iw.name + "_sub/Text").GetComponent<Text>().text = GetInfoText(num).Replace(replaceTargetText, replaceText);
        iw.transform.Find(iw.name + "_sub/Text").GetComponent<Text>().font = basicFont;
        // The background box follows the rendered text width: a preferredWidth of 400 gives a box
        // of 400 * 0.7 + 35 = 315 by 70.
        iw.transform.Find(iw.name + "_sub/box").GetComponent<RectTransform>().sizeDelta = new Vector2(iw.transform.Find(iw.name + "_sub/Text").GetComponent<Text>().preferredWidth * 0.7f + 35, 70);

        // The offset grows with popCount: the first pop stays in place, the second moves up 90 and
        // the third 180.
        iw.GetComponent<RectTransform>().anchoredPosition += new Vector2(0, popCount * 90);

        popCount++;

        // Each call schedules its own reset, so the count returns to 0 two seconds after the
        // earliest pending call, not after the latest one.
        Invoke("ClearPopCount", 2f);

        infoTextWindow = iw;
    }

    void ClearPopCount()
    {
        popCount = 0;
    }

    /// <summary>
    /// Question window with long answer labels. Both answer buttons call the caller's functions on
    /// targetObj, and their labels and the title come from info text ids.
    /// </summary>
    public void ShowQuestionWindow_long(GameObject targetObj, int titleNum, int yesString, string yesFunction, int noString, string noFunction)
    {
        //일정 텍스트 입력시 나오는 질문창. 선택지가 길어지면 이걸 쓸 것
        noPopSound = true;

        // The windowOpen sound is suppressed through noPopSound, and questionSound plays instead.
        CreateWindow("questionPanel_long2");

        dataSet.PlaySound("questionSound");

        string s = GetInfoText(titleNum);

        nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>().text = s;
        nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>().font = basicFont;
        nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = gameObject;

        nowPanel.transform.Find(nowPanel.name + "_sub/button_yes").GetComponent<ButtonBasic>().targetObj = targetObj;
        nowPanel.transform.Find(nowPanel.name + "_sub/button_yes").GetComponent<ButtonBasic>().functionName = yesFunction;
        nowPanel.transform.Find(nowPanel.name + "_sub/button_yes/Text").GetComponent<Text>().text = GetInfoText(yesString);

        nowPanel.transform.Find(nowPanel.name + "_sub/button_no").GetComponent<ButtonBasic>().targetObj = targetObj;
        nowPanel.transform.Find(nowPanel.name + "_sub/button_no").GetComponent<ButtonBasic>().functionName = noFunction;
        nowPanel.transform.Find(nowPanel.name + "_sub/button_no/Text").GetComponent<Text>().text = GetInfoText(noString);
    }

    /// <summary>
    /// Closes the merchant question panel, then sends EndEvent:Reset to the EventOperator so the
    /// merchant event ends instead of waiting.
    /// </summary>
    void CloseMerchantPanel()
    {
        //상점 패널 닫음
        CloseNowWindow();
        eventOperator.DoEvent("EndEvent:Reset");
    }

    /// <summary>
    /// Long question window whose answers go back to this object through the methods named
    /// QuestionYes2 and QuestionNo2.
    /// </summary>
    public void ShowQuestionWindow_long(int num, int yesString, int noString)
    {
        //일정 텍스트 입력시 나오는 질문창. 선택지가 길어지면 이걸 쓸 것
        noPopSound = true;

        CreateWindow("questionPanel_long2");

        // At a merchant point the close button stays and calls CloseMerchantPanel, and
        // checkClosingReset makes CloseOK re-enable that point's SphereCollider; at every other
        // event point the close button is destroyed, so only yes or no can end the question.
        if (eventOperator.nowEventPoint.name == "merchantPoint")
        {
            checkClosingReset = true;

            nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = gameObject;
            nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().functionName = "CloseMerchantPanel";
        }
        else
        {
            Destroy(nowPanel.transform.Find(nowPanel.name + "_sub/button_close").gameObject);
        }

        dataSet.PlaySound("questionSound");

        string s = GetInfoText(num);

        nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>().text = s;
        nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>().font = basicFont;

        nowPanel.transform.Find(nowPanel.name + "_sub/button_yes").GetComponent<ButtonBasic>().targetObj = gameObject;
        nowPanel.transform.Find(nowPanel.name + "_sub/button_yes").GetComponent<ButtonBasic>().functionName = "QuestionYes2";
        nowPanel.transform.Find(nowPanel.name + "_sub/button_yes/Text").GetComponent<Text>().text = GetInfoText(yesString);

        nowPanel.transform.Find(nowPanel.name + "_sub/button_no").GetComponent<ButtonBasic>().targetObj = gameObject;
        nowPanel.transform.Find(nowPanel.name + "_sub/button_no").GetComponent<ButtonBasic>().functionName = "QuestionNo2";
        nowPanel.transform.Find(nowPanel.name + "_sub/button_no/Text").GetComponent<Text>().text = GetInfoText(noString);
    }

    /// <summary>
    /// Shows a short banner with a party member's or enemy's sprite and name plus an optional
    /// action name, built as an instant panel so the modal stack is untouched.
    /// </summary>
    public void MakeSubPlayerActPanel(string id, string actName)
    {
        dataSet.PlaySound("wind_1");
        CreateInstantWindow("patActPanel");

        // Any id containing pieberry is reduced to the base id, so variants share one sprite and
        // name entry; aslan is mapped to its aslan-pat entry.
        if (id.Contains("pieberry"))
        {
            id = "pieberry";
        }

        if (id == "aslan")
        {
            id = "aslan-pat";
        }

        string f = id;

        string n = string.Empty;
        n = GetName(id);
        // When the name table has no entry, the first enemy whose id contains the given id
        // supplies both the name and the full id used for the sprite; if none matches, the name
        // stays empty and the sprite path uses the id unchanged.
        if (n.Length == 0)
        {
            for (int i = 0; i < dataSet.enemyNameStat.Count; i++)
            {
                if (dataSet.enemyNameStat[i].id.Contains(id))
                {
                    n = dataSet.enemyNameStat[i].name;
                    f = dataSet.enemyNameStat[i].id;
                    break;
                }
            }
        }

        f = "Enemy/sprite_" + f;

        // A non-empty action gets a " - " separator, giving for example Name - Act; an empty
        // action leaves only the name.
        if (actName.Length > 0)
        {
            actName = " - " + actName;
        }

        instPanel.transform.Find(instPanel.name + "_sub/Image").GetComponent<Image>().sprite = Resources.Load(f, typeof(Sprite)) as Sprite;
        instPanel.transform.Find(instPanel.name + "_sub/Text").GetComponent<Text>().text = n + actName;
        // The banner is moved 135 units down from the canvas position.
        instPanel.GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, 135);
    }

    /// <summary>
    /// Yes/no question built from the diary prefab; a null object leaves that button wired as the
    /// prefab already has it.
    /// </summary>
    public void ShowQuestionWindowYN_diary(int num, GameObject yesObj, string yesFunction, GameObject noObj, string noFunction)
    {
        //질문창
        noPopSound = true;

        CreateWindow("questionPanel_YN_diary");

        dataSet.PlaySound("questionSound");

        string s = GetInfoText(num);

        nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>().text = s;
        nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>().font = basicFont;

        if (yesObj != null)
        {
            nowPanel.transform.Find(nowPanel.name + "_sub/button_yes").GetComponent<ButtonBasic>().targetObj = yesObj;
            nowPanel.transform.Find(nowPanel.name + "_sub/button_yes").GetComponent<ButtonBasic>().functionName = yesFunction;
        }

        if (noObj != null)
        {
            nowPanel.transform.Find(nowPanel.name + "_sub/button_no").GetComponent<ButtonBasic>().targetObj = noObj;
            nowPanel.transform.Find(nowPanel.name + "_sub/button_no").GetComponent<ButtonBasic>().functionName = noFunction;
        }
    }

    /// <summary>
    /// Choosing the prefab by yesObj: with no yes target the single-button questionPanel_Y is used,
    /// so only the no-button wiring below can apply.
    /// </summary>
    public void ShowQuestionWindowYN(int num, GameObject yesObj, string yesFunction, GameObject noObj, string noFunction)
    {
        //질문창
        noPopSound = true;

        if (yesObj != null)
        {
            CreateWindow("questionPanel_YN");
        }
        else
        {
            CreateWindow("questionPanel_Y");
        }

        dataSet.PlaySound("questionSound");

        string s = GetInfoText(num);

        nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>().text = s;
        nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>().font = basicFont;

        if (yesObj != null)
        {
            nowPanel.transform.Find(nowPanel.name + "_sub/button_yes").GetComponent<ButtonBasic>().targetObj = yesObj;
            nowPanel.transform.Find(nowPanel.name + "_sub/button_yes").GetComponent<ButtonBasic>().functionName = yesFunction;
        }

        if (noObj != null)
        {
            nowPanel.transform.Find(nowPanel.name + "_sub/button_no").GetComponent<ButtonBasic>().targetObj = noObj;
            nowPanel.transform.Find(nowPanel.name + "_sub/button_no").GetComponent<ButtonBasic>().functionName = noFunction;
        }

        // Short questions under 30 characters get a 750x250 panel; unlike the info window, the
        // buttons are not moved.
        if (s.Length < 30)
        {
            nowPanel.transform.Find(nowPanel.name + "_sub").GetComponent<RectTransform>().sizeDelta = new Vector2(750, 250);
            nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<RectTransform>().sizeDelta = new Vector2(750, 100);
        }
    }

    /// <summary>
    /// Yes/no question for battles with a fixed 750x250 layout, plus an enemy info panel filled
    /// from the enemyID of the current event point's EventLoader, which must exist.
    /// </summary>
    public void ShowQuestionWindow_battle(int num, GameObject yesObj, string yesFunction, GameObject noObj, string noFunction)
    {
        //질문창
        noPopSound = true;

        CreateWindow("questionPanel_battle");

        dataSet.PlaySound("questionSound");

        string s = GetInfoText(num);

        nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>().text = s;
        nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>().font = basicFont;

        nowPanel.transform.Find(nowPanel.name + "_sub/button_yes").GetComponent<ButtonBasic>().targetObj = yesObj;
        nowPanel.transform.Find(nowPanel.name + "_sub/button_yes").GetComponent<ButtonBasic>().functionName = yesFunction;

        nowPanel.transform.Find(nowPanel.name + "_sub/button_no").GetComponent<ButtonBasic>().targetObj = noObj;
        nowPanel.transform.Find(nowPanel.name + "_sub/button_no").GetComponent<ButtonBasic>().functionName = noFunction;

        nowPanel.transform.Find(nowPanel.name + "_sub").GetComponent<RectTransform>().sizeDelta = new Vector2(750, 250);
        nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<RectTransform>().sizeDelta = new Vector2(750, 100);

        nowPanel.transform.Find(nowPanel.name + "_sub/enemyInfoPanel").GetComponent<EnemyInfoPanel>().SetInfo(eventOperator.nowEventPoint.GetComponent<EventLoader>().enemyID);
    }

    /// <summary>
    /// Runs on the mouse press after an info text appeared; it closes only the most recent info
    /// window and clears the flag, so one press closes at most one window.
    /// </summary>
    void InfoWindowTouchCheck()
    {
        if (infoTextWindow != null)
        {
            infoTextWindow.transform.Find(infoTextWindow.name + "_sub").GetComponent<Animator>().Play("panel_normalClose");
        }

        infoTextTouchClose = false;
    }

    /// <summary>
    /// Event index that DoNextAfterSkip jumps to; computed by SkipTalk.
    /// </summary>
    int nextEventNum;

    /// <summary>
    /// Runs 0.1 seconds after a click. If a skip began in that gap, the normal advance is dropped
    /// so the event list is not moved forward twice; both latches are reset in either case.
    /// </summary>
    void NextAfterTalk()
    {
        if (!checkingSkipTalk)
        {
            eventOperator.nowEventPoint.GetComponent<EventLoader>().DoNextEvent();
        }

        checkingSkipTalk = false;
        touchNextOnTalkWindow = false;
    }

    /// <summary>
    /// Latch that stops a second click from scheduling another NextAfterTalk before the first one
    /// runs.
    /// </summary>
    bool touchNextOnTalkWindow;

    /// <summary>
    /// A click advances the talk only if no advance is pending, an event point exists, typing has
    /// finished, touch closing is allowed, the player has not lost and no skip is in progress.
    /// </summary>
    void NextByTouch()
    {
        if (!touchNextOnTalkWindow && eventOperator.nowEventPoint && !talkTextAnimation && !dontCloseTalkWindowByTouch && !dataSet.lose && !closingTalkingBySkip)
        {
            if (nowPanel.transform.Find("button_skip"))
            {
                // The skip button is disabled first so it cannot start a skip during the
                // 0.1-second wait.
                nowPanel.transform.Find("button_skip").GetComponent<Button>().interactable = false;
            }

            touchNextOnTalkWindow = true;

            Invoke("NextAfterTalk", 0.1f);
        }
    }

    /// <summary>
    /// When true, clicks in TalkingCheck are ignored, the skip button is removed and each talk line
    /// advances by itself 2.5 seconds after it opens.
    /// </summary>
    public bool autoTalkSkip;

    /// <summary>
    /// Typewriter step: each frame without a click appends up to three characters. For a
    /// 7-character line the step goes 0 to 3 to 6, then the clamp sets nextCharNum to 6 and one
    /// more character brings it to 7, after which the tick sound stops and typing ends.
    /// </summary>
    void TalkingCheck()
    {
        // On a click frame no characters are typed; NextByTouch rejects the click while typing is
        // still running, so clicks do not fast-forward the text.
        if (Input.GetMouseButtonUp(0) && !autoTalkSkip)
        {
            NextByTouch();
        }
        else if(talkCharacterStep < nowTalkCharacters.Length)
        {
            int firstStep = talkCharacterStep;
            int nextCharNum = talkCharacterStep + 2;
            if (nextCharNum >= nowTalkCharacters.Length)
            {
                // Clamping to the last index keeps the loop from reading past the end when fewer
                // than three characters remain.
                nextCharNum = nowTalkCharacters.Length - 1;
            }

            for (int i = firstStep; i < nextCharNum+1; i++)
            {
                talkString.Append(nowTalkCharacters[talkCharacterStep]);
                talkCharacterStep++;
            }

            talkText.text = talkString.ToString();
        }
        else
        {
            dataSet.tickAudioSource.Stop();
            talkTextAnimation = false;
        }
    }

    /// <summary>
    /// Black tooltip placed at the target's position; it is stored in instPanel rather than
    /// panelList, so the caller must remove it. The two variants below differ only in prefab and
    /// name.
    /// </summary>
    public void BlackInfoWindow_rightDown(string s, GameObject target)
    {
        GameObject ibw = Instantiate(Resources.Load("UI/blackInfoWindow_rightDown") as GameObject, target.transform.position, Quaternion.identity) as GameObject;
        ibw.name = "blackInfoWindow_rightDown";
        ibw.transform.SetParent(canvasTransform);
        ibw.transform.localScale *= multiRatio;

        ibw.transform.Find(ibw.name + "_sub/Text").GetComponent<Text>().text = s;
        instPanel = ibw;
    }

    public void BlackInfoWindow_leftDown(string s, GameObject target)
    {
        GameObject ibw = Instantiate(Resources.Load("UI/blackInfoWindow_leftDown") as GameObject, target.transform.position, Quaternion.identity) as GameObject;
        ibw.name = "blackInfoWindow_leftDown";
        ibw.transform.SetParent(canvasTransform);
        ibw.transform.localScale *= multiRatio;

        ibw.transform.Find(ibw.name + "_sub/Text").GetComponent<Text>().text = s;
        instPanel = ibw;
    }

    public void BlackInfoWindow_rightDown2(string s, GameObject target)
    {
        GameObject ibw = Instantiate(Resources.Load("UI/blackInfoWindow_rightDown2") as GameObject, target.transform.position, Quaternion.identity) as GameObject;
        ibw.name = "blackInfoWindow_rightDown2";
        ibw.transform.SetParent(canvasTransform);
        ibw.transform.localScale *= multiRatio;

        ibw.transform.Find(ibw.name + "_sub/Text").GetComponent<Text>().text = s;
        instPanel = ibw;
    }

    /// <summary>
    /// Most recent instant panel or black tooltip, kept so callers can fill or destroy it.
    /// </summary>
    public GameObject instPanel;

    /// <summary>
    /// Creates a named, scaled panel under the canvas without adding it to panelList or changing
    /// nowPanel. Unlike CreateWindow it also runs when dataSet.lose is set.
    /// </summary>
    public void CreateInstantWindow(string panelName)
    {
        //특정 이름의 프리팹 불러오기
        GameObject panel;

        panel = Instantiate(Resources.Load("UI/" + panelName) as GameObject, canvasPosition, Quaternion.identity) as GameObject;

        if (!noPopSound)
        {
            // The prologue and party action panels open silently even when noPopSound is not set.
            if (panelName != "prologuePanel" && panelName != "patActPanel")
            {
                dataSet.PlaySound("windowOpen");
            }
        }
        else
        {
            noPopSound = false;
        }

        panel.name = panelName;
        panel.transform.SetParent(canvasTransform);
        panel.transform.localScale *= multiRatio;

        instPanel = panel;
    }

    /// <summary>
    /// Pushes a modal panel: it loads UI/panelName, renames it to panelName so the name-based child
    /// paths work, scales it and makes it nowPanel. After a loss nothing is created, nowPanel keeps
    /// its old value and a pending noPopSound stays set.
    /// </summary>
    public void CreateWindow(string panelName)
    {
        //특정 이름의 프리팹 불러오기
        GameObject panel;

        if (!dataSet.lose)
        {
            panel = Instantiate(Resources.Load("UI/" + panelName) as GameObject, canvasPosition, Quaternion.identity) as GameObject;

            if (!noPopSound)
            {
                if (panelName != "prologuePanel" && panelName != "patActPanel")
                {
                    dataSet.PlaySound("windowOpen");
                }
            }
            else
            {
                noPopSound = false;
            }

            panel.name = panelName;
            panel.transform.SetParent(canvasTransform);
            panel.transform.localScale *= multiRatio;

            //열린 창 목록 처리
            panelList.Add(panel);

            nowPanel = panel;
        }
    }

    public PlayControl playUI;

    /// <summary>
    /// Starts closing the top panel. The panel is left to its close animation, input to it is cut
    /// off through a CanvasGroup, and the stack falls back to the previous panel at once.
    /// </summary>
    public void CloseNowWindow()
    {
        if (nowPanel)
        {
            // Closing the diary tutorial also shows info text 238 and queues the tip string
            // talk,239-1 through DataSet.
            if (nowPanel.name == "tutoPanel_diary")
            {
                ShowInfoText(238, true);

                dataSet.AddTipInvokeD("talk,239-1");
            }

            // Making the closing panel non-interactable stops a second click from running its
            // buttons again during the animation.
            nowPanel.AddComponent<CanvasGroup>();
            nowPanel.GetComponent<CanvasGroup>().interactable = false;
            nowPanel.transform.Find(nowPanel.name + "_sub").GetComponent<Animator>().Play("panel_normalClose");
            panelList.Remove(nowPanel);

            // The new nowPanel is the last remaining entry, so nested windows close in reverse
            // order of opening.
            if (panelList.Count > 0)
            {
                nowPanel = panelList[panelList.Count - 1];
            }
            else
            {
                nowPanel = null;
            }

            // closing stays true for 0.2 seconds; CloseOK then clears it and restores a merchant
            // point's collider if one was marked.
            closing = true;

            Invoke("CloseOK", 0.2f);

            //house 씬일 경우 설정 처리
            if (dataSet.nowHome)
            {
                // In the house scene the object named homeEvent receives BlockRoomObjTouchOn
                // through SendMessage.
                GameObject.Find("homeEvent").SendMessage("BlockRoomObjTouchOn");
            }

            //play, battle씬일 경우 설정 처리
            if (playUI)
            {
                playUI.ClosePanelCheck();
            }
        }
    }

    bool checkClosingReset;

    /// <summary>
    /// Finishes the close delay. The collider is enabled only when ShowQuestionWindow_long opened
    /// at a merchant point, and it belongs to whatever event point is current when this runs.
    /// </summary>
    void CloseOK()
    {
        closing = false;
        if (checkClosingReset)
        {
            eventOperator.nowEventPoint.GetComponent<SphereCollider>().enabled = true;
            checkClosingReset = false;
        }
    }

    /// <summary>
    /// Removes the entries that refer to tObj from the stack without closing or animating them.
    /// </summary>
    public void RemovePanelList(GameObject tObj)
    {
        for (int i = 0; i < panelList.Count; i++)
        {
            if (panelList[i] == tObj)
            {
                panelList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Walks backward so that removing an entry does not shift entries not yet checked, and drops
    /// only destroyed panels.
    /// </summary>
    public void ClearPanelList()
    {
        for (int i = panelList.Count - 1; i >= 0; i--)
        {
            if (panelList[i] == null)
            {
                panelList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// The single ShowInfoText or ShowInfoText2 window currently shown; a new one destroys the old
    /// one.
    /// </summary>
    GameObject infoPopWindowObj;

    /// <summary>
    /// Centred info text pop-up that replaces any previous one. With touchClose true, the next
    /// mouse press anywhere closes it through Update and InfoWindowTouchCheck.
    /// </summary>
    public void ShowInfoText(int num, bool touchClose=true)
    {
        if (infoPopWindowObj)
        {
            Destroy(infoPopWindowObj);
        }

        GameObject iw = Instantiate(Resources.Load("UI/panel_infoTextWindow") as GameObject, canvasPosition, Quaternion.identity) as GameObject;
        iw.name = "panel_infoTextWindow";
        iw.transform.SetParent(canvasTransform);
        iw.transform.localScale *= multiRatio;

        dataSet.PlaySound("infoTextSound");

        string targetText = GetInfoText(num);

        iw.transform.Find(iw.name + "_sub/Text").GetComponent<Text>().text = targetText;
        // SimpleUIText receives the same string through settingString as well as the Text
        // component.
        iw.transform.Find(iw.name + "_sub/Text").GetComponent<SimpleUIText>().settingString = targetText;
        // Width follows the text as in ShowInstantInfoWindow: a preferredWidth of 600 gives a
        // 455-wide, 70-high box.
        iw.transform.Find(iw.name + "_sub/box").GetComponent<RectTransform>().sizeDelta = new Vector2(iw.transform.Find(iw.name + "_sub/Text").GetComponent<Text>().preferredWidth * 0.7f + 35, 70);

        infoPopWindowObj = iw;

        infoTextTouchClose = touchClose;

        infoTextWindow = iw;
    }

    /// <summary>
    /// Same as ShowInfoText except for the moonPowerCharged sound and a 150-high box for taller
    /// text.
    /// </summary>
    public void ShowInfoText2(int num, bool touchClose=true)
    {
        if (infoPopWindowObj)
        {
            Destroy(infoPopWindowObj);
        }

        GameObject iw = Instantiate(Resources.Load("UI/panel_infoTextWindow") as GameObject, canvasPosition, Quaternion.identity) as GameObject;
        iw.name = "panel_infoTextWindow";
        iw.transform.SetParent(canvasTransform);
        iw.transform.localScale *= multiRatio;

        dataSet.PlaySound("moonPowerCharged");

        string targetText = GetInfoText(num);

        iw.transform.Find(iw.name + "_sub/Text").GetComponent<Text>().text = targetText;
        iw.transform.Find(iw.name + "_sub/Text").GetComponent<SimpleUIText>().settingString = targetText;
        iw.transform.Find(iw.name + "_sub/box").GetComponent<RectTransform>().sizeDelta = new Vector2(iw.transform.Find(iw.name + "_sub/Text").GetComponent<Text>().preferredWidth * 0.7f + 35, 150);

        infoPopWindowObj = iw;

        infoTextTouchClose = touchClose;

        infoTextWindow = iw;
    }

    /// <summary>
    /// Timed info text from the panel_infoTextWindow3 prefab. It is renamed panel_infoTextWindow,
    /// so its children are found under that name. It does not replace an earlier info pop-up, and
    /// its stay time grows with the text width.
    /// </summary>
    public void ShowHideInfoText(int num)
    {
        GameObject iw = Instantiate(Resources.Load("UI/panel_infoTextWindow3") as GameObject, canvasPosition, Quaternion.identity) as GameObject;
        iw.name = "panel_infoTextWindow";
        iw.transform.SetParent(canvasTransform);
        iw.transform.localScale *= multiRatio;

        dataSet.PlaySound("infoTextSound");

        string targetText = GetInfoText(num);

        GameObject textObj = iw.transform.Find(iw.name + "_sub/Text").gameObject;

        textObj.GetComponent<Text>().text = targetText;
        float t = textObj.GetComponent<Text>().preferredWidth;
        // Widths up to 1200 keep the prefab's close time. Widths from 1200 up to 1500 stay open
        // for 3. Wider texts are wrapped in a 1500x500 box and stay open for 4.3.
        if (t > 1200 && t <= 1500)
        {
            iw.transform.Find(iw.name + "_sub").GetComponent<PanelAnimationBasic>().closeTime = 3;
        }
        else if (t > 1500)
        {
            textObj.GetComponent<RectTransform>().sizeDelta = new Vector2(1500, 500);
            textObj.GetComponent<Text>().horizontalOverflow = HorizontalWrapMode.Wrap;
            iw.transform.Find(iw.name + "_sub").GetComponent<PanelAnimationBasic>().closeTime = 4.3f;
        }

        iw.transform.Find(iw.name + "_sub/Text").GetComponent<SimpleUIText>().settingString = targetText;

        infoTextWindow = iw;
    }

    /// <summary>
    /// Builds the full tooltip for a magic slot from up to three magic ids: a main one (id0) and
    /// two modifiers. It also reads the slot's current and original power and its MP cost from
    /// DataSet.
    /// </summary>
    public string GetMagicExplain_full(int slotNum, string id0, string id1, string id2)
    {
        // Any part after '+' is cut off, so an id such as m#a+2 matches the stats entry m#a; ids
        // without '+' stay unchanged.
        id0 = id0.Split('+')[0];
        id1 = id1.Split('+')[0];
        id2 = id2.Split('+')[0];

        string s = string.Empty;

        //id0에 해당하는 마법과 prop,type 구하기
        int p0 = -1;
        int p1 = -1;
        int p2 = -1;

        // One pass finds all three indices; if an id occurs twice, the later entry wins, and an id
        // not found keeps -1.
        for (int i = 0; i < dataSet.magicStats.Count; i++)
        {
            if (dataSet.magicStats[i].ID == id0)
            {
                p0 = i;
            }

            if (dataSet.magicStats[i].ID == id1)
            {
                p1 = i;
            }

            if (dataSet.magicStats[i].ID == id2)
            {
                p2 = i;
            }
        }

        //이름
        string mName = "[ " + dataSet.magicNameStats[p0].name + " ]\n";

        //비율
        string mPower1 = string.Empty;

        if (p1 != -1)
        {
            // The first modifier is shown as an increase: a power of "1.2" gives about +20%. The
            // value is parsed with the invariant culture, so the decimal point works on any device
            // locale.
            mPower1 = "+" + dataSet.magicNameStats[p1].name + "(" + ((float.Parse(dataSet.magicStats[p1].power, CultureInfo.InvariantCulture) - 1) * 100) + "%)\n";
        }

        string mPower2 = string.Empty;

        if (p2 != -1)
        {
            // The second modifier is shown as a reduction: a power of "0.8" gives about 20%.
            mPower2 = "+" + dataSet.magicNameStats[p2].name + "(" + ((1 - float.Parse(dataSet.magicStats[p2].power, CultureInfo.InvariantCulture)) * 100) + "%)\n";
        }

        //속성
        string pr = string.Empty;
        // A prop that is not listed leaves the element line empty after its label.
        switch (dataSet.magicStats[p0].prop)
        {
            case "fire":
                pr = GetInfoText(7);
                break;
            case "ice":
                pr = GetInfoText(8);
                break;
            case "thunder":
                pr = GetInfoText(9);
                break;
            case "recoverHP":
                pr = GetInfoText(129);
                break;
            case "none":
                pr = GetInfoText(132);
                break;
            case "powerUp":
                pr = GetInfoText(133);
                break;
            case "saveMP":
                pr = GetInfoText(135);
                break;
        }

        // Layout: the name in brackets, the modifier lines, the description, then power with its
        // bonus, MP cost and element. Info text 34 has its cccc placeholder replaced by ffe63c,
        // and the </color> tag is appended after the bonus. With a power of 12 and an original
        // power of 10, the bonus reads +2.
        s = mName + mPower1 + mPower2 + "\n" + dataSet.magicNameStats[p0].explain + "\n\n" +
        GetInfoText(4) + ":" + dataSet.magicPower[slotNum] + GetInfoText(34).Replace("cccc", "ffe63c") + "(+" + (dataSet.magicPower[slotNum] - dataSet.oriMagicPower[slotNum]) + GetInfoText(127) + ")</color>" + "\n" +
        GetInfoText(6) + ":" + dataSet.needMPforMagic[slotNum] + "\n" +
        GetInfoText(5) + ":" + pr;

        return s;
    }

    /// <summary>
    /// Skips the run of consecutive CharacterTalk events that follows the current step. The skip
    /// and emotion objects are removed by their scene names, and the jump happens 0.2 seconds
    /// later.
    /// </summary>
    void SkipTalk()
    {
        if (eventOperator.nowEventPoint)
        {
            // GameObject.Find must return the skip button here; the button is active only while
            // another CharacterTalk follows.
            Destroy(GameObject.Find("button_skip").gameObject);

            if (GameObject.Find("emotionSign"))
            {
                Destroy(GameObject.Find("emotionSign").gameObject);
            }

            var s = eventOperator.nowEventPoint.GetComponent<EventLoader>();

            nextEventNum = s.eventStep + 1;

            // The target index starts one past the current step and grows for each following
            // CharacterTalk, stopping at the first other event. For events [X, Talk, Talk, Talk,
            // End] at step 1, it goes 2, 3, 4 and lands on End. The bound i + 1 < Length - 1 means
            // the last entry is never checked.
            for (int i = s.eventStep; i < s.eventList.Length; i++)
            {
                //다음 이벤트가 CharacterTalk일 경우 다음 다음 이벤트로 건너 뜀
                if (i + 1 < s.eventList.Length - 1)
                {
                    if (s.eventList[i + 1].Contains("CharacterTalk"))
                    {
                        nextEventNum++;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            dataSet.tickAudioSource.Stop();

            // Both flags are raised before the delay: the first cancels a pending NextAfterTalk,
            // the second blocks clicks until the next talk window opens.
            checkingSkipTalk = true;
            closingTalkingBySkip = true;
            Invoke("DoNextAfterSkip", 0.2f);
        }
    }

    /// <summary>
    /// Jumps the current EventLoader to the index chosen by SkipTalk.
    /// </summary>
    void DoNextAfterSkip()
    {
        eventOperator.nowEventPoint.GetComponent<EventLoader>().DoEvent(nextEventNum);
        checkingSkipTalk = false;
    }

    /// <summary>
    /// Creates a narration panel that shows the talk text for a duration parsed invariantly from
    /// times, for example "2.5". The NarrationPanel gets this object's EventOperator so it can
    /// continue the event.
    /// </summary>
    public void Narration(string talkID, string times)
    {
        if (nPanelSample == null)
        {
            // The prefab is loaded once and reused for every later narration.
            nPanelSample = Resources.Load("UI/narrationPanel") as GameObject;
        }

        GameObject np = Instantiate(nPanelSample, canvasPosition, Quaternion.identity) as GameObject;
        np.name = "narrationPanel";

        np.GetComponent<NarrationPanel>().times = float.Parse(times, CultureInfo.InvariantCulture);
        np.GetComponent<NarrationPanel>().contentText = GetTalk(talkID);
        np.GetComponent<NarrationPanel>().eo = GetComponent<EventOperator>();

        np.transform.SetParent(canvasTransform);
        np.transform.localScale *= multiRatio;
    }

    /// <summary>
    /// Shows one line of character dialogue. It maps the speaker to a variant, creates the talk
    /// window or reuses the open one, chooses which illustration to show and where, and sets up the
    /// typewriter that TalkingCheck runs each frame.
    /// </summary>
    public void CreateCharacterTalkWindow(string cName, string cEmotion, string cTalk, string illustPosition)
    {
        // Speaker variants depend on game state: pieberry becomes pieberry2 when switch 57 is set.
        // luna follows the current player object: luna_2 becomes lunaIce, luna_3 becomes lunaBaby,
        // and other variants except luna_0 use the player object name itself.
        if (cName == "pieberry" && dataSet.switchList[57])
        {
            cName = "pieberry2";
        }

        if (cName == "luna" && dataSet.playerObjName.Contains("luna"))
        {
            if (dataSet.playerObjName == "luna_2")
            {
                cName = "lunaIce";
            }
            else if (dataSet.playerObjName == "luna_3")
            {
                cName = "lunaBaby";
            }
            else if (dataSet.playerObjName != "luna_0")
            {
                cName = dataSet.playerObjName;
            }
        }

        // robin becomes robinBaby while the player is luna_3, and robinWarrior while switch 135 is
        // off.
        if (cName == "robin")
        {
            if (dataSet.playerObjName == "luna_3")
            {
                cName = "robinBaby";
            }
            else if (!dataSet.switchList[135])
            {
                cName = "robinWarrior";
            }
        }

        talkCharacterStep = 0;
        nowTalkCharacters = GetTalk(cTalk);

        closingTalkingBySkip = false;

        if (talkPanelPref == null)
        {
            talkPanelPref = Resources.Load("UI/panel_talkWindow") as GameObject;
        }

        GameObject talkPanel = null;

        // The first line creates and pushes the window and hides the illustration on the unused
        // side, or both when cEmotion is none. Later lines keep the window and only replay the
        // text area's reload animation.
        if (!nowTalking)
        {
            talkPanel = Instantiate(talkPanelPref, canvasPosition, Quaternion.identity) as GameObject;
            talkPanel.name = "talkWindow";
            talkPanel.transform.SetParent(canvasTransform);
            talkPanel.transform.localScale *= multiRatio;

            panelList.Add(talkPanel);

            nowPanel = talkPanel;

            if (illustPosition == "0")
            {
                nowPanel.transform.Find("illustImage_1").GetComponent<Image>().enabled = false;
            }
            else
            {
                nowPanel.transform.Find("illustImage_0").GetComponent<Image>().enabled = false;
            }

            if (cEmotion == "none")
            {
                nowPanel.transform.Find("illustImage_0").GetComponent<Image>().enabled = false;
                nowPanel.transform.Find("illustImage_1").GetComponent<Image>().enabled = false;
            }
        }
        else
        {
            nowPanel.transform.Find("textArea").GetComponent<Animator>().Play("talkWindowPop_reload");
        }

        if (nowPanel.transform.Find("button_skip"))
        {
            nowPanel.transform.Find("button_skip").GetComponent<Button>().interactable = true;
            nowPanel.transform.Find("button_skip").GetComponent<ButtonBasic>().targetObj = gameObject;
        }

        // Every luna variant shares the name-table entry luna, so the shown name does not change
        // with the form.
        string cNameTemp = cName;
        if (cNameTemp.Contains("luna"))
        {
            cNameTemp = "luna";
        }

        nowName = GetName(cNameTemp);
        nameText = nowPanel.transform.Find("textArea/nameText").GetComponent<Text>();
        // A changed name is cleared now and written by SetNameText 0.1 seconds later; an unchanged
        // name stays visible with no flicker.
        if (nameText.text != nowName)
        {
            nameText.text = string.Empty;
        }
        Invoke("SetNameText", 0.1f);

        talkText = nowPanel.transform.Find("textArea/talkText").GetComponent<Text>();
        talkTextRect = talkText.GetComponent<RectTransform>();
        talkText.text = string.Empty;

        // A new builder per line, with capacity equal to the line length, so text typed from the
        // previous line is dropped.
        talkString = new StringBuilder(nowTalkCharacters.Length);

        talkText.font = basicFont;

        talkTextAnimation = true;

        //일러스트 애니메이션
        //캐릭터 이미지 변경 처리
        //0,1 두개의 FirstPanel 캐릭터 UI를 번갈아 보여주는 방식으로 진행
        bool imageExist = true;

        illustOn = false;

        if (cEmotion != "none")
        {
            // The illustration sprite is found by the path IllustImages/ plus speaker_emotion, for
            // example robinWarrior_smile.
            Sprite sp = Resources.Load("IllustImages/" + cName + "_" + cEmotion, typeof(Sprite)) as Sprite;
            if (sp != null)
            {
                illustOn = true;

                // The pop animation runs only when the speaker, the emotion or the side has
                // changed since the last line; otherwise the shown sprite stays as it is.
                if (nowTalkName != (cName +"_"+ cEmotion) || pastTalkIllustPosition != illustPosition)
                {
                    if (illustPosition == "0")
                    {
                        // Showing on side 0 first sends side 1 out. The reload animation is chosen
                        // when pastTalkEmotion equals the side string, otherwise the full pop-up;
                        // the other side mirrors this.
                        nowPanel.transform.Find("illustImage_1").GetComponent<Animator>().Play("talkIllustPop_finish_1");

                        if (pastTalkEmotion == "0")
                        {
                            nowPanel.transform.Find("illustImage_" + illustPosition).GetComponent<Animator>().Play("talkIllustPop_reload_" + illustPosition);
                        }
                        else
                        {
                            nowPanel.transform.Find("illustImage_" + illustPosition).GetComponent<Animator>().Play("talkIllustPopup_" + illustPosition);
                        }
                    }
                    else
                    {
                        nowPanel.transform.Find("illustImage_0").GetComponent<Animator>().Play("talkIllustPop_finish_0");

                        if (pastTalkEmotion == "1")
                        {
                            nowPanel.transform.Find("illustImage_" + illustPosition).GetComponent<Animator>().Play("talkIllustPop_reload_" + illustPosition);
                        }
                        else
                        {
                            nowPanel.transform.Find("illustImage_" + illustPosition).GetComponent<Animator>().Play("talkIllustPopup_" + illustPosition);
                        }
                    }

                    nowPanel.transform.Find("illustImage_" + illustPosition).GetComponent<Image>().enabled = true;
                    nowPanel.transform.Find("illustImage_" + illustPosition).GetComponent<Image>().sprite = sp;
                }
            }
            else
            {
                // With no sprite, pastTalkEmotion is cleared, and the Image on the requested side
                // is disabled further down.
                pastTalkEmotion = string.Empty;
                imageExist = false;
            }
        }
        else
        {
            nowPanel.transform.Find("illustImage_0").GetComponent<Animator>().Play("talkIllustPop_finish_0");
            nowPanel.transform.Find("illustImage_1").GetComponent<Animator>().Play("talkIllustPop_finish_1");
        }

        // With an illustration the text box is narrowed to 900 wide and moved left; without one it
        // takes the full 1580 width.
        if (illustOn)
        {
            talkTextRect.anchoredPosition = new Vector2(-183, -276);
            talkTextRect.sizeDelta = new Vector2(900, 370);
        }
        else
        {
            talkTextRect.anchoredPosition = new Vector2(2, -259);
            talkTextRect.sizeDelta = new Vector2(1580, 300);
        }

        //이미지가 없을 경우 이미지 비활성화
        if (!imageExist)
        {
            nowPanel.transform.Find("illustImage_" + illustPosition).GetComponent<Image>().enabled = false;
        }

        // Either the global DataSet flag or auto-skip removes the skip button entirely.
        if (dataSet.destroySkipButton || autoTalkSkip)
        {
            if (nowPanel.transform.Find("button_skip"))
            {
                Destroy(nowPanel.transform.Find("button_skip").gameObject);
            }
        }

        dataSet.PlayTickSound();

        nowTalking = true;

        // The key, side and emotion are stored for the comparison on the next line;
        // CloseTalkWindow clears the key and the emotion.
        nowTalkName = (cName + "_" + cEmotion);
        pastTalkIllustPosition = illustPosition;
        pastTalkEmotion = cEmotion;

        if (eventOperator.nowEventPoint)
        {
            var s = eventOperator.nowEventPoint.GetComponent<EventLoader>();

            // Skipping makes sense only when another CharacterTalk follows, so otherwise the
            // button is disabled. The event list must have an entry after the current step, or the
            // index read fails.
            if (!s.eventList[s.eventStep + 1].Contains("CharacterTalk"))
            {
                if (nowPanel.transform.Find("button_skip"))
                {
                    nowPanel.transform.Find("button_skip").GetComponent<Button>().interactable = false;
                }
            }
        }
        else
        {
            if (nowPanel.transform.Find("button_skip"))
            {
                nowPanel.transform.Find("button_skip").GetComponent<Button>().interactable = false;
            }
        }
        

        // Auto-skip simulates a click after 2.5 seconds; NextByTouch still refuses it if typing
        // has not finished.
        if (autoTalkSkip)
        {
            Invoke("NextByTouch", 2.5f);
        }
    }

    /// <summary>
    /// Delayed half of the name update. FontTextureChanged is called each time so the name is
    /// redrawn after the font texture may have been rebuilt.
    /// </summary>
    void SetNameText()
    {
        if (nameText)
        {
            if (nameText.text != nowName)
            {
                nameText.text = nowName;
            }

            nameText.FontTextureChanged();
        }
    }

    /// <summary>
    /// Plays the exit animations on the talk window and resets talk state, so the next line starts
    /// fresh with a new window and a pop-up illustration. The window stays in panelList until it
    /// has been destroyed and ClearPanelList runs again.
    /// </summary>
    public void CloseTalkWindow()
    {
        dontCloseTalkWindowByTouch = false;

        if (nowPanel)
        {
            nowPanel.transform.Find("illustImage_" + pastTalkIllustPosition).GetComponent<Animator>().Play("talkIllustPop_finish_" + pastTalkIllustPosition);
            nowPanel.transform.Find("textArea").GetComponent<Animator>().Play("talkWindowPop_finish");
        }

        nowTalkName = string.Empty;
        pastTalkEmotion = string.Empty;
        talkTextAnimation = false;

        nowTalking = false;

        ClearPanelList();
    }

    /// <summary>
    /// Name label for a room object, placed at the object's screen position from mainCamera with
    /// text from info text nameNum.
    /// </summary>
    public void RoomObectNamePop(GameObject tObj, int nameNum)
    {
        GameObject rn = Instantiate(Resources.Load("UI/roomObjectNamePanel") as GameObject, canvasPosition, Quaternion.identity) as GameObject;
        rn.name = "roomObjectNamePanel";

        rn.transform.Find("Panel/Text").GetComponent<Text>().text = GetInfoText(nameNum);

        rn.GetComponent<RectTransform>().anchoredPosition = mainCamera.WorldToScreenPoint(tObj.transform.position);
        rn.transform.SetParent(canvasTransform);
        rn.transform.localScale *= multiRatio;
    }

    /// <summary>
    /// Regeneration gauge over a target: times runs from 0 to 1 and fills the gauge; 0.456 shows as
    /// 45%. A spriteName such as slime_2 loads Enemy/sprite_slime, and an empty name uses the
    /// question mark sprite.
    /// </summary>
    public void SetRegenSign(GameObject target, float times, string spriteName)
    {
        GameObject rgn = Instantiate(Resources.Load("UI/regenSign") as GameObject, canvasPosition, Quaternion.identity) as GameObject;
        itemMiniPopSprite co = rgn.transform.Find("Image").GetComponent<itemMiniPopSprite>();
        co.targetObj = target;
        co.ui = GetComponent<UIOperator>();
        co.backUI = backUI;
        co.playerObj = dataSet.playerObj;

        if (spriteName.Length > 0)
        {
            rgn.transform.Find("Image/monsterImage").GetComponent<Image>().sprite = Resources.Load("Enemy/sprite_" + spriteName.Split('_')[0], typeof(Sprite)) as Sprite;
        }
        else
        {
            rgn.transform.Find("Image/monsterImage").GetComponent<Image>().sprite = Resources.Load("UI/mark_question", typeof(Sprite)) as Sprite;
        }

        rgn.transform.Find("Image/regenGage").GetComponent<Image>().fillAmount = times;
        rgn.transform.Find("Image/Text").GetComponent<Text>().text = Mathf.Floor(times*100).ToString() + "%" ;
        rgn.transform.localScale *= multiRatio;
    }

    /// <summary>
    /// Marker over a target using the same follow component as the item pop-ups, with animalSign
    /// set.
    /// </summary>
    public void SetOffSign(GameObject target)
    {
        GameObject emotionSpriteObj = Instantiate(Resources.Load("UI/setOffSign") as GameObject, canvasPosition, Quaternion.identity) as GameObject;
        itemMiniPopSprite co = emotionSpriteObj.transform.Find("Image").GetComponent<itemMiniPopSprite>();
        co.targetObj = target;
        co.ui = GetComponent<UIOperator>();
        co.backUI = backUI;
        co.animalSign = true;
        co.playerObj = dataSet.playerObj;
        emotionSpriteObj.transform.localScale *= multiRatio;
    }

    //현재 표시되어 있는 이모티콘 오브젝트
    GameObject spriteMiniPopObj;

    //이동 중인 대상 오브젝트 위에 sprite 아이템 미니 팝업 표시(fade out 포함)
    public void SpriteMiniPop(GameObject target, Sprite spt)
    {
        if (target)
        {
            if (spriteMiniPopObj != null)
            {
                //AnimationBasic의 시간초과 오류 방지
                spriteMiniPopObj.name = "trash";
                Destroy(spriteMiniPopObj);
            }

            if (mainCamera == null)
            {
                mainCamera = GameObject.Find("mainCamera").GetComponent<Camera>();
            }

            spriteMiniPopObj = Instantiate(Resources.Load("UI/itemMiniPop") as GameObject, canvasPosition, Quaternion.identity) as GameObject;
            spriteMiniPopObj.name = "emotionSign";

            spriteMiniPopObj.transform.Find("Image").GetComponent<itemMiniPopSprite>().backUI = backUI;
            spriteMiniPopObj.transform.Find("Image").GetComponent<itemMiniPopSprite>().ui = GetComponent<UIOperator>();
            spriteMiniPopObj.transform.Find("Image").GetComponent<itemMiniPopSprite>().targetObj = target;
            spriteMiniPopObj.transform.Find("Image").GetComponent<Animator>().Play("itemMiniPop");
            spriteMiniPopObj.transform.Find("Image").GetComponent<Image>().sprite = spt;

            Vector3 tv3 = target.transform.position;
            // The height comes from the capsule, scaled by the x scale and 0.8: a height of 2 at
            // scale 1.5 puts the pop-up 2.4 units above the pivot. Without a capsule the Obj_basic
            // talkPoint is used, and with neither the pivot itself.
            if (target.GetComponent<CapsuleCollider>())
            {
                tv3 += new Vector3(0, target.GetComponent<CapsuleCollider>().height * target.transform.localScale.x * 0.8f, 0);
            }
            else if (target.GetComponent<Obj_basic>() && target.GetComponent<Obj_basic>().talkPoint)
            {
                tv3 = target.GetComponent<Obj_basic>().talkPoint.transform.position;
            }

            spriteMiniPopObj.GetComponent<RectTransform>().anchoredPosition = mainCamera.WorldToScreenPoint(tv3);
            spriteMiniPopObj.transform.SetParent(canvasTransform);
            spriteMiniPopObj.transform.localScale *= multiRatio;
        }
    }

    /// <summary>
    /// Item or magic pop-up above a target, chosen by the id: ids containing m# load a magic circle
    /// sprite, and other ids load the item image named by DataSet. The target must have a
    /// CapsuleCollider, which is read without a check.
    /// </summary>
    public void ItemMiniPop(GameObject target, string eName)
    {
        eName = eName.Split('+')[0];

        if (target)
        {
            if (mainCamera == null)
            {
                mainCamera = GameObject.Find("mainCamera").GetComponent<Camera>();
            }

            GameObject emotionSpriteObj = Instantiate(Resources.Load("UI/itemMiniPop") as GameObject, canvasPosition, Quaternion.identity) as GameObject;
            emotionSpriteObj.name = "emotionSign";

            emotionSpriteObj.transform.Find("Image").GetComponent<itemMiniPopSprite>().backUI = backUI;
            emotionSpriteObj.transform.Find("Image").GetComponent<itemMiniPopSprite>().ui = GetComponent<UIOperator>();
            emotionSpriteObj.transform.Find("Image").GetComponent<itemMiniPopSprite>().targetObj = target;
            emotionSpriteObj.transform.Find("Image").GetComponent<Animator>().Play("itemMiniPop");
            if (eName.Contains("m#"))
            {
                Debug.Log("MagicPlan/magic_" + eName.Split('+')[0]);
                emotionSpriteObj.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("MagicPlan/magicCircle_" + eName, typeof(Sprite)) as Sprite;
            }
            else
            {
                emotionSpriteObj.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("ItemImages/" + dataSet.GetItemImageNameByID(eName), typeof(Sprite)) as Sprite;
            }

            Vector3 tv3 = target.transform.position + new Vector3(0, target.GetComponent<CapsuleCollider>().height * target.transform.localScale.x * 0.8f, 0);

            emotionSpriteObj.GetComponent<RectTransform>().anchoredPosition = mainCamera.WorldToScreenPoint(tv3);
            emotionSpriteObj.transform.SetParent(canvasTransform);
            emotionSpriteObj.transform.localScale *= multiRatio;
        }
    }

    /// <summary>
    /// World-space sign over targetObj. The sign and its target are kept in nowSignObj and
    /// signTargetObj so other code can find or remove them.
    /// </summary>
    public void SetSign(GameObject targetObj)
    {
        if (mainCamera == null)
        {
            mainCamera = GameObject.Find("mainCamera").GetComponent<Camera>();
        }

        GameObject emotionSpriteObj = Instantiate(Resources.Load("UI/signObj") as GameObject, canvasPosition, Quaternion.identity) as GameObject;
        emotionSpriteObj.name = "signObj";

        emotionSpriteObj.transform.Find("Panel").GetComponent<itemMiniPopSprite>().backUI = backUI;
        emotionSpriteObj.transform.Find("Panel").GetComponent<itemMiniPopSprite>().ui = GetComponent<UIOperator>();
        emotionSpriteObj.transform.Find("Panel").GetComponent<itemMiniPopSprite>().targetObj = targetObj;
        signTargetObj = targetObj;

        Vector3 tv3 = targetObj.transform.position;

        emotionSpriteObj.GetComponent<RectTransform>().anchoredPosition = mainCamera.WorldToScreenPoint(tv3);
        emotionSpriteObj.transform.SetParent(canvasTransform);
        emotionSpriteObj.transform.localScale *= multiRatio;

        dataSet.PlaySound("signPop");

        nowSignObj = emotionSpriteObj;
    }

    /// <summary>
    /// Sign for a UI element: it is spawned at the element's position instead of a projected screen
    /// point, uses the canvas as backUI and runs in uiMode.
    /// </summary>
    public void SetUISign(GameObject targetObj)
    {
        if (mainCamera == null)
        {
            mainCamera = GameObject.Find("mainCamera").GetComponent<Camera>();
        }

        GameObject emotionSpriteObj = Instantiate(Resources.Load("UI/signObj") as GameObject, targetObj.transform.position, Quaternion.identity) as GameObject;
        emotionSpriteObj.name = "signObj";

        emotionSpriteObj.transform.Find("Panel").GetComponent<itemMiniPopSprite>().backUI = canvasTransform;
        emotionSpriteObj.transform.Find("Panel").GetComponent<itemMiniPopSprite>().ui = GetComponent<UIOperator>();
        emotionSpriteObj.transform.Find("Panel").GetComponent<itemMiniPopSprite>().targetObj = targetObj;
        emotionSpriteObj.transform.Find("Panel").GetComponent<itemMiniPopSprite>().uiMode = true;

        emotionSpriteObj.transform.SetParent(canvasTransform);
        emotionSpriteObj.transform.localScale *= multiRatio;

        dataSet.PlaySound("signPop");

        nowSignObj = emotionSpriteObj;
    }

    /// <summary>
    /// Small talk bubble over a world object whose size tier depends on text length. For kr the
    /// limits are 4 and 8: 5 to 7 characters get the medium box, 8 or more the long box, 4 or fewer
    /// the prefab default. For en the limits are 9 and 21, so a 15-character text gets the medium
    /// box.
    /// </summary>
    public void MiniTalkWindow(GameObject target, string talkID)
    {
        if (mainCamera == null)
        {
            mainCamera = GameObject.Find("mainCamera").GetComponent<Camera>();
        }

        GameObject gm = Instantiate(Resources.Load("UI/miniTalkBox") as GameObject, canvasPosition, Quaternion.identity) as GameObject;
        gm.name = "miniTalkBox";

        gm.transform.Find("Image").GetComponent<itemMiniPopSprite>().backUI = backUI;
        gm.transform.Find("Image").GetComponent<itemMiniPopSprite>().ui = GetComponent<UIOperator>();
        gm.transform.Find("Image").GetComponent<itemMiniPopSprite>().targetObj = target;

        string s = GetTalk(talkID);
        gm.transform.Find("Image/Text").GetComponent<Text>().text = s;
        gm.transform.Find("Image/Text").GetComponent<Text>().font = basicFont;

        int shortLength = 4;
        int longLength = 8;
        if (language == "en")
        {
            shortLength = 9;
            longLength = 21;
        }

        if (s.Length > shortLength && s.Length < longLength)
        {
            gm.transform.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(200, 90);
            gm.transform.Find("Image/Text").GetComponent<RectTransform>().sizeDelta = new Vector2(320, 500);

            gm.transform.Find("Image").GetComponent<Animator>().Play("miniTalkBoxPop");
        }
        else if (s.Length > longLength-1)
        {
            gm.transform.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(220, 120);
            gm.transform.Find("Image/Text").GetComponent<RectTransform>().sizeDelta = new Vector2(400, 800);

            gm.transform.Find("Image").GetComponent<Animator>().Play("miniTalkBoxPopLong");
        }
        else
        {
            gm.transform.Find("Image").GetComponent<Animator>().Play("miniTalkBoxPop");
        }

        Vector3 tv3 = new Vector3(0,0,0);
        // Objects with Obj_basic must have a talkPoint, since it is read without a check; other
        // objects use their pivot.
        if (target.GetComponent<Obj_basic>())
        {
            tv3 = target.GetComponent<Obj_basic>().talkPoint.transform.position;
        }
        else
        {
            tv3 = target.transform.position;
        }

        gm.GetComponent<RectTransform>().anchoredPosition = mainCamera.WorldToScreenPoint(tv3);
        gm.transform.SetParent(canvasTransform);
        gm.transform.localScale *= multiRatio;
    }

    /// <summary>
    /// Most recent black mini box, kept so the caller can remove it.
    /// </summary>
    public GameObject miniBlackBox;

    /// <summary>
    /// Black bubble with literal text at tObj's position, using the same size tiers as
    /// MiniTalkWindow. It is parented to tObj's grandparent, so tObj must be at least two levels
    /// deep.
    /// </summary>
    public void MiniBlackBox(GameObject tObj, string s)
    {
        GameObject gm = Instantiate(Resources.Load("UI/miniTalkBox2") as GameObject, tObj.transform.position, Quaternion.identity) as GameObject;
        gm.name = "miniBlackBox";

        gm.transform.Find("Image/Text").GetComponent<Text>().text = s;
        gm.transform.Find("Image/Text").GetComponent<Text>().font = basicFont;

        int shortLength = 4;
        int longLength = 8;
        if (language == "en")
        {
            shortLength = 9;
            longLength = 21;
        }

        if (s.Length > shortLength && s.Length < longLength)
        {
            gm.transform.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(200, 90);
            gm.transform.Find("Image/Text").GetComponent<RectTransform>().sizeDelta = new Vector2(320, 500);

            gm.transform.Find("Image").GetComponent<Animator>().Play("miniTalkBoxPop");
        }
        else if (s.Length > longLength - 1)
        {
            gm.transform.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(220, 120);
            gm.transform.Find("Image/Text").GetComponent<RectTransform>().sizeDelta = new Vector2(400, 800);

            gm.transform.Find("Image").GetComponent<Animator>().Play("miniTalkBoxPopLong");
        }
        else
        {
            gm.transform.Find("Image").GetComponent<Animator>().Play("miniTalkBoxPop");
        }

        gm.transform.SetParent(tObj.transform.parent.parent);
        gm.transform.localScale *= multiRatio;

        miniBlackBox = gm;
    }

    /// <summary>
    /// Same as the overload above, but the caller supplies the parent.
    /// </summary>
    public void MiniBlackBox(GameObject tObj, string s, Transform prs)
    {
        GameObject gm = Instantiate(Resources.Load("UI/miniTalkBox2") as GameObject, tObj.transform.position, Quaternion.identity) as GameObject;
        gm.name = "miniBlackBox";

        gm.transform.Find("Image/Text").GetComponent<Text>().text = s;
        gm.transform.Find("Image/Text").GetComponent<Text>().font = basicFont;

        int shortLength = 4;
        int longLength = 8;
        if (language == "en")
        {
            shortLength = 9;
            longLength = 21;
        }

        if (s.Length > shortLength && s.Length < longLength)
        {
            gm.transform.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(200, 90);
            gm.transform.Find("Image/Text").GetComponent<RectTransform>().sizeDelta = new Vector2(320, 500);

            gm.transform.Find("Image").GetComponent<Animator>().Play("miniTalkBoxPop");
        }
        else if (s.Length > longLength - 1)
        {
            gm.transform.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(220, 120);
            gm.transform.Find("Image/Text").GetComponent<RectTransform>().sizeDelta = new Vector2(400, 800);

            gm.transform.Find("Image").GetComponent<Animator>().Play("miniTalkBoxPopLong");
        }
        else
        {
            gm.transform.Find("Image").GetComponent<Animator>().Play("miniTalkBoxPop");
        }

        gm.transform.SetParent(prs);
        gm.transform.localScale *= multiRatio;

        miniBlackBox = gm;
    }

    /// <summary>
    /// MiniTalkWindow with a speed value passed into the follow component's fast field.
    /// </summary>
    public void MiniTalkWindow(GameObject target, string talkID, float times)
    {
        if (mainCamera == null)
        {
            mainCamera = GameObject.Find("mainCamera").GetComponent<Camera>();
        }

        GameObject gm = Instantiate(Resources.Load("UI/miniTalkBox") as GameObject, canvasPosition, Quaternion.identity) as GameObject;
        gm.name = "miniTalkBox";

        gm.transform.Find("Image").GetComponent<itemMiniPopSprite>().fast = times;

        gm.transform.Find("Image").GetComponent<itemMiniPopSprite>().backUI = backUI;
        gm.transform.Find("Image").GetComponent<itemMiniPopSprite>().ui = GetComponent<UIOperator>();
        gm.transform.Find("Image").GetComponent<itemMiniPopSprite>().targetObj = target;

        string s = GetTalk(talkID);
        gm.transform.Find("Image/Text").GetComponent<Text>().text = s;
        gm.transform.Find("Image/Text").GetComponent<Text>().font = basicFont;

        int shortLength = 4;
        int longLength = 8;
        if (language == "en")
        {
            shortLength = 9;
            longLength = 21;
        }

        if (s.Length > shortLength && s.Length < longLength)
        {
            gm.transform.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(200, 90);
            gm.transform.Find("Image/Text").GetComponent<RectTransform>().sizeDelta = new Vector2(320, 500);

            gm.transform.Find("Image").GetComponent<Animator>().Play("miniTalkBoxPop");
        }
        else if (s.Length > longLength - 1)
        {
            gm.transform.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(220, 120);
            gm.transform.Find("Image/Text").GetComponent<RectTransform>().sizeDelta = new Vector2(400, 800);

            gm.transform.Find("Image").GetComponent<Animator>().Play("miniTalkBoxPopLong");
        }
        else
        {
            gm.transform.Find("Image").GetComponent<Animator>().Play("miniTalkBoxPop");
        }

        Vector3 tv3 = new Vector3(0, 0, 0);
        if (target.GetComponent<Obj_basic>())
        {
            tv3 = target.GetComponent<Obj_basic>().talkPoint.transform.position;
        }
        else
        {
            tv3 = target.transform.position;
        }

        gm.GetComponent<RectTransform>().anchoredPosition = mainCamera.WorldToScreenPoint(tv3);
        gm.transform.SetParent(canvasTransform);
        gm.transform.localScale *= multiRatio;
    }

    /// <summary>
    /// Faster emotion icon over the object named tName: the animator runs at double speed. The
    /// target must have Obj_basic with a talkPoint. A missing object does nothing.
    /// </summary>
    public void CallFastEmotion(string tName, string eName)
    {
        GameObject target = null;

        if (GameObject.Find(tName))
        {
            target = GameObject.Find(tName).gameObject;
        }

        if (target)
        {
            if (mainCamera == null)
            {
                mainCamera = GameObject.Find("mainCamera").GetComponent<Camera>();
            }

            GameObject emotionSpriteObj = Instantiate(Resources.Load("UI/sign_emotion") as GameObject, canvasPosition, Quaternion.identity) as GameObject;
            emotionSpriteObj.name = "emotionSign";

            emotionSpriteObj.transform.Find("Image").GetComponent<EmotionSprite>().basicName = eName;

            emotionSpriteObj.transform.Find("Image").GetComponent<EmotionSprite>().backUI = backUI;
            emotionSpriteObj.transform.Find("Image").GetComponent<EmotionSprite>().ui = GetComponent<UIOperator>();
            emotionSpriteObj.transform.Find("Image").GetComponent<EmotionSprite>().targetObj = target;

            // Silent is the only emotion given a slower sprite speed, 0.5.
            switch (eName)
            {
                case "Silent":
                    emotionSpriteObj.transform.Find("Image").GetComponent<EmotionSprite>().speed = 0.5f;
                    break;
            }

            Vector3 tv3 = target.GetComponent<Obj_basic>().talkPoint.transform.position;

            emotionSpriteObj.GetComponent<RectTransform>().anchoredPosition = mainCamera.WorldToScreenPoint(tv3);
            emotionSpriteObj.transform.SetParent(canvasTransform);
            emotionSpriteObj.transform.localScale *= multiRatio;
            emotionSpriteObj.transform.Find("Image").GetComponent<Animator>().speed = 2;
        }
    }

    /// <summary>
    /// Emotion icon over the object named tName. Without Obj_basic it uses the pivot and sets
    /// noTalkPoint so EmotionSprite knows there is no talk point.
    /// </summary>
    public void CallEmotion(string tName, string eName)
    {
        GameObject target = null;

        if (GameObject.Find(tName))
        {
            target = GameObject.Find(tName).gameObject;
        }

        if (target)
        {
            if (mainCamera == null)
            {
                mainCamera = GameObject.Find("mainCamera").GetComponent<Camera>();
            }

            GameObject emotionSpriteObj = Instantiate(Resources.Load("UI/sign_emotion") as GameObject, canvasPosition, Quaternion.identity) as GameObject;
            emotionSpriteObj.name = "emotionSign";

            emotionSpriteObj.transform.Find("Image").GetComponent<EmotionSprite>().basicName = eName;

            emotionSpriteObj.transform.Find("Image").GetComponent<EmotionSprite>().backUI = backUI;
            emotionSpriteObj.transform.Find("Image").GetComponent<EmotionSprite>().ui = GetComponent<UIOperator>();
            emotionSpriteObj.transform.Find("Image").GetComponent<EmotionSprite>().targetObj = target;

            switch (eName)
            {
                case "Silent":
                    emotionSpriteObj.transform.Find("Image").GetComponent<EmotionSprite>().speed = 0.5f;
                    break;
            }

            Vector3 tv3 = new Vector3(0, 0, 0);
            if (target.GetComponent<Obj_basic>())
            {
                tv3 = target.GetComponent<Obj_basic>().talkPoint.transform.position;
            }
            else
            {
                tv3 = target.transform.position;
                emotionSpriteObj.transform.Find("Image").GetComponent<EmotionSprite>().noTalkPoint = true;
            }

            if (mainCamera == null)
            {
                mainCamera = GameObject.Find("mainCamera").GetComponent<Camera>();
            }

            emotionSpriteObj.GetComponent<RectTransform>().anchoredPosition = mainCamera.WorldToScreenPoint(tv3);
            emotionSpriteObj.transform.SetParent(canvasTransform);
            emotionSpriteObj.transform.localScale *= multiRatio;
        }
    }

    /// <summary>
    /// Shows one to six illustrations from a comma list: the first name goes to Panel/Image and
    /// names 1 to 5 go to Panel/Image_1 to Image_5. For "a,b,c", Image_1 shows b, Image_2 shows c
    /// and the rest stay clear. An existing illustrationPanel is reused.
    /// </summary>
    public void ShowIllustration(string iName)
    {
        //두장 이상일 경우 ,으로 연결시킬 것
        if (iName.Contains("playerObjName"))
        {
            // The playerObjName token becomes luna_0 or luna_2 when the player is one of those,
            // and luna_0 for every other player form.
            if (dataSet.playerObjName == "luna_0" || dataSet.playerObjName == "luna_2")
            {
                iName = iName.Replace("playerObjName", dataSet.playerObjName);
            }
            else
            {
                iName = iName.Replace("playerObjName", "luna_0");
            }
        }

        if (!GameObject.Find("illustrationPanel"))
        {
            GameObject illust = Instantiate(Resources.Load("UI/illustrationPanel") as GameObject, canvasPosition, Quaternion.identity) as GameObject;
            illust.name = "illustrationPanel";
            illust.transform.SetParent(canvasTransform);
            illust.transform.localScale *= multiRatio;
            illust.transform.Find("Panel/Image").GetComponent<Image>().sprite = Resources.Load("IllustImages/" + iName.Split(',')[0], typeof(Sprite)) as Sprite;

            //0번부터 5번까지 이미지를 투명 처리
            for (int i = 0; i < 6; i++)
            {
                // Every overlay slot is cleared first, so slots that a shorter list leaves unused
                // do not keep an earlier image.
                illust.transform.Find("Panel/Image_" + i).GetComponent<Image>().color = new Color(1, 1, 1, 0);
            }

            //2번 이미지 이상이 있다면 그 이미지도 적용 처리
            if (iName.Contains(","))
            {
                string[] s = iName.Split(',');
                for (int i = 1; i < s.Length; i++)
                {
                    illust.transform.Find("Panel/Image_" + i).GetComponent<Image>().sprite = Resources.Load("IllustImages/" + s[i], typeof(Sprite)) as Sprite;
                    illust.transform.Find("Panel/Image_" + i).GetComponent<Image>().color = new Color(1, 1, 1, 1);
                }
            }

            illust.GetComponent<NarrationPanel>().eo = GetComponent<EventOperator>();
        }
        else
        {
            GameObject il = GameObject.Find("illustrationPanel").gameObject;

            //0번부터 5번까지 이미지를 투명 처리
            for (int i = 0; i < 6; i++)
            {
                il.transform.Find("Panel/Image_" + i).GetComponent<Image>().color = new Color(1, 1, 1, 0);
            }

            //2번 이미지 이상이 있다면 그 이미지도 적용 처리
            if (iName.Contains(","))
            {
                string[] s = iName.Split(',');
                for (int i = 1; i < s.Length; i++)
                {
                    il.transform.Find("Panel/Image_" + i).GetComponent<Image>().sprite = Resources.Load("IllustImages/" + s[i], typeof(Sprite)) as Sprite;
                    il.transform.Find("Panel/Image_" + i).GetComponent<Image>().color = new Color(1, 1, 1, 1);
                }
            }

            il.transform.Find("Panel/Image").GetComponent<Image>().sprite = Resources.Load("IllustImages/" + iName.Split(',')[0], typeof(Sprite)) as Sprite;
        }
    }

    /// <summary>
    /// Startup that must run before the other methods. It caches components, loads the text tables
    /// (which need dataSet for the language and item lists), finds the camera, BackgroundUI and
    /// Canvas, computes multiRatio and adds the play UI where needed.
    /// </summary>
    public void SetUI()
    {
        //eventOperator를 불러옴
        eventOperator = GetComponent<EventOperator>();
        dataSet = GetComponent<DataSet>();

        SetXMLFiles();

        if(GameObject.Find("mainCamera"))
        {
            mainCamera = GameObject.Find("mainCamera").GetComponent<Camera>();
        }

        backUI = GameObject.Find("BackgroundUI").GetComponent<Transform>();

        string s = Application.loadedLevelName;

        var t = GameObject.Find("Canvas").gameObject;
        audioSource = GetComponent<AudioSource>();
        
        multiRatio = dataSet.screenHeight / 800f;
        canvasTransform = t.transform;
        canvasPosition = t.transform.position;

        // The play UI is created in scenes whose name contains neither House nor Title, and in
        // Village_babellia_lunaHouse once switch 224 is set; it needs dataSet.playerObj to carry a
        // Player component.
        if ((!s.Contains("House") && !s.Contains("Title")) || (dataSet.switchList[224] && s == "Village_babellia_lunaHouse"))
        {
            GameObject pu = Instantiate(Resources.Load("UI/playUI") as GameObject, canvasPosition, Quaternion.identity) as GameObject;
            pu.transform.SetParent(canvasTransform);
            pu.transform.localScale *= multiRatio;

            pu.GetComponent<PlayControl>().player = dataSet.playerObj.GetComponent<Player>();
            pu.GetComponent<PlayControl>().SetPosition();
            pu.name = "playUI";

            playUI = pu.GetComponent<PlayControl>();
        }
    }

    /// <summary>
    /// Scene-entry fade; the area name banner is left out after a loss and after afterHomeMagic.
    /// </summary>
    public void PutFadeScreenAndMapName()
    {
        PutBlackFadeScreen2();
        if (!dataSet.lose && !dataSet.afterHomeMagic)
        {
            PutAreaNamePanel();
        }
    }

    void PutAreaNamePanel()
    {
        GameObject ap = Instantiate(Resources.Load("UI/areaNamePanel") as GameObject, canvasPosition, Quaternion.identity) as GameObject;
        ap.name = "areaNamePanel";
        ap.transform.SetParent(canvasTransform);
        ap.transform.localScale *= multiRatio;

        ap.transform.Find(ap.name + "_sub/Text").GetComponent<Text>().font = basicFont;
        // The banner text is the name-table entry whose id is the scene name.
        ap.transform.Find(ap.name + "_sub/Text").GetComponent<Text>().text = GetName(Application.loadedLevelName);
    }

    public void PutBlackFadeScreen()
    {
        GameObject bfp = Instantiate(Resources.Load("UI/blackFadePanel") as GameObject, canvasPosition, Quaternion.identity) as GameObject;
        bfp.name = "blackFadePanel";
        bfp.transform.SetParent(canvasTransform);
        bfp.transform.localScale *= multiRatio;
    }

    GameObject blackFadeScreenPanel;

    /// <summary>
    /// Fade panel that is kept in blackFadeScreenPanel; 0.3 seconds later it stops taking input so
    /// the scene behind it is usable during the fade.
    /// </summary>
    public void PutBlackFadeScreen2()
    {
        GameObject bfp = Instantiate(Resources.Load("UI/blackFadePanel") as GameObject, canvasPosition, Quaternion.identity) as GameObject;
        bfp.name = "blackFadePanel";
        bfp.transform.SetParent(canvasTransform);
        bfp.transform.localScale *= multiRatio;
        blackFadeScreenPanel = bfp;

        Invoke("SetBlackFadePanelTouchLockOff", 0.3f);
    }

    void SetBlackFadePanelTouchLockOff()
    {
        blackFadeScreenPanel.transform.Find("blackFadePanel_sub").GetComponent<CanvasGroup>().interactable = false;
        blackFadeScreenPanel.transform.Find("blackFadePanel_sub").GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    public void ShowWarpList()
    {
        CreateWindow("panel_warpPanel");
    }

    /// <summary>
    /// Event-driven screen fade. colorInfo is r,g,b,a with components from 0 to 1, and times is the
    /// fade duration in seconds.
    /// </summary>
    public void PutBlackFadeScreen(string colorInfo, string times)
    {
        //colorInfo : 0(r),1(g),2(b),3(a) 형태
        //times = 바뀌는 시간(fade out의 경우 기존 알파값에 이어납니다)
        string[] colorSplit = colorInfo.Split(',');

        //이미 ui2가 화면상에 떠있거나, 시간이 0으로 화면을 가릴 목적이라면 UI2를 추가할 것
        if (times == "0")
        {
            GameObject bfp = Instantiate(Resources.Load("UI/blackFadePanel") as GameObject, canvasPosition, Quaternion.identity) as GameObject;
            bfp.name = "blackBox";
            bfp.transform.SetParent(canvasTransform);
            bfp.transform.localScale *= multiRatio;
        }
        else
        {
            //이미 알파값이 0 이상일 경우(페이드 아웃을 위하여) 쓰임
            if (colorSplit[3] == "1")
            {
                GameObject bfp = Instantiate(Resources.Load("UI/blackFadePanel") as GameObject, canvasPosition, Quaternion.identity) as GameObject;
                bfp.name = "blackFadePanel";
                bfp.transform.SetParent(canvasTransform);
                bfp.transform.localScale *= multiRatio;

                //fade in의 경우는 색상에 맞추어 이미지를 바꿀 것
                //시간에 맞추어 애니메이션 처리를 진행할 것

                //--이미 알파값이 1인경우 색상을 바꾸는 용도로 중복 생성
                bfp.transform.Find(bfp.name + "_sub").GetComponent<Image>().color = new Color(float.Parse(colorSplit[0], CultureInfo.InvariantCulture), float.Parse(colorSplit[1], CultureInfo.InvariantCulture), float.Parse(colorSplit[2], CultureInfo.InvariantCulture), float.Parse(colorSplit[3], CultureInfo.InvariantCulture));

                bfp.transform.Find(bfp.name + "_sub").GetComponent<CanvasGroup>().alpha = 0;

                bfp.transform.Find(bfp.name + "_sub").GetComponent<Animator>().Play("blackScreenFadeIn");
                bfp.transform.Find(bfp.name + "_sub").GetComponent<Animator>().speed = 1 / float.Parse(times, CultureInfo.InvariantCulture);
            }
            else
            {
                //이전에 이벤트로 생성된 블랙스크린이 있을 경우에만 불러올 것
                if (GameObject.Find("blackFadePanel"))
                {
                    GameObject tempPan = GameObject.Find("blackFadePanel").gameObject;

                    tempPan.transform.Find(tempPan.name + "_sub").GetComponent<Image>().color = new Color(float.Parse(colorSplit[0], CultureInfo.InvariantCulture), float.Parse(colorSplit[1], CultureInfo.InvariantCulture), float.Parse(colorSplit[2], CultureInfo.InvariantCulture), 1);
                    tempPan.transform.Find(tempPan.name + "_sub").GetComponent<Animator>().Play("blackScreenFadeOut");
                    tempPan.transform.Find(tempPan.name + "_sub").GetComponent<Animator>().speed = 1 / float.Parse(times, CultureInfo.InvariantCulture);
                    // The rename makes later GameObject.Find calls for blackFadePanel skip the
                    // panel that is fading out.
                    tempPan.name = "fadeOutPanel";
                }
            }
        }
    }

    /// <summary>
    /// The id must exist in the loaded table; a missing id gives -1 from IndexOf, and the list
    /// indexer then throws.
    /// </summary>
    public string GetTalk(string tID)
    {
        int num = talkList_id.IndexOf(tID);
        return talkList_text[num];
    }

    /// <summary>
    /// Returns the part after the first ':' of the first line whose id matches, or an empty string
    /// when no line matches.
    /// </summary>
    public string GetName(string nID)
    {
        string s = string.Empty;
        for (int i = 0; i < nameList.Length; i++)
        {
            if (nameList[i].Split(':')[0] == nID)
            {
                s = nameList[i].Split(':')[1];
                break;
            }
        }
        return s;
    }

    /// <summary>
    /// An unknown id falls back to index 1, the second loaded entry, instead of failing; that is
    /// not the entry with id "1".
    /// </summary>
    public string GetInfoText(int num)
    {
        int numR = infoTextIdList.IndexOf(num.ToString());

        //ID가 없어 오류가 생기는 것 처리 : 1번 인덱스로 강제 설정
        if (numR == -1)
        {
            numR = 1;
        }

        return infoTextList[numR];
    }

    /// <summary>
    /// Loads the tables once. For kr the file names have no suffix; for other languages _ plus the
    /// language code is appended, for example talkListXML_en.xml. The files are read from
    /// Resources/XML under Application.dataPath, and the name table comes from a Resources
    /// TextAsset.
    /// </summary>
    void SetXMLFiles()
    {
        if (!settingXML)
        {
            SetLanguage();

            string talkPath = string.Empty;
            if (language == "kr")
            {
                talkPath = Application.dataPath + "/Resources/XML/talkListXML.xml";
            }
            else
            {
                talkPath = Application.dataPath + "/Resources/XML/talkListXML_" + language + ".xml";
            }

            List<RecTalk> TalkInfo = TalkIO.Read(talkPath);

            talkList_text.Clear();
            talkList_id.Clear();

            for (int i = 0; i < TalkInfo.Count; i++)
            {
                // Line breaks are encoded in the text: non-English files use nn and English files
                // use nn-, since a plain nn can occur inside English words.
                if (language != "en")
                {
                    talkList_text.Add(TalkInfo[i].talkText.Replace("nn","\n"));
                }
                else
                {
                    //영문판은 n-으로 강제로 개행됨.
                    talkList_text.Add(TalkInfo[i].talkText.Replace("nn-", "\n"));
                }
                talkList_id.Add(TalkInfo[i].talkID);
            }

            string infoPath = string.Empty;
            if (language == "kr")
            {
                infoPath = Application.dataPath + "/Resources/XML/infoTextXML.xml";
            }
            else
            {
                infoPath = Application.dataPath + "/Resources/XML/infoTextXML_" + language + ".xml";
            }

            List<InfoXMLField> InfoInfo = InfoXML.Read(infoPath);

            infoTextList.Clear();
            infoTextIdList.Clear();

            for (int i = 0; i < InfoInfo.Count; i++)
            {
                if (language != "en")
                {
                    infoTextList.Add(InfoInfo[i].infoText.Replace("nn", "\n"));
                }
                else
                {
                    //영문판은 n-으로 강제로 개행됨.
                    infoTextList.Add(InfoInfo[i].infoText.Replace("nn-", "\n"));
                }

                infoTextIdList.Add(InfoInfo[i].infoTextID);
            }

            textAsset = Resources.Load("XML/nameList_" + language, typeof(TextAsset)) as TextAsset;
            // The name table is split on '\n', so each line is one id:name entry.
            nameList = textAsset.ToString().Split('\n');

            //아이템 목록 시트를 불러옴
            itemInfo = dataSet.itemInfo;

            //아이템 이름 목록 시트를 불러옴
            itemNameInfo = dataSet.itemNameInfo;

            settingXML = true;
        }
    }

    void PlaySound(AudioClip target)
    {
        dataSet.PlaySound(target);
    }

    /// <summary>
    /// Info window whose close button calls fName on targetObj, so an event can continue when the
    /// player closes it; the short-text layout matches ShowInfoWindow.
    /// </summary>
    public void ShowInfoWindow_event(int num, GameObject targetObj, string fName)
    {
        //정보창. UI0_sub/infoText에 텍스트 처리, UI0_sub/button_close의 값 변경

        CreateWindow("infoWindow");

        string s = GetInfoText(num);

        nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>().text = s;
        nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<Text>().font = basicFont;
        nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = targetObj;
        nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<ButtonBasic>().functionName = fName;

        if (s.Length < 30)
        {
            nowPanel.transform.Find(nowPanel.name + "_sub").GetComponent<RectTransform>().sizeDelta = new Vector2(750, 200);
            nowPanel.transform.Find(nowPanel.name + "_sub/infoText").GetComponent<RectTransform>().sizeDelta = new Vector2(750, 100);
            nowPanel.transform.Find(nowPanel.name + "_sub/button_close").GetComponent<RectTransform>().anchoredPosition += new Vector2(0, 45);
        }
    }

    /// <summary>
    /// Turns auto-skip on for the rest of this component's life, since nothing in this class turns
    /// it off; it is probably called by name through SendMessage or Invoke.
    /// </summary>
    void AutoTalkSkip()
    {
        autoTalkSkip = true;
    }

    void SetLanguage()
    {
        // Read through GetComponent instead of the dataSet field, because SetXMLFiles runs this
        // before any other code might set that field.
        language = GetComponent<DataSet>().language;

        // 폰트도 언어에 따라 바꾸기
        basicFont = Resources.Load("basicFont_" + language) as Font;
    }

    /// <summary>
    /// Opens the diary tutorial panel; CloseNowWindow follows up with a tip when this panel is
    /// closed.
    /// </summary>
    public void DiaryToto()
    {
        CreateWindow("tutoPanel_diary");
    }
}
