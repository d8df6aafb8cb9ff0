/// <summary>
/// Sets up the dungeon end popup as either a give-up warning or a failure notice each time it is
/// enabled, chosen by CDungeonProcessData.is_giveUpCheck. The two branches switch on opposite child
/// panels and swap the title and text sprites. Only the failure branch fills the label, with the
/// dungeon's continue fee followed by the localized star word.
/// </summary>
public class CDungeonPopupType : UnityEngine.MonoBehaviour {
    public UISprite TitleSprite;

    public UISprite PopTextSprite;

    public UnityEngine.GameObject FailPanel;

    public UnityEngine.GameObject GiveUpPanel;

    public UILabel uiLabel;
    private System.Text.StringBuilder builder = new System.Text.StringBuilder(50);
    private void OnEnable(){
        if (CDungeonProcessData.Instance.is_giveUpCheck)
        {
            FailPanel.SetActiveRecursively(false);
            GiveUpPanel.SetActiveRecursively(true);
           
            TitleSprite.spriteName = "called game_pop_title";
            // MakePixelPerfect after each sprite swap resizes the sprite to the new image's native
            // size.
            TitleSprite.MakePixelPerfect();

            PopTextSprite.spriteName = "called game_pop_warning";
            PopTextSprite.MakePixelPerfect();

        }
        else 
        {
            FailPanel.SetActiveRecursively(true);
            GiveUpPanel.SetActiveRecursively(false);

            TitleSprite.spriteName = "failure_pop_title";
            TitleSprite.MakePixelPerfect();

            PopTextSprite.spriteName = "failure_pop_warning";
            PopTextSprite.MakePixelPerfect();
            builder.Remove(0, builder.Length);
            // The fee is the selected dungeon's continue_fee, written directly before the
            // localized "star" text with no space between them.
            builder.Append(CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].continue_fee);
            builder.Append(Localization.instance.Get("star"));
            uiLabel.text = builder.ToString();
        }
    }
}
