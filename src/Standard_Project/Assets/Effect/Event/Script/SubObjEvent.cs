/*
 * Handles effects on this object. ChangeTexture sets the main texture on a mesh. SetEffect spawns
 * an Effect prefab as a child and keeps it so DestroyEffect or EffectOff can act on it later.
 */
using UnityEngine;

public class SubObjEvent : MonoBehaviour
{
    public GameObject[] mats;
    public Texture[] textures;
    GameObject effect;


    void ChangeTexture(string s)
    {
        // The argument is "meshIndex,textureIndex", e.g. "2,0" puts textures[0] on mats[2]; a
        // SkinnedMeshRenderer is used before a MeshRenderer.
        string[] worked = s.Split(',');
        if (mats[int.Parse(worked[0])].GetComponent<SkinnedMeshRenderer>())
        {
            mats[int.Parse(worked[0])].GetComponent<SkinnedMeshRenderer>().material.SetTexture("_MainTex", textures[int.Parse(worked[1])]);
        }
        else
        {
            mats[int.Parse(worked[0])].GetComponent<MeshRenderer>().material.SetTexture("_MainTex", textures[int.Parse(worked[1])]);
        }
    }

    void SetEffect(string s)
    {

        effect = Instantiate(Resources.Load("Effect/" + s) as GameObject, transform.position, Quaternion.identity) as GameObject;
        effect.transform.SetParent(transform);
    }

    void DestroyEffect()
    {
        Destroy(effect);
    }

    void EffectOff()
    {
        effect.SendMessage("PutOffEffect");
    }
}
