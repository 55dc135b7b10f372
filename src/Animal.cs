/*
 * Controls a wild animal that runs from the player, walks back home and is caught when the player
 * gets close. Nothing happens for the first second. After that, the first LateUpdate builds its
 * collider, kinematic Rigidbody and NavMeshAgent and looks up shared systems, and later frames run
 * a set of flag-driven states. Invoke timers chain the steps: fleeing arms a stop check, a
 * finished flee arms a return-home timer, and a catch plays sounds, grants itemID and finally
 * disables the component.
 */
using System;
using UnityEngine;

public class Animal : MonoBehaviour
{
    private GameObject playerObj;

    public string itemID;
    DataSet dataSet;
    UIOperator ui;
    PlayControl play;
    EventOperator eventOperator;
    NavMeshAgent agent;

    /// <summary>
    /// setting marks setup as done, dying blocks every later state, running covers a flee in
    /// progress, and movingChecking lets the flee's arrival check start.
    /// </summary>
    private bool setting, dying, running, movingChecking;
    private float dist;

    private bool emotionSet;

    Vector3 iniPos;

    /// <summary>
    /// reseting covers a walk home and checkRePosition arms its arrival check. resetTiming allows a
    /// walk home to begin, and only ResetTime sets it, so the animal walks home only after a flee
    /// has ended.
    /// </summary>
    bool reseting;
    bool checkRePosition;

    bool resetTiming;

    Player player;
    public bool swim;

    bool acting;
    // Use this for initialization
    void Start()
    {
        Invoke("Act", 1.0f);

    }

    void Act()
    {
        acting = true;
    }
    /// <summary>
    /// Catch sequence: the hit sound plays now, the death sound at 0.35 s and the item popup at 1
    /// s. One unit of itemID is added right away and the agent is halted.
    /// </summary>
    void DieAndGive()
    {
        dying = true;
        Invoke("DieSound", 0.35f);
        dataSet.PlaySound("lightPunch");
        Invoke("ItemMiniPop", 1.0f);
        Animate("lose");
        dataSet.AddItem(itemID, 1);
        agent.speed = 0;

    }
    /// <summary>
    /// Death without a reward: it clears the return-home flags and turns off the collider, then
    /// plays the hit sound and the lose animation 0.3 s later.
    /// </summary>
    void Die()
    {
        resetTiming = false;
        reseting = false;
        checkRePosition = false;
        dying = true;
        agent.speed = 0.2f;
        GetComponent<CapsuleCollider>().enabled = false;
        Invoke("DieSound", 0.35f);
        Invoke("Die2", 0.3f);

    }
    void Die2()
    {
        dataSet.PlaySound("lightPunch");
        Animate("lose");
        agent.speed = 0;
    }

    void DieSound()
    {
        dataSet.PlaySound(GetComponent<Obj_basic>().dieSound);
    }
    void ItemMiniPop()
    {
        dataSet.PlaySound("getSound_1");
        ui.ItemMiniPop(gameObject, itemID);

        //beginner
        if (!dataSet.switchList[(int)DataSet.SwitchList.beginner_ok])
        {
            if (GameObject.Find("SystemManager").GetComponent<EventOperator>().CheckItem("RuaLeaf+2,rabitMeat+1"))
            {
                Instantiate(Resources.Load("MapPrefs/tuto1") as GameObject, playerObj.transform.position, Quaternion.identity);
            }
        }
        // Disabling the component stops LateUpdate for good once the catch has finished.
        GetComponent<Animal>().enabled = false;

    }

    void SetRunPoint()
    {
        // The target lies 2 units straight away from the player, e.g. player at the origin and
        // animal at (3,0,0) give (5,0,0).
        agent.destination = transform.position + (transform.position - playerObj.transform.position).normalized * 2f;
    }

    void MovingCheck()
    {
        movingChecking = true;
    }


    void EmotionOk()
    {
        emotionSet = false;
    }

    void RePositionSet()
    {
        checkRePosition = true;
    }
    void ResetTime()
    {
        // Skipped if another flee has started during the 2 s wait.
        if (!running)
        {
            resetTiming = true;
        }
    }
    void LateUpdate()
    {
        if (acting)
        {
            if (resetTiming)
            {
                if (!running)
                {
                    if (!reseting)
                    {
                        if (setting)
                        {
                            if (playerObj)
                            {

                                if (!dying)
                                {
                                    if (!eventOperator.eventOperating)
                                    {
                                        // The animal walks home only when it is more than 2 units
                                        // from its start point and the player is over 4 units
                                        // away.
                                        if (Vector3.Distance(iniPos, transform.position) > 2f)
                                        {
                                            if (Vector3.Distance(playerObj.transform.position, transform.position) > 4f)
                                            {
                                                reseting = true;
                                                agent.SetDestination(iniPos);
                                                Animate("run");
                                                // Arrival is tested only from 0.1 s later, not in
                                                // the same frame the destination is set.
                                                Invoke("RePositionSet", 0.1f);
                                            }
                                        }

                                    }

                                }

                            }
                        }
                    }
                }
            }
            if (checkRePosition)
            {
                // An exact zero remaining distance counts as arrival.
                if (agent.remainingDistance == 0f)
                {
                    reseting = false;
                    Animate("idle");
                    checkRePosition = false;
                }
            }
            if (running)
            {
                if (movingChecking)
                {
                    if (playerObj)
                    {
                        if (agent.remainingDistance == 0f)
                        {
                            if (agent.speed > 0)
                            {
                                Animate("idle");
                            }
                            // The animal faces the player on the yaw axis only; pitch and roll are
                            // zeroed on the next line.
                            transform.LookAt(playerObj.transform.position);
                            transform.rotation = Quaternion.Euler(0f, transform.rotation.eulerAngles.y, 0f);
                            running = false;
                            movingChecking = false;
                            reseting = false;
                            checkRePosition = false;
                            resetTiming = false;
                            // A walk home may begin 2 s after a flee ends.
                            Invoke("ResetTime", 2f);
                        }

                    }
                }

            }
            if (setting)
            {
                if (!dying)
                {
                    if (!dataSet.lose)
                    {
                        if (!eventOperator.eventOperating)
                        {
                            if (playerObj)
                            {
                                // dist keeps its previous value when the player object is missing.
                                dist = Vector3.Distance(playerObj.transform.position, transform.position);
                            }
                            // Within 1 unit the animal is caught. dying is set at once, which
                            // stops this branch and fleeing. On foot, the player turns and attacks
                            // and the reward follows 0.5 s later; when riding, the reward comes
                            // immediately.
                            if (dist < 1f)
                            {
                                resetTiming = false;
                                reseting = false;
                                checkRePosition = false;
                                dying = true;
                                agent.speed = 0.2f;

                                if (!player.ridingMode)
                                {
                                    playerObj.transform.LookAt(transform.position);
                                    playerObj.transform.rotation = Quaternion.Euler(0f, playerObj.transform.rotation.eulerAngles.y, 0f);

                                    play.AttackMotion();
                                    Invoke("DieAndGive", 0.5f);

                                }
                                else
                                {
                                    DieAndGive();
                                }

                                GetComponent<CapsuleCollider>().enabled = false;

                            }
                            if (!running)
                            {
                                if (!dying)
                                {
                                    // Within 3 units an idle animal flees and cancels any walk
                                    // home; the surprise emotion shows at most once every 3 s.
                                    if (dist < 3f)
                                    {
                                        resetTiming = false;
                                        reseting = false;
                                        checkRePosition = false;
                                        Animate("run");
                                        if (!emotionSet)
                                        {
                                            ui.CallFastEmotion(gameObject.name, "Surprised");
                                            emotionSet = true;
                                            Invoke("EmotionOk", 3.0f);

                                        }

                                        SetRunPoint();
                                        // running is set now, but the arrival check waits 0.1 s.
                                        Invoke("MovingCheck", 0.1f);
                                        running = true;

                                    }
                                }

                            }
                        }

                    }

                }

            }
            // Setup runs after the state blocks, so the first acting frame only builds components
            // and the state logic starts on the next frame.
            if (!setting)
            {
                gameObject.AddComponent<CapsuleCollider>();
                GetComponent<CapsuleCollider>().radius = 0.3f;
                GetComponent<CapsuleCollider>().height = 1f;
                if (!swim)
                {
                    gameObject.tag = "Animal";
                }
                else
                {
                    gameObject.tag = "SeaAnimal";
                }
                gameObject.AddComponent<Rigidbody>();
                GetComponent<Rigidbody>().useGravity = false;
                GetComponent<Rigidbody>().isKinematic = true;

                // An existing agent keeps its own settings; only a newly added one gets these
                // values.
                if (gameObject.GetComponent<NavMeshAgent>() == null)
                {
                    gameObject.AddComponent<NavMeshAgent>();
                    agent = GetComponent<NavMeshAgent>();
                    agent.radius = 0.5f;
                    agent.speed = 2.5f;
                    agent.angularSpeed = 3000f;
                    agent.height = 0.5f;
                }
                else
                {
                    agent = GetComponent<NavMeshAgent>();
                }
                if (GetComponent<Animation>())
                {
                    GetComponent<Animation>()["run"].speed = 1.4f;
                }
                GameObject go = GameObject.Find("SystemManager").gameObject;
                eventOperator = go.GetComponent<EventOperator>();
                dataSet = go.GetComponent<DataSet>();
                ui = go.GetComponent<UIOperator>();
                play = GameObject.Find("playUI").GetComponent<PlayControl>();
                playerObj = eventOperator.playerObj;

                player = playerObj.GetComponent<Player>();

                transform.rotation = Quaternion.Euler(0f, UnityEngine.Random.RandomRange(0, 360), 0f);
                iniPos = transform.position;
                // The name is built from the floored tenths of x and z, e.g. (1.23, y, -4.56)
                // gives "animal_12-46".
                gameObject.name = "animal_" + Mathf.Floor(transform.position.x * 10) + Mathf.Floor(transform.position.z * 10);
                setting = true;
            }
        }
    }

    /// <summary>
    /// Plays a legacy Animation clip when that component exists, otherwise an Animator state of the
    /// same name.
    /// </summary>
    void Animate(string s)
    {
        if (GetComponent<Animation>())
        {
            GetComponent<Animation>().Play(s);
        }
        else
        {
            GetComponent<Animator>().Play(s);
        }
    }
}
