/*
 * Plays a three-frame lightning flipbook on LightningAni by loading each texture from Resources
 * and swapping it in after each 0.05-second delay. After the last frame it fades the material's
 * alpha by one unit per second.
 */
using UnityEngine;

public class CBoxAnimation : MonoBehaviour {
	
	public GameObject LightningAni;

	private int aniIndex = 0;
	private float sumTime = 0;
	private readonly float DELAY_TIME = 0.05f;

	private string[] animationFileNames = new string[] {
		"lightning_ani01",
		"lightning_ani02",
		"lightning_ani03"
	};
	
	private Color color	= Color.white;
	
	// Update is called once per frame
	private void Update () {
		// Alpha starts at 1 and reaches 0 after about one second.
		if(aniIndex >= animationFileNames.Length) {
			color.a -= Time.deltaTime;
			LightningAni.renderer.material.color = color;
			return;
		}
		
		sumTime += Time.deltaTime;
		if(sumTime > DELAY_TIME) {
			string filename	= string.Format("Single/CardBattle_Lightning/{0}", animationFileNames[aniIndex]);
			
			LightningAni.renderer.material.SetTexture(
				"_MainTex", (Texture)Resources.Load(filename)
			);
			aniIndex ++;
			// The counter is reset to zero, so any time past the delay is dropped.
			sumTime = 0;
		}
	}
}
