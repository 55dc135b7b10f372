/*
 * Animates a row of up to six turn-order icons along a horizontal bar, placing each by its value
 * in the battle system's agtList. SetStart measures the bar and hides unused slots. SetBar then
 * picks the highest and lowest entries, hides negative ones and starts a motion window of at most
 * one second. Update slides the highest icon to the right end and spreads the others in proportion
 * between a baseline and that top value. Indices in agtList line up with indices in imageList
 * throughout.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AgtPanel : MonoBehaviour
{
    public RectTransform startPoint;
    public RectTransform actPoint;

    private float maxX;
    private float minX;
    private float lineLength;
    /// <summary>
    /// Index whose value was last latched as the baseline; it starts at -1 so the first comparison
    /// in Update always differs.
    /// </summary>
    private int minObjNum = -1;

    [SerializeField]
    public List<GameObject> imageList = new List<GameObject>();

    public BattleSystem bs;

    /// <summary>
    /// True while icons are moving: SetBar sets it, and StopAgting clears it after one second, or
    /// Update clears it once every icon has settled.
    /// </summary>
    public bool agting = false;

    //agt系数最高和最低的obj动画。[min是刚实现差距的时候设定的最小值。]
    private int maxAGT = 0;
    private int minAGT = 0;
    private float minOriAGT = 0;
    private float oldMinAgt = 0;
    /// <summary>
    /// Stops the baseline from being latched again within one motion window.
    /// </summary>
    private bool minSetting = false;

    //截取初始值，与终止值，以及线条长度 末尾。
    public void SetStart()
    {
        minX = startPoint.anchoredPosition.x;
        maxX = actPoint.anchoredPosition.x;
        lineLength = maxX - minX;
        // Slots from agtList.Count up to index 5 get alpha 0, e.g. three entries hide slots 3, 4
        // and 5, so imageList needs six entries.
        for (int i = bs.agtList.Count; i < 6; i++)
        {
            imageList[i].GetComponent<CanvasGroup>().alpha = 0;
        }

        SetBar();
    }
    public void SetBar()
    {
        SetMaxAgt();

        SetMinAgt();
        CheckDestroy();

        agting = true;
        // The one-second timer ends the motion even if some icon is still travelling.
        Invoke("StopAgting", 1.0f);
    }
    private void StopAgting()
    {
        agting = false;
        minSetting = false;

    }
    //agt系数最大的图标会闪烁变大
    void Update()
    {
        if (agting)
        {
            //图标闪烁到开始位置的标志位
            bool agtOk = true;
            //逐个处理每步进行时的图标动作，如果该图标的位置已经到达了目标点，进行下一张图标处理。
            for (int i = 0; i < bs.agtList.Count; i++)
            {
                //图标还没标记为销毁状态才进行处理 
                if (bs.agtList[i] > 0)
                {
                    //系数最高的图标动作
                    if (i == maxAGT)
                    {
                        //还没到最大点的话就到根据其间隔来进行移动,

                        if (imageList[i].GetComponent<RectTransform>().anchoredPosition.x < maxX) //移动到管控区
                        {

                            agtOk = false;
                            imageList[i].transform.localScale = new Vector3(1f, 1f, 1f);

                            imageList[i].transform.SetAsLastSibling();

                            // Each frame closes four times deltaTime of the remaining gap plus one
                            // unit, so the icon slows down yet still crosses maxX, where the else
                            // branch snaps it in place.
                            imageList[i].GetComponent<RectTransform>().anchoredPosition += new Vector2((maxX - imageList[i].GetComponent<RectTransform>().anchoredPosition.x) * Time.deltaTime * 4f + 1f, 0f);

                        }
                        else  //已经到达最大点的话就保持固定在该点
                        {

                            imageList[i].GetComponent<RectTransform>().anchoredPosition = actPoint.anchoredPosition;
                        }

                    }
                    //还没到达最大连接点的话，根据连接点图标位置调整，
                    else
                    {
                        //如果不是最大值的话，到达适当的位置（通过系数间隔进行比例化）。
                        //当图标位置在最大和最小范围内的时候（比最小大，比最大小），调整图标的位置

                        float oriAGT = 0;

                        // With more than two entries the baseline is the lowest positive value,
                        // latched only when the lowest index has changed; with two or fewer
                        // entries it stays 0.
                        if (bs.agtList.Count > 2)
                        {
                            if (minAGT != minObjNum && !minSetting)
                            {
                                oldMinAgt = bs.agtList[minAGT];
                                minObjNum = minAGT;
                                minSetting = true;
                            }
                            oriAGT = oldMinAgt;
                        }
                        // Offset from the bar start, e.g. lineLength 400, top 100, baseline 20 and
                        // value 60 give 400*40/80 = 200. When the top equals the baseline the icon
                        // sits at the full length, which avoids a division by zero.
                        float actScale = bs.agtList[maxAGT] == oriAGT ? lineLength : lineLength * (bs.agtList[i] - oriAGT) / (bs.agtList[maxAGT] - oriAGT);

                        RectTransform nowRecT = imageList[i].GetComponent<RectTransform>();
                        //当该图标RectTransform.x与应该的位置坐标有误差时，进行移动。
                        if (Mathf.Abs(nowRecT.anchoredPosition.x - (minX + actScale)) > 2)
                        {

                            imageList[i].transform.localScale = new Vector3(0.72f, 0.72f, 0.72f);
                            float dist = minX + actScale - nowRecT.anchoredPosition.x;
                            if (Mathf.Abs(dist) > 5)
                            {
                                //到达图标	应该的位置，截取图标的.RectTransform.anchor进行移动到适当位置。
                                nowRecT.anchoredPosition += new Vector2(dist * Time.deltaTime * 4f + 1, 0f);
                                agtOk = false;
                            }
                            else
                            {
                                nowRecT.anchoredPosition = startPoint.anchoredPosition + new Vector2(actScale, 0); //Vector2控制Ｘ轴的偏移量（RectTransform对比起始条件偏移-＞图标的位置偏移的方向．） 
                            }
                        }
                        else
                        {
                            //到达图标应该的位置时，设定图标的位置座标到目标点。（起始条件钢ＯK）
                            //这里的位置坐标 是相对位置。 
                            nowRecT.anchoredPosition = startPoint.anchoredPosition + new Vector2(actScale, 0);//Vector2控制Ｘ轴的偏移量（RectTransform对比起始条件偏移-＞图标的位置偏移的方向．） 
                        }

                    }

                }
            }
            // agtOk stays true only if no icon needed easing this frame, so the motion stops early
            // once everything is in place.
            if (agtOk)
            {

                minSetting = false;
                agting = false;
            }
        }
    }
    //一部分图标已经销毁时的处理
    private void CheckDestroy()
    {
        for (int i = 0; i < bs.agtList.Count; i++)
        {
            // Negative values mark removed icons, which are hidden; a value of exactly 0 is
            // neither hidden here nor moved in Update.
            if (bs.agtList[i] < 0)
            {
                imageList[i].GetComponent<CanvasGroup>().alpha = 0;
            }
        }
    }
    //寻找系数最高的图标
    private void SetMaxAgt()
    {
        int max = 0;
        for (int i = 1; i < bs.agtList.Count; i++)
        {
            // The strict comparison keeps the earliest index on ties, e.g. {5, 9, 9} gives 1.
            if (bs.agtList[max] < bs.agtList[i])
            {
                max = i;

            }

        }
        maxAGT = max;
    }
    //寻找系数最低的图标
    private void SetMinAgt()
    {
        int min = 0;
        for (int i = 1; i < bs.agtList.Count; i++)
        {
            // Only positive entries can become the minimum, and >= moves ties to the later index,
            // e.g. {-1, 4, 4} gives 2. If no later entry is positive, index 0 is kept whatever its
            // value.
            if (bs.agtList[i] > 0)
            {
                if (bs.agtList[min] < 0)
                {
                    min = i;
                }
                else if (bs.agtList[min] >= bs.agtList[i])
                {
                    min = i;

                }

            }

        }
        minAGT = min;
    }
}
