/*
 * At Start, sets the Animator speed when animatorSpeed is positive. It then sets each legacy
 * Animation state named in animationList to the speed at the same index of speedList. Finally it
 * plays startAnimation if one is given, preferring an Animator over a legacy Animation.
 */
using UnityEngine;

public class SetAnimation : MonoBehaviour
{

    public float animatorSpeed;
    public string[] animationList;
    public float[] speedList;
    public string startAnimation;

    // Use this for initialization
    void Start()
    {
        // 애니메이션 스피드 조절(애니메이터)
        if (animatorSpeed > 0)
        {
            GetComponent<Animator>().speed = animatorSpeed;
        }

        // 애니메이션 스피드 조절(레거시)
        for (int n = 0; n < animationList.Length; n++)
        {
            GetComponent<Animation>()[animationList[n]].speed = speedList[n];
        }

        // 최초 실행될 애니가 있을경우 실행
        if (startAnimation != null && startAnimation.Length > 0)
        {
            if (GetComponent<Animator>())
                GetComponent<Animator>().Play(startAnimation);
            else
                GetComponent<Animation>().Play(startAnimation);
        }
    }

}
