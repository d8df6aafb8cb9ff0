/// <summary>
/// Reskins the dungeon's wall and floor sprites and starts ambience and music to match the concept
/// of the selected dungeon. Start finds five child sprites by fixed child names. It reads the
/// concept from CTables.dungeonTable as an index into the prefix array, and each sprite or sound
/// name is that prefix plus a suffix, built in one reused StringBuilder. Ambience and background
/// music start only when CDungeonProcessData.isOnceBGM is false.
/// </summary>
public class CDungeonBGChange : UnityEngine.MonoBehaviour {
    private UISprite leftTopSprite;
    private UISprite rightTopSprite;
    private UISprite bottomSprite;
    private UISprite leftSprite;
    private UISprite rightSprite;

    private int type;
    /// <summary>
    /// Indexed by the dungeon concept. A concept outside 0 to 6 makes the first lookup throw
    /// IndexOutOfRangeException.
    /// </summary>
    private readonly string[] Sprite_First_Name = new string[] { "underremain_", "volcano_", "desert_", "forest_", "inwarter_", "cave_", "snow_" };
    private System.Text.StringBuilder builder = new System.Text.StringBuilder(20);

    private void Start() {
        leftTopSprite = transform.Find("_Wall_LeftTop").GetComponentInChildren<UISprite>();
		rightTopSprite = transform.Find("_Wall_RightTop").GetComponentInChildren<UISprite>();
		bottomSprite = transform.Find("Wall_Bottom").GetComponentInChildren<UISprite>();
		leftSprite = transform.Find("Wall_Left").GetComponentInChildren<UISprite>();
		rightSprite = transform.Find("Wall_Right").GetComponentInChildren<UISprite>();

		// Convert.ToInt32 requires the concept to hold an integer value. For example, concept 1
		// selects the prefix "volcano_".
		type = System.Convert.ToInt32(CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].concept);

		ChangeSpriteAtlas();
		if (!CDungeonProcessData.Instance.isOnceBGM) {
		    ChangeAmbience();
		    ChangeBGM();
		}
    }

    private void ChangeSpriteAtlas() {
        // The shared builder is cleared before each name so the previous name does not prefix the
        // next. With type 1 the names are volcano_ji_boong, volcano_ground and volcano_wall.
        builder.Remove(0, builder.Length);
        builder.Append(Sprite_First_Name[type]);
        builder.Append("ji_boong");
        leftTopSprite.spriteName = builder.ToString();
        rightTopSprite.spriteName = builder.ToString();

        builder.Remove(0, builder.Length);
        builder.Append(Sprite_First_Name[type]);
        builder.Append("ground");
        bottomSprite.spriteName = builder.ToString();

        builder.Remove(0, builder.Length);
        builder.Append(Sprite_First_Name[type]);
        builder.Append("wall");
        leftSprite.spriteName = builder.ToString();
        rightSprite.spriteName = builder.ToString();
    }

    private void ChangeAmbience() {
        builder.Remove(0, builder.Length);
        builder.Append(Sprite_First_Name[type]);
        builder.Append("amb");
        CSoundManager.Instance.Play(builder.ToString());
	}

    private void ChangeBGM() {
        builder.Remove(0, builder.Length);
        builder.Append("dungeon_");
        // The music name wraps the prefix, so type 1 plays dungeon_volcano_BGM.
        builder.Append(Sprite_First_Name[type]);
        builder.Append("BGM");
        CSoundManager.Instance.Play(builder.ToString());
        CDungeonProcessData.Instance.isOnceBGM = false;
    }
}
