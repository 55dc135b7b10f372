/*
 * Places animals, spawned as Enemy prefabs from Resources, onto the spawn points in pointList.
 * SetList runs 0.2 seconds after Start and spawns one animal for each name in dataSet.animalList
 * except nowAnimalName and blackJoe, each on a random free point. animalList and registeredPosList
 * are kept parallel, so entry n of one pairs with entry n of the other. AddPat spawns a named
 * animal on the first point not yet registered, and SummonPat removes the first animal with a
 * given name together with its point.
 */
using System.Collections.Generic;
using UnityEngine;

public class SetAnimalOnField : MonoBehaviour
{
    private DataSet dataSet;
    public List<GameObject> pointList = new List<GameObject>();
    private List<GameObject> animalList = new List<GameObject>();
    /// <summary>
    /// Spawn point held by the animal at the same index of animalList; a point listed here counts
    /// as taken.
    /// </summary>
    private List<GameObject> registeredPosList = new List<GameObject>();

    void Start()
    {
        dataSet = GameObject.Find("SystemManager").GetComponent<DataSet>();
        Invoke("SetList", 0.2f);
    }

    void SummonPat(string targetName)
    {
        for (int n = 0; n < animalList.Count; n++)
        {
            if (animalList[n].name == targetName)
            {
                // Destroy only takes effect at the end of the frame, so renaming first stops
                // lookups by the old name from matching it in the meantime.
                animalList[n].name = "trash";
                Destroy(animalList[n]);

                animalList.RemoveAt(n);
                registeredPosList.RemoveAt(n);
                break;
            }
        }
    }

    void AddPat(string targetName)
    {
        bool addOK;
        for (int n = 0; n < pointList.Count; n++)
        {
            addOK = true;
            for (int m = 0; m < registeredPosList.Count; m++)
            {
                if (pointList[n] == registeredPosList[m]) addOK = false;
            }

            // If every point is already registered, the loop ends without spawning anything.
            if (addOK)
            {
                GameObject g = Instantiate(Resources.Load("Enemy/" + targetName) as GameObject, pointList[n].transform.position, Quaternion.EulerAngles(0, Random.Range(0, 360), 0)) as GameObject;
                g.name = targetName;
                if (g.GetComponent<NavMeshAgent>() == null)
                {
                    g.AddComponent<NavMeshAgent>();
                    // 적이 벽에 몸빵하는 현상 방지
                    g.GetComponent<NavMeshAgent>().radius = 0.01f;
                }

                registeredPosList.Add(pointList[n]);
                animalList.Add(g);
                addOK = true;
                break;
            }
        }
    }

    void SetList()
    {
        List<GameObject> tempPosList = new List<GameObject>();
        for (int n = 0; n < pointList.Count; n++)
        {
            tempPosList.Add(pointList[n]);
        }

        int angleOver = 0;
        for (int n = 0; n < dataSet.animalList.Count; n++)
        {
            if (dataSet.animalList[n] != dataSet.nowAnimalName && dataSet.animalList[n] != "blackJoe")
            {

                // Picking from tempPosList and removing the pick below keeps each point used at
                // most once.
                int where = Random.Range(0, tempPosList.Count);
                GameObject g = Instantiate(Resources.Load("Enemy/" + dataSet.animalList[n]) as GameObject, tempPosList[where].transform.position, Quaternion.EulerAngles(0, Random.Range(0, 360) + angleOver, 0)) as GameObject;
                g.name = dataSet.animalList[n];
                if (g.GetComponent<NavMeshAgent>() == null)
                {
                    g.AddComponent<NavMeshAgent>();
                    // 적이 벽에 몸빵하는 현상 방지
                    g.GetComponent<NavMeshAgent>().radius = 0.01f;
                }

                registeredPosList.Add(tempPosList[where]);
                animalList.Add(g);

                tempPosList.RemoveAt(where);
                // Random.RandomRange on ints excludes its upper bound, so each spawn adds 25 to 49
                // to the yaw offset passed to Quaternion.EulerAngles.
                angleOver += (25 + Random.RandomRange(0, 25));
            }
        }

    }
}
