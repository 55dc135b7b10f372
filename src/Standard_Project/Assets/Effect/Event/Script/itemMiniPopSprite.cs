/*
 * Keeps a UI popup over a world object. Outside uiMode, each Update projects seeTarget through
 * ui.mainCamera and places the parent there. seeTarget is the talkPoint of an Obj_basic target,
 * else the target itself. The popup hides with alpha 0 when the player is more than 5 units from
 * targetObj, or when seeOutEvent is set and an event is running. It destroys itself once seeTarget
 * is gone. In uiMode it just follows targetObj's world position.
 */
using UnityEngine;

public class itemMiniPopSprite : MonoBehaviour
{
    public GameObject targetObj;
    public UIOperator ui;
    public Transform backUI, posBack;
    GameObject seeTarget;
    public bool uiMode;
    public float fast;
    public bool noArrange;
    public GameObject playerObj;
    CanvasGroup cg;
    EventOperator eo;
    public bool seeOutEvent;
    public bool animalSign;

    // Use this for initialization
    void Start()
    {
        cg = GetComponent<CanvasGroup>();
        if (targetObj.GetComponent<Obj_basic>())
            seeTarget = targetObj.GetComponent<Obj_basic>().talkPoint;
        else
            seeTarget = targetObj;

        if (fast != 0)
            GetComponent<Animator>().speed = fast;

        eo = GameObject.Find("SystemManager").GetComponent<EventOperator>();

    }

    void ResetAnimal()
    {
        // Forwards ResetAnimal to the player only when no event is running.
        if (!eo.eventOperating)
            eo.playerObj.SendMessage("ResetAnimal");
    }

    // Update is called once per frame
    void Update()
    {
        if (!uiMode)
        {
            if (seeTarget)
            {
                bool working = true;
                if (seeOutEvent && eo.eventOperating) working = false;

                if (working)
                {
                    bool goOn = true;

                    // With no playerObj the popup is always positioned and cg.alpha is left as it
                    // was.
                    if (playerObj)
                    {
                        if (Vector3.Distance(playerObj.transform.position, targetObj.transform.position) > 5)
                        {
                            goOn = false;
                        }
                        else
                            cg.alpha = 1;
                    }

                    if (goOn)
                    {
                        transform.parent.SetParent(null);
                        transform.parent.GetComponent<RectTransform>().anchoredPosition = ui.mainCamera.WorldToScreenPoint(seeTarget.transform.position);
                        transform.parent.SetParent(backUI);
                        // Unless noArrange is set, becoming the first sibling draws this popup
                        // behind the others under backUI.
                        if (!noArrange)
                            transform.parent.transform.SetAsFirstSibling();
                    }
                    else
                        cg.alpha = 0;
                }
                else { cg.alpha = 0; }
            }
            else
            {
                Destroy(gameObject);
            }
        }
        else if (targetObj)
        {
            transform.position = targetObj.transform.position;
        }
    }
}
