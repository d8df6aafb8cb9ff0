/*
 * Controls battle speed. Each click steps through gears that map to 1.3x, 2x, 5x and 10x in a
 * cycle. The chosen speed is stored in CGlobalvariable.BATTLE_SPEED and PlayerPrefs and applied to
 * Time.timeScale. Monster animations are compensated by setting their speed to 1/timeScale.
 * OnDestroy restores normal time.
 */
using UnityEngine;

public class CSpeedUp : MonoBehaviour {
    public enum INGAME_SPEED {
		GEAR_0, GEAR_1, GEAR_2, GEAR_3, GEAR_4, GEAR_5, GEAR_6, GEAR_7, GEAR_8, GEAR_9, GEAR_10, GEAR_11
    }

    public CMonsterDeckMng MonsterDeck;
    public UISprite GearSprite;

    private INGAME_SPEED ingameSpeed = INGAME_SPEED.GEAR_1;
    private bool isInit = false;

    public static bool isMaxSpeed = false;

    void Start() {
		// Restores the gear by truncating the saved speed: 1.3 maps to GEAR_1, 2 to GEAR_2, 5 to
		// GEAR_5 and 10 to GEAR_10.
		ingameSpeed = (INGAME_SPEED)(int)CGlobalvariable.BATTLE_SPEED;
        this.RedrawButtonImage();
    }

	void OnDestroy() {
		Time.timeScale = 1;
	}

    void Update() {
        // Applies the animation speed once, on the first Update.
        if(!this.isInit) {
            SetMonsterAnimationSpeed();
            this.isInit = true;
        }
		// If other code changes a nonzero timeScale, for example on unpause, this reapplies the
		// chosen gear.
		if(Time.timeScale != 0 && Time.timeScale != CGlobalvariable.BATTLE_SPEED) this.RedrawButtonImage();
    }

    private void RedrawButtonImage() {
        // Skips unused gears, so the click cycle is 1 → 2 → (3→5) → (6→10) → (11→1).
        switch (ingameSpeed) {
			case INGAME_SPEED.GEAR_3:
				ingameSpeed = INGAME_SPEED.GEAR_5;
				break;
			case INGAME_SPEED.GEAR_6:
				ingameSpeed = INGAME_SPEED.GEAR_10;
				break;
			case INGAME_SPEED.GEAR_11:
				ingameSpeed = INGAME_SPEED.GEAR_1;
				break;
		}
		
		switch(ingameSpeed) {
		case INGAME_SPEED.GEAR_1:
			CGlobalvariable.BATTLE_SPEED = 1.3f;
			this.GearSprite.spriteName = "choice_bt_1speed";
			isMaxSpeed = false;
			break;
		case INGAME_SPEED.GEAR_2:
			CGlobalvariable.BATTLE_SPEED = 2.0f;
			this.GearSprite.spriteName = "choice_bt_2speed";
			isMaxSpeed = false;
			break;
		case INGAME_SPEED.GEAR_5:
			CGlobalvariable.BATTLE_SPEED = 5.0f;
			this.GearSprite.spriteName = "choice_bt_5speed";
			isMaxSpeed = false;
			break;
		case INGAME_SPEED.GEAR_10:
			CGlobalvariable.BATTLE_SPEED = 10.0f;
			this.GearSprite.spriteName = "choice_bt_10speed";
			isMaxSpeed = true;
			break;
		}
		
        GearSprite.MakePixelPerfect();
		// While paused (timeScale 0), only the setting and the sprite change. The Update check
		// applies the time scale, the save and the animation speeds once time resumes.
		if(Time.timeScale != 0) {
			Time.timeScale = CGlobalvariable.BATTLE_SPEED;
			PlayerPrefs.SetFloat("BattleSpeed", CGlobalvariable.BATTLE_SPEED); // 배속 저장

            SetMonsterAnimationSpeed();
		}
    }

    /// <summary>
    /// 버튼 핸들러
    /// </summary>
    private void OnClickSpeedUp() {
        // Ignored while card info is open.
        if (CDeckCardInfo.isOpenInfo) return;
        
		ingameSpeed = (INGAME_SPEED)((int)ingameSpeed + 1);
        this.RedrawButtonImage();
    }

    /// <summary>
    /// 몬스터의 애니메이션 스피드를 셋팅
    /// </summary>
    private void SetMonsterAnimationSpeed() {
        for (int i = 0; i < this.MonsterDeck.monsterObject.Length; i++) {
            if (this.MonsterDeck.monsterObject[i] != null) {
                Animation[] animations = this.MonsterDeck.monsterObject[i].GetComponentsInChildren<Animation>();
                for (int j = 0; j < animations.Length; j++) {
                    foreach (AnimationState state in animations[j]) {
                        // At 5x, animations run at speed 0.2, so 5 × 0.2 keeps them at their
                        // normal real-time pace.
                        state.speed = 1.0f / Time.timeScale;
                    }
                }
            }
        }
    }
}
