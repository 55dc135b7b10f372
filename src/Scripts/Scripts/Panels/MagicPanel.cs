/*
 * Lets the player view and fill three magic slots, each stored in dataSet.magicSlot as three
 * comma-separated circle ids for the inner, middle and outer positions. Start finds the UI under
 * the "<name>_sub" child and points its ButtonBasic components at this object. nowSlotNum picks
 * the slot and magicType/nowTypeNum pick the position. SetButton rebuilds the list of owned
 * circles for that position, and ShowMagicInfoPanel opens a detail window whose buttons call
 * SetMagic or SetMagicOff. Every slot edit ends with SetMagicSlotStats, ShowInfo and SetButton to
 * refresh. Tutorial steps are chained by dataSet.switchList flags 120 to 124, and each step sets
 * its own flag so it runs once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

public class MagicPanel : MonoBehaviour {
    private DataSet dataSet;
    private UIOperator ui;

    private GameObject contentsPanel;
    private GameObject listButtonStartPos;
    private GameObject listButtonStartPos2;
    private GameObject buttonSample;

    private Text infoText_1;

    private Image magicImage_0;
    private Image magicImage_1;
    private Image magicImage_2;

    private Image smallImage_0;
    private Image smallImage_1;
    private Image smallImage_2;


    private Image backImage_0;
    private Image backImage_1;
    private Image backImage_2;

    private Text slotText;
    private Text text_empty;
    private Text infoText_2;
    private Text explainText;

    /// <summary>
    /// Selected slot, kept in 0..2 by the wraparound in RightSlot and LeftSlot; it indexes
    /// dataSet.magicSlot and dataSet.magicProp.
    /// </summary>
    private int nowSlotNum = 0;
    /// <summary>
    /// Filter tag used by SetButton: "m#inn", "m#mid" and "m#out" map to nowTypeNum 0, 1 and 2, the
    /// position in the slot string that SetMagic writes.
    /// </summary>
    private string magicType = "m#inn";
    private int nowTypeNum = 0;

    private GameObject slotEffectObj;

    /// <summary>
    /// Read from the sub panel's x scale in Start, so the first SetButton call scales buttons by
    /// it; it is then set to 1 for every later rebuild.
    /// </summary>
    private float animationPanelRatio;

    /// <summary>
    /// Ids from dataSet.magicList that contain the current magicType, in list order; index i
    /// matches makingListButton[i].
    /// </summary>
    public List<string> makingList = new List<string>();

    /// <summary>
    /// Instantiated list buttons, destroyed and rebuilt on each SetButton; tutorial steps index
    /// entries 0 and 1 directly.
    /// </summary>
    private List<GameObject> makingListButton = new List<GameObject>();

    /// <summary>
    /// Each list holds the position 0, 1, 2 images in order, so loops can index them by position
    /// number.
    /// </summary>
    private List<Image> magicImages = new List<Image>();
    private List<Image> smallImages = new List<Image>();
    private List<Image> backImages = new List<Image>();

    // Use this for initialization
    void Start () {

        // Needs a scene object named "SystemManager" that carries both DataSet and UIOperator.
        GameObject systemManager = GameObject.Find("SystemManager").gameObject;
        dataSet = systemManager.GetComponent<DataSet>();
        ui = systemManager.GetComponent<UIOperator>();

        animationPanelRatio = transform.Find(this.gameObject.name + "_sub").transform.localScale.x;


        contentsPanel = transform.Find(this.gameObject.name + "_sub/itemListPanel/Viewport/Content").gameObject;

        listButtonStartPos = contentsPanel.transform.Find("startPosition").gameObject;
        listButtonStartPos2 = contentsPanel.transform.Find("startPosition_2").gameObject;
        buttonSample = Resources.Load("UI/button_listMagic") as GameObject;

        // Routes the close, position, count, reset and info buttons to this panel.
        transform.Find(this.gameObject.name + "_sub/button_close").GetComponent<ButtonBasic>().targetObj = this.gameObject;

        transform.Find(this.gameObject.name + "_sub/smallImage_0").GetComponent<ButtonBasic>().targetObj = this.gameObject;
        transform.Find(this.gameObject.name + "_sub/smallImage_1").GetComponent<ButtonBasic>().targetObj = this.gameObject;
        transform.Find(this.gameObject.name + "_sub/smallImage_2").GetComponent<ButtonBasic>().targetObj = this.gameObject;

        transform.Find(this.gameObject.name + "_sub/button_countUp").GetComponent<ButtonBasic>().targetObj = this.gameObject;
        transform.Find(this.gameObject.name + "_sub/button_countDown").GetComponent<ButtonBasic>().targetObj = this.gameObject;
        transform.Find(this.gameObject.name + "_sub/button_reset").GetComponent<ButtonBasic>().targetObj = this.gameObject;
        transform.Find(this.gameObject.name + "_sub/button_info").GetComponent<ButtonBasic>().targetObj = this.gameObject;

        infoText_1 = transform.Find(this.gameObject.name + "_sub/infoText_1").GetComponent<Text>();
        infoText_1.enabled = false;

        magicImage_0 = transform.Find(this.gameObject.name + "_sub/magicImage_0").GetComponent<Image>();
        magicImage_1 = transform.Find(this.gameObject.name + "_sub/magicImage_1").GetComponent<Image>();
        magicImage_2 = transform.Find(this.gameObject.name + "_sub/magicImage_2").GetComponent<Image>();

        magicImages.Add(magicImage_0);
        magicImages.Add(magicImage_1);
        magicImages.Add(magicImage_2);

        smallImage_0 = transform.Find(this.gameObject.name + "_sub/smallImage_0").GetComponent<Image>();
        smallImage_1 = transform.Find(this.gameObject.name + "_sub/smallImage_1").GetComponent<Image>();
        smallImage_2 = transform.Find(this.gameObject.name + "_sub/smallImage_2").GetComponent<Image>();

        smallImages.Add(smallImage_0);
        smallImages.Add(smallImage_1);
        smallImages.Add(smallImage_2);

        backImage_0 = transform.Find(this.gameObject.name + "_sub/smallBackImage_0").GetComponent<Image>();
        backImage_1 = transform.Find(this.gameObject.name + "_sub/smallBackImage_1").GetComponent<Image>();
        backImage_2 = transform.Find(this.gameObject.name + "_sub/smallBackImage_2").GetComponent<Image>();

        backImages.Add(backImage_0);
        backImages.Add(backImage_1);
        backImages.Add(backImage_2);

        text_empty = transform.Find(this.gameObject.name + "_sub/text_emptySlot").GetComponent<Text>();

        infoText_2 = transform.Find(this.gameObject.name + "_sub/infoText_2").GetComponent<Text>();
        explainText = transform.Find(this.gameObject.name + "_sub/explainText").GetComponent<Text>();
        
        slotText = transform.Find(this.gameObject.name + "_sub/slotText").GetComponent<Text>();
        // The caption joins two text entries offset by the slot number; RightSlot and LeftSlot
        // rebuild it with the same formula.
        slotText.text = ui.GetInfoText(27+nowSlotNum) + ui.GetInfoText(335 + nowSlotNum);
        slotEffectObj = transform.Find(this.gameObject.name + "_sub/slotEffectImage").gameObject;
        
        // The panel opens on slot 0 with the inner-position list.
        ShowInfo(nowSlotNum);
        SetButton("m#inn");

        animationPanelRatio = 1;
        SetTutorial();
    }

    void SetTutorial()
    {
        // Tutorial step run once when flag 120 is set and 121 is not: it locks every control,
        // re-enables only the count-up button, puts the sign on it and sets 121.
        if (dataSet.switchList[120] && !dataSet.switchList[121])
        {
            CloseButton();
            GameObject countUpButton = GameObject.Find("button_countUp").gameObject;
            countUpButton.GetComponent<Button>().interactable = true;
            ui.SetUISign(countUpButton);
            dataSet.switchList[121] = true;
        }
    }

    void CloseButton()
    {
        // Only disables controls, including the current list buttons; later tutorial steps
        // re-enable single buttons themselves.
        transform.Find(this.gameObject.name + "_sub/button_close").GetComponent<Button>().interactable = false;
        
        transform.Find(this.gameObject.name + "_sub/smallImage_0").GetComponent<Button>().interactable = false;
        transform.Find(this.gameObject.name + "_sub/smallImage_1").GetComponent<Button>().interactable = false;
        transform.Find(this.gameObject.name + "_sub/smallImage_2").GetComponent<Button>().interactable = false;

        transform.Find(this.gameObject.name + "_sub/button_countUp").GetComponent<Button>().interactable = false;
        transform.Find(this.gameObject.name + "_sub/button_countDown").GetComponent<Button>().interactable = false;
        transform.Find(this.gameObject.name + "_sub/button_reset").GetComponent<Button>().interactable = false;
        transform.Find(this.gameObject.name + "_sub/button_info").GetComponent<Button>().interactable = false;

        for (int i = 0; i < makingListButton.Count; i++)
        {
            makingListButton[i].GetComponent<Button>().interactable = false;
        }
    }

    void ShowInfoWindow() {
        // The guide window's close button is routed back to this panel.
        ui.CreateWindow("guidePanel");
        ui.nowPanel.transform.Find("guidePanel_sub/button_close").GetComponent<ButtonBasic>().targetObj = this.gameObject;
    }

    void CloseWindow()
    {
        ui.CloseNowWindow();
    }

    void RightSlot()
    {
        // Restarts the slot effect animation on every slot change.
        slotEffectObj.GetComponent<Animator>().Play("slotEffect_normal");
        nowSlotNum++;
        // Wraps from slot 2 back to 0; LeftSlot wraps 0 to 2.
        if (nowSlotNum > 2) {
            nowSlotNum = 0;
        }
        slotText.text = ui.GetInfoText(27 + nowSlotNum) + ui.GetInfoText(335 + nowSlotNum);

        ShowInfo(nowSlotNum);
        SetButton(magicType);

        // Tutorial step after 121: moves the sign to the second list button and leaves only that
        // button usable, so the rebuilt list needs at least two entries.
        if (dataSet.switchList[121] && !dataSet.switchList[122])
        {
            if (GameObject.Find("signObj"))
            {
                Destroy(GameObject.Find("signObj").gameObject);
            }
            ui.SetUISign(makingListButton[1]);
            makingListButton[0].GetComponent<Button>().interactable = false;
            makingListButton[1].GetComponent<Button>().interactable = true;
            dataSet.switchList[122] = true;
        }
    }

    void LeftSlot()
    {
        slotEffectObj.GetComponent<Animator>().Play("slotEffect_normal");
        nowSlotNum--;
        if (nowSlotNum < 0)
        {
            nowSlotNum = 2;
        }
        slotText.text = ui.GetInfoText(27 + nowSlotNum) + ui.GetInfoText(335 + nowSlotNum);

        ShowInfo(nowSlotNum);
        SetButton(magicType);
    }

    void Reset()
    {
        // ",," is three empty positions; prop 5 is the same value SetMagicOff writes when the
        // inner circle is removed.
        dataSet.magicSlot[nowSlotNum] = ",,";
        dataSet.magicProp[nowSlotNum] = 5;
        SetMagicSlotStats(nowSlotNum);
        ShowInfo(nowSlotNum);
        SetButton(magicType);
    }

    void ShowInfo(int slotNum) {
        // Each entry may carry a "+suffix"; only the part before '+' names the sprite. For "a+1,,"
        // position 0 loads magicCircle_a and positions 1 and 2 fall back to magicCircle_basic_1
        // and magicCircle_basic_2.
        string[] magicCircles = dataSet.magicSlot[slotNum].Split(',');

        for (int i = 0; i < 3; i++)
        {
            if (magicCircles[i].Length > 0)
            {
                magicImages[i].sprite = (Sprite)Resources.Load("MagicPlan/magicCircle_" + magicCircles[i].Split('+')[0], typeof(Sprite));
                smallImages[i].sprite = (Sprite)Resources.Load("MagicPlan/magicCircle_" + magicCircles[i].Split('+')[0], typeof(Sprite));
            }
            else
            {
                magicImages[i].sprite = (Sprite)Resources.Load("MagicPlan/magicCircle_basic_" + i, typeof(Sprite));
                smallImages[i].sprite = (Sprite)Resources.Load("MagicPlan/magicCircle_basic_" + i, typeof(Sprite));
            }
        }
        
        // This checks nowSlotNum rather than slotNum; every caller passes nowSlotNum, so the two
        // agree.
        if (dataSet.magicSlot[nowSlotNum] == ",,") {
            text_empty.GetComponent<Text>().enabled = true;
            explainText.text = ui.GetInfoText(33);
        } else {
            text_empty.GetComponent<Text>().enabled = false;
            explainText.text = ui.GetMagicExplain_full(nowSlotNum, magicCircles[0], magicCircles[1], magicCircles[2]);
        }
    }

    void SetMagicSlotStats(int targetSlotNum)
    {
        dataSet.SetMagicSlotStats(targetSlotNum);
    }

    /// <summary>
    /// Linear search by ID that returns the first matching index in magicStats, or -1 when none
    /// matches.
    /// </summary>
    int GetMagicNum(string id) {
        int returnNum = -1;
        for (int i = 0; i < dataSet.magicStats.Count; i++)
        {
            if (dataSet.magicStats[i].ID == id) {
                returnNum = i;
                break;
            }
        }
        return returnNum;
    }

    void SetButton(string s)
    {
        // Old buttons go first so the list never shows two sets.
        for (int i = 0; i < makingListButton.Count; i++)
        {
            Destroy (makingListButton[i].gameObject);
        }

        magicType = s;
        
        // An unrecognised tag leaves nowTypeNum and the caption from the previous call.
        switch (magicType)
        {
            case "m#inn":
                nowTypeNum = 0;
                infoText_2.text = ui.GetInfoText(24);
                break;
            case "m#mid":
                nowTypeNum = 1;
                infoText_2.text = ui.GetInfoText(25);
                break;
            case "m#out":
                nowTypeNum = 2;
                infoText_2.text = ui.GetInfoText(26);
                break;
        }

        for (int i = 0; i < 3; i++)
        {
            // The selected position gets the blackBox_3 background and the other two get
            // blackBox_2.
            if (i == nowTypeNum)
            {
                backImages[i].sprite = (Sprite)Resources.Load("UI/blackBox_3", typeof(Sprite));
            }
            else
            {
                backImages[i].sprite = (Sprite)Resources.Load("UI/blackBox_2", typeof(Sprite));
            }
        }

        makingList.Clear();
        for (int i = 0; i < dataSet.magicList.Count; i++)
        {
            // Contains is a substring test, so the tag may appear anywhere in the entry.
            if (dataSet.magicList[i].Contains(magicType))
            {
                makingList.Add(dataSet.magicList[i]);
            }
        }

        int magicListCount = makingList.Count;
        float offset = 0;
        // Up to five buttons are centred on startPosition, 130 apart: with 3 items offset is -130,
        // giving x of -130, 0 and 130. From six on they start at startPosition_2 and scroll: with
        // 8 items offset is -195 and x runs from -195 to 715.
        if (magicListCount < 6)
        {
            offset = -(65 * (magicListCount - 1));
        }
        else {
            offset = -(65 * (magicListCount - 5));
        }

        if (magicListCount > 0)
        {
            infoText_1.enabled = false;
        }
        else {
            infoText_1.enabled = true;

            // An empty middle list has its own message, while inner and outer share the other one.
            if (magicType == "m#mid")
            {
                infoText_1.text = ui.GetInfoText(22);
            }
            else {
                infoText_1.text = ui.GetInfoText(23);
            }
        }

        // The content width grows 130 per button past five, so 8 buttons give 750 + 390 = 1140.
        if (magicListCount > 5) {
            contentsPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(750 + 130 * (magicListCount - 5), 150);
        }
        else {
            contentsPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(750, 150);
        }

        // The list entries were passed to Destroy above; clearing drops the references before new
        // buttons are added.
        makingListButton.Clear();

        List<string> nowSlotMagicName = new List<string>();

        for (int i = 0; i < magicListCount; i++) {
            GameObject tempObj = null;
            if (magicListCount < 6)
            {
                tempObj = Instantiate(buttonSample, listButtonStartPos.transform.position, Quaternion.identity) as GameObject;
                tempObj.transform.SetParent(contentsPanel.transform);
                tempObj.GetComponent<RectTransform>().anchoredPosition = tempObj.GetComponent<RectTransform>().anchoredPosition + new Vector2(130 * i + offset, -9);
            }
            else {
                tempObj = Instantiate(buttonSample, listButtonStartPos2.transform.position, Quaternion.identity) as GameObject;
                tempObj.transform.SetParent(contentsPanel.transform);
                tempObj.GetComponent<RectTransform>().anchoredPosition = tempObj.GetComponent<RectTransform>().anchoredPosition + new Vector2(130 * i + offset,0);
            }
            tempObj.GetComponent<ButtonBasic>().targetObj = this.gameObject;
            tempObj.GetComponent<ButtonBasic>().functionName = "ShowMagicInfoPanel";
            tempObj.GetComponent<ButtonBasic>().stringMessage = makingList[i];
            tempObj.transform.Find("Image").GetComponent<Image>().sprite = (Sprite)Resources.Load("MagicPlan/magicCircle_" + makingList[i].Split('+')[0], typeof(Sprite));
            // Prefab scale is multiplied by ui.multiRatio, 1.2 and animationPanelRatio.
            tempObj.transform.localScale *= ui.multiRatio * 1.2f*animationPanelRatio;

            //자신이 이미 장착된 마법진인지 체크
            for (int j = 0; j < 3; j++)
            {
                // An enabled background marks a circle that is equipped in any slot, and the blue
                // ring marks one in the current slot. The first slot whose string contains the id
                // wins.
                if (dataSet.magicSlot[j].Contains(makingList[i]))
                {
                    tempObj.GetComponent<Image>().enabled = true;
                    nowSlotMagicName.Add(dataSet.magicSlot[j]);
                    if (j == nowSlotNum)
                    {
                        tempObj.GetComponent<Image>().sprite = (Sprite)Resources.Load("UI/targettingCircle_blue", typeof(Sprite));
                    }
                    break;
                }
            }

            makingListButton.Add(tempObj);
        }

    }

    /// <summary>
    /// The set button always sends the full id to SetMagic, while the remove button is wired only
    /// when the id is already in some slot.
    /// </summary>
    void ShowMagicInfoPanel(string id)
    {
        ui.CreateWindow("magicInfoPanel");
        GameObject targetPanel = ui.nowPanel;
        targetPanel.transform.Find("magicInfoPanel_sub/Image").GetComponent<Image>().sprite = (Sprite)Resources.Load("MagicPlan/magicCircle_" + id.Split('+')[0], typeof(Sprite));
        targetPanel.transform.Find("magicInfoPanel_sub/button_close").GetComponent<ButtonBasic>().targetObj = this.gameObject;
        targetPanel.transform.Find("magicInfoPanel_sub/button_set").GetComponent<ButtonBasic>().targetObj = this.gameObject;
        targetPanel.transform.Find("magicInfoPanel_sub/button_set").GetComponent<ButtonBasic>().functionName = "SetMagic";
        targetPanel.transform.Find("magicInfoPanel_sub/button_set").GetComponent<ButtonBasic>().stringMessage = id;

        bool seted = false;
        //선택했을 때 이미 슬롯에 장착 된 것인지 체크
        for (int i = 0; i < 3; i++)
        {
            if (dataSet.magicSlot[i].Contains(id))
            {
                // The "#slot" token in the text is replaced by that slot's name text.
                targetPanel.transform.Find("magicInfoPanel_sub/usingText").GetComponent<Text>().text = ui.GetInfoText(363).Replace("#slot", ui.GetInfoText(27 + i));
                seted = true;
                break;
            }
        }

        //이미 장착 된것 아니라면 버튼 잠시 비활성화
        if (!seted)
        {
            targetPanel.transform.Find("magicInfoPanel_sub/button_setOff").GetComponent<Button>().interactable = false;
        }
        else {
            targetPanel.transform.Find("magicInfoPanel_sub/button_setOff").GetComponent<ButtonBasic>().targetObj = this.gameObject;
            targetPanel.transform.Find("magicInfoPanel_sub/button_setOff").GetComponent<ButtonBasic>().functionName = "SetMagicOff";
            targetPanel.transform.Find("magicInfoPanel_sub/button_setOff").GetComponent<ButtonBasic>().stringMessage = id;
        }

        // From here on only the part before '+' is used to look up stats.
        id = id.Split('+')[0];

        Text magicInfoText = targetPanel.transform.Find("magicInfoPanel_sub/infoText").GetComponent<Text>();

        int num = 0;
        // Takes the last matching index, or 0 when none matches. The same index is then used on
        // magicStats, so the two lists must share order.
        for (int i = 0; i < dataSet.magicNameStats.Count; i++)
        {
            if (dataSet.magicNameStats[i].id == id)
            {
                num = i;
            }
        }

        string extendedExplain = ui.GetInfoText(5)+":";
        string mainText = string.Empty;
        // For fire, ice, thunder, recoverHP and none, power is "value,ratio", and "30,0.5" shows
        // 30 and 50%. For powerUp and saveMP, power is one number: 1.5 shows 50% and 0.75 shows
        // 25%.
        string[] mainTexts = dataSet.magicStats[num].power.Split(',');

        switch (dataSet.magicStats[num].prop)
        {
            case "fire":
                extendedExplain += ui.GetInfoText(7);
                mainText = ui.GetInfoText(131) + mainTexts[0] + "\n" + ui.GetInfoText(143) + float.Parse(mainTexts[1], CultureInfo.InvariantCulture)*100+ "%";
                break;
            case "ice":
                extendedExplain += ui.GetInfoText(8);
                mainText = ui.GetInfoText(131) + mainTexts[0] + "\n" + ui.GetInfoText(143) + float.Parse(mainTexts[1], CultureInfo.InvariantCulture) * 100 + "%";
                break;
            case "thunder":
                extendedExplain += ui.GetInfoText(9);
                mainText = ui.GetInfoText(131) + mainTexts[0] + "\n" + ui.GetInfoText(143) + float.Parse(mainTexts[1], CultureInfo.InvariantCulture) * 100 + "%";
                break;
            case "recoverHP":
                extendedExplain += ui.GetInfoText(129);
                mainText = ui.GetInfoText(130) + mainTexts[0] + "\n" + ui.GetInfoText(143) + float.Parse(mainTexts[1], CultureInfo.InvariantCulture) * 100 + "%";
                break;
            case "none":
                extendedExplain += ui.GetInfoText(132);
                mainText = ui.GetInfoText(131) + mainTexts[0] + "\n" + ui.GetInfoText(143) + float.Parse(mainTexts[1], CultureInfo.InvariantCulture) * 100 + "%";
                break;
            case "powerUp":
                extendedExplain += ui.GetInfoText(133);
                mainText = ui.GetInfoText(134) + ((float.Parse(dataSet.magicStats[num].power, CultureInfo.InvariantCulture) - 1) * 100) + "%";
                break;
            case "saveMP":
                extendedExplain += ui.GetInfoText(135);
                mainText = ui.GetInfoText(134) + ((1-float.Parse(dataSet.magicStats[num].power, CultureInfo.InvariantCulture)) * 100) + "%";
                break;
        }

        // For ids containing "mid" or "out", power must parse as a single number, because the
        // whole string is parsed here.
        if (id.Contains("mid"))
        {
            extendedExplain += ui.GetInfoText(421).Replace("#power",((float.Parse(dataSet.magicStats[num].power, CultureInfo.InvariantCulture) - 1) * 100).ToString());
        }
        else if (id.Contains("out")) {
            extendedExplain += ui.GetInfoText(422).Replace("#power", ((1 - float.Parse(dataSet.magicStats[num].power, CultureInfo.InvariantCulture)) * 100).ToString());
        }

        magicInfoText.text = "<" + dataSet.magicNameStats[num].name+">\n\n"+ dataSet.magicNameStats[num].explain + "\n\n"+ extendedExplain + "\n" + mainText;
    
        // Tutorial step after 122: locks the info window's close button and moves the sign to its
        // set button.
        if (dataSet.switchList[122] && !dataSet.switchList[123]) {
            GameObject.Find("magicInfoPanel_sub/button_close").GetComponent<Button>().interactable = false;

            if (GameObject.Find("signObj"))
            {
                Destroy(GameObject.Find("signObj").gameObject);
            }
            ui.SetUISign(GameObject.Find("magicInfoPanel_sub/button_set").gameObject);
            dataSet.switchList[123] = true;
        }
    }

    void SlotEffect() {
        slotEffectObj.GetComponent<Animator>().Play("slotEffect_bright");
    }

    void SetMagic(string id)
    {
        // The id is rejected if it is already in any slot, with a message naming that slot. It is
        // also rejected if neither the id nor the current slot contains "inn". So placing a "mid"
        // circle into ",," shows message 420, while an "inn" id always passes this second check.
        bool seted = true;
        for (int i = 0; i < 3; i++) {
            if (dataSet.magicSlot[i].Contains(id)) {
                ui.ShowInfoWindow(31, "#slot", ui.GetInfoText(27 + i));
                seted = false;
                break;
            }
        }

        if (!id.Contains("inn") && !dataSet.magicSlot[nowSlotNum].Contains("inn")) {
            ui.ShowInfoWindow(420);
            seted = false;
        }

        if (seted) { 
            ui.CloseNowWindow();
            dataSet.PlaySound("moonPowerCharged");
            SlotEffect();

            string[] magics = dataSet.magicSlot[nowSlotNum].Split(',');
            // The position comes from the current filter (nowTypeNum), not from the id itself.
            magics[nowTypeNum] = id;

            dataSet.magicSlot[nowSlotNum] = magics[0] + "," + magics[1] + "," + magics[2];

            string prop= string.Empty;
            // The last matching stat wins. With no match, prop stays empty and magicProp is left
            // as it was, and powerUp and saveMP also leave it unchanged.
            for (int i = 0; i < dataSet.magicStats.Count; i++) {
                if (dataSet.magicStats[i].ID == id.Split('+')[0]) {
                    prop = dataSet.magicStats[i].prop;
                }
            }

            switch (prop) {
                case "ice":
                    dataSet.magicProp[nowSlotNum] = 0;
                    break;
                case "fire":
                    dataSet.magicProp[nowSlotNum] = 1;
                    break;
                case "thunder":
                    dataSet.magicProp[nowSlotNum] = 2;
                    break;
                case "none":
                    dataSet.magicProp[nowSlotNum] = 3;
                    break;
                case "recoverHP":
                    dataSet.magicProp[nowSlotNum] = 4;
                    break;
            }

            SetMagicSlotStats(nowSlotNum);
            ShowInfo(nowSlotNum);
            SetButton(magicType);
        }

        // This runs whether or not the set was accepted. It locks the first two list buttons and
        // calls ShowTuto1 after two seconds.
        if (dataSet.switchList[123] && !dataSet.switchList[124])
        {
            if (GameObject.Find("signObj"))
            {
                Destroy(GameObject.Find("signObj").gameObject);
            }

            makingListButton[1].GetComponent<Button>().interactable = false;
            makingListButton[0].GetComponent<Button>().interactable = false;
            Invoke("ShowTuto1", 2f);
            dataSet.switchList[124] = true;
        }
    }

    void ShowTuto1() {
        GameObject.Find("tutorialEvent_afterSetSlot").SendMessage("StartEventDirectly");
        // The panel stays renamed to "magicPanelInst" until EndTuto restores "magicPanel" and
        // makes it ui.nowPanel again before closing it.
        this.gameObject.name = "magicPanelInst";
    }

    void EndTuto() {
        ui.nowPanel = this.gameObject;
        this.gameObject.name = "magicPanel";
        CloseWindow();
        ui.DiaryToto();
    }

    /// <summary>
    /// Finds the slot holding the id, where the last slot that contains it wins, and the position
    /// where an entry equals it exactly. Both default to 0 when nothing matches.
    /// </summary>
    void SetMagicOff(string id) {
        ui.CloseNowWindow();
        int targetSlotNum = 0;
        int typeNum = 0;

        //선택했을 때 이미 슬롯에 장착 된 것인지 체크
        for (int i = 0; i < dataSet.magicSlot.Count; i++)
        {
            if (dataSet.magicSlot[i].Contains(id))
            {
                targetSlotNum = i;
                string[] magics = dataSet.magicSlot[i].Split(',');
                
                for (int j = 0; j < magics.Length; j++) {
                    if (magics[j] == id)
                    {
                        typeNum = j;
                        break;
                    }
                }

            }
        }

        string[] targetMagics = dataSet.magicSlot[targetSlotNum].Split(',');

        // The inner circle cannot be removed while the middle or outer position is filled: for
        // "a,b," removing a shows message 137 and changes nothing.
        if ((typeNum == 0 && targetMagics[1].Length > 0) || (typeNum == 0 && targetMagics[2].Length > 0))
        {
            ui.ShowInfoWindow(137);
        }
        else {
            dataSet.PlaySound("moonPowerCharged");
            SlotEffect();

            targetMagics[typeNum] = string.Empty;

            dataSet.magicSlot[targetSlotNum] = targetMagics[0] + "," + targetMagics[1] + "," + targetMagics[2];

            // Removing the inner circle can only leave ",,", since the other two positions must
            // already be empty; prop goes back to 5 as in Reset.
            if (typeNum == 0)
            {
                dataSet.magicProp[targetSlotNum] = 5;
            }

            SetMagicSlotStats(targetSlotNum);
            // The refresh shows nowSlotNum, which can differ from the slot that was just edited.
            ShowInfo(nowSlotNum);
            SetButton(magicType);
        }
    }
}
