/// <summary>
/// Shows a dungeon chest sprite and plays a timed opening that reveals the chest's contents as
/// text. ChestImageCreate hides the result object and picks the closed sprite for the chest type.
/// ChestStartPopUp runs a coroutine that waits half a second and swaps to the matching open sprite
/// with a sound, plus an effect for the better box. After another half second it plays a success or
/// failure sound, shows the result label with a scale tween, and reverses the tween after the
/// tween's duration plus one second.
/// </summary>
public class CDungeonChest : UnityEngine.MonoBehaviour {
    public UnityEngine.GameObject ChestObj;
    public UISprite Object_Sprite;
    public UnityEngine.GameObject chest_pop_eff;

    private void Start () {

    }
	
	private void Update () {

    }
    public void ChestImageCreate(int type) {
        ChestObj.SetActiveRecursively(false);
        // Only types 2 and 4 change the sprite. Any other type keeps whatever sprite was set last.
        if (type == 2 && Object_Sprite.spriteName != "discovery_pop_box")
            Object_Sprite.spriteName = "discovery_pop_box";        
        if (type == 4 && Object_Sprite.spriteName != "discovery_pop_betterbox")
            Object_Sprite.spriteName = "discovery_pop_betterbox";       
    }
    public void ChestStartPopUp(string chestString) {
        StartCoroutine(ChestResultPanel(chestString));
    }
    private System.Collections.IEnumerator ChestResultPanel(string chestString) {
        ChestObj.SetActiveRecursively(false);
        ChestObj.GetComponent<TweenScale>().enabled = false;

        yield return new UnityEngine.WaitForSeconds(0.5f);

        // The open sprite is chosen from the current sprite name, so ChestImageCreate must run
        // first for a better box to open as one. Any other name opens as a normal box.
        if (Object_Sprite.spriteName == "discovery_pop_betterbox") {
            Object_Sprite.spriteName = "discovery_pop_betterbox_open";
            UnityEngine.Object.Instantiate(chest_pop_eff);
            CSoundManager.Instance.PlayOneShot("OpenRare");
        } else {
            Object_Sprite.spriteName = "discovery_pop_box_open";
            CSoundManager.Instance.PlayOneShot("OpenNormal");
        }

        yield return new UnityEngine.WaitForSeconds(0.5f);

        // The text is compared with the localized empty-chest string, which is what
        // CDungeonProcessData's chest-string builders return when a chest holds nothing.
        if (chestString.Equals(Localization.instance.Get("empty_chest")))
            CSoundManager.Instance.PlayOneShot("Chest_Fail");
        else
            CSoundManager.Instance.PlayOneShot("Chest_Succes");

        ChestObj.SetActiveRecursively(true);
        ChestObj.GetComponentInChildren<UILabel>().text = chestString;
        ChestObj.GetComponent<TweenScale>().enabled = true;
        ChestObj.GetComponent<TweenScale>().Play(true);

        // The result stays on screen for the tween's duration plus one second before the tween
        // plays in reverse.
        yield return new UnityEngine.WaitForSeconds(ChestObj.GetComponent<TweenScale>().duration + 1);
        ChestObj.GetComponent<TweenScale>().Play(false);

    }
}
