/*
 * In night mode, sets the texture at property textureID on this renderer's material instance once
 * at start.
 */
using UnityEngine;

public class NightModeTexture : MonoBehaviour {
	public Texture nightModeTexture;
	public string textureID;

	private DataSet dataSet;

	void Start () {
		dataSet = GameObject.Find ("SystemManager").GetComponent <DataSet>();
		if (dataSet.nightMode) {
			GetComponent<MeshRenderer> ().material.SetTexture (textureID,nightModeTexture);
		}
	}
}
