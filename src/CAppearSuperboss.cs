/*
 * Runs the super-boss appearance sequence. When the static isAppearSuperBoss flag turns true,
 * Update shows the appearance panel with sounds and disables the back-menu button's target. After
 * that, either the appear button or a 2.5 second timeout calls ShowSbossAsset. ShowSbossAsset sets
 * the dungeon name and starts a coroutine that fills CGlobalvariable.monster with one boss entry,
 * switches to super-boss battle mode, loads the model and activates SuperBossDetect. Update then
 * spins SuperBossDetect through one full turn, and only after that turn can the start-battle click
 * load BattleScene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;

public class CAppearSuperboss : MonoBehaviour {
    public GameObject SuperBossTran;
    public GameObject ResultAppear;
    public GameObject SuperBossDetect;
    public GameObject SuperBossDetectLabel;
    public GameObject SuperBossLabelBg;
    public GameObject ResultBg;

    private UIImageButton BackMenuBtn;

    /// <summary>
    /// true : 로딩이 끝났거나, 버튼이 클릭 되었음을 알림
    /// </summary>
    public static bool isAppearSuperBoss = false;

    /// <summary>
    /// Guards ShowSbossAsset so it runs once, whether the timer or the click triggers it first.
    /// </summary>
    private bool isAutoAppear = false;
    /// <summary>
    /// Set when the appearance panel is shown. It also starts the auto-appear timer in Update.
    /// </summary>
    private bool isOnceCheck = false;
    /// <summary>
    /// Becomes true when the detect spin reaches ROTATE_Z, and gates OnClickStartSBattle.
    /// </summary>
    private bool isEndAppear = false;
    private bool isOnceSound = false;
    
    /// <summary>
    /// Falls from 0 to ROTATE_Z at 1200 degrees per second, so one full turn takes about 0.3
    /// seconds.
    /// </summary>
    private float angle = 0.0f;
    private float sumTime = 0.0f;
    private readonly float DELAY_TIME = 2.5f;
    private readonly int ROTATE_Z = -360;

    private StringBuilder builder = new StringBuilder();

    void Start() {
        this.BackMenuBtn = GameObject.Find("BackMenuBtn").GetComponent<UIImageButton>();
        // The static flag outlives this component, so it is reset here. Without the reset, a true
        // left over from earlier would show the panel on the first Update.
        isAppearSuperBoss = false;
	}

    void Update() {
        this.AppearSuperMonsterPanel();

        // SuperBossDetect is only activated at the end of LoadSuperBossMonsterAsset, so the spin
        // and alarm start after the model exists.
        if (this.SuperBossDetect.active && this.angle > this.ROTATE_Z) {
            if (!this.isOnceSound) {
                CSoundManager.Instance.PlayOneShot("superboss_alarm");
                this.isOnceSound = true;
            }

            this.angle -= Time.deltaTime * 1200;
            // Clamps the overshoot so the turn ends exactly on -360. For example, -350 minus a
            // 0.02 s step (24 degrees) gives -374, which is set back to -360.
            if (this.angle < this.ROTATE_Z)
                this.angle = this.ROTATE_Z;
            this.SuperBossDetect.transform.localRotation = Quaternion.AngleAxis(this.angle, Vector3.forward);
            
            if (this.angle <= this.ROTATE_Z) {
                this.isEndAppear = true;
            }
        }

        // Counts only after the panel is shown and before any appearance, so with no click the
        // boss appears about 2.5 seconds after the panel.
        if (!this.isAutoAppear && this.isOnceCheck) {
            this.sumTime += Time.deltaTime;
            if (this.sumTime > this.DELAY_TIME) {
                this.isAutoAppear = true;
                this.ShowSbossAsset();
            }
        }
    }

    private void ShowSbossAsset() {
        string dungeonExtra = Localization.instance.Get("sboss_dungeon_extra_name");
        string dungeonName = CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].Super_boss_id.Name;

        // The boss name comes first and the localized suffix is appended to it.
        CGlobalvariable.DungeonName = string.Format("{0}{1}", dungeonName, dungeonExtra);

        StartCoroutine(this.LoadSuperBossMonsterAsset());
    }

    /// <summary>
    /// 패킷으로 받아온 정보를 참조하여 보스 출현 정보 셋팅
    /// </summary>
    private void AppearSuperMonsterPanel() {
        // The isOnceCheck test makes this block run once per component, even though the static
        // flag stays true.
        if (CAppearSuperboss.isAppearSuperBoss && !this.isOnceCheck) {
			CSoundManager.Instance.Play("superboss_beat");
            CSoundManager.Instance.PlayOneShot("superboss_warning");
            ResultAppear.gameObject.SetActiveRecursively(true);
            this.isOnceCheck = true;

            if (this.BackMenuBtn != null) {
                this.BackMenuBtn.target.enabled = false;
            }
        }
    }

    private void OnClickStartSBattle(GameObject go) {
        // Clicks are ignored until the detect spin has finished.
        if (!this.isEndAppear) return;
        StartCoroutine(CUtil.AsyncLoadLevel("BattleScene"));
    }

    private void OnClickSBAppear(GameObject btnGo) {
        // Returns if the timer has already triggered the appearance.
        if (this.isAutoAppear) return;

        this.isAutoAppear = true;
        this.ShowSbossAsset();

        if (this.BackMenuBtn != null) {
            // Only the click path hides the back button; the timer path leaves it visible with its
            // target disabled.
            this.BackMenuBtn.gameObject.SetActiveRecursively(false);
        }
    }

    private IEnumerator LoadSuperBossMonsterAsset() {
        // Cleared so the boss is the only entry, at index 0, where CSbossInfo reads it.
        CGlobalvariable.monster.Clear();

        CSoundManager.Instance.Stop("superboss_beat");
        CSoundManager.Instance.Play("superboss_beat");

        CGlobalvariable.MonsterData InitMonsterData = new CGlobalvariable.MonsterData();
        InitMonsterData.monsterLv = 1;
        InitMonsterData.monsterId = CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].Super_boss_id.id;

        // Max HP is con times hp_convert_multiful in int arithmetic; for example, con 500 and a
        // multiplier of 20 give 10000. Both current and max HP start at that value.
        int monsterMaxHp = CTables.superBossTables[InitMonsterData.monsterId].con * CTables.superBossTables[InitMonsterData.monsterId].hp_convert_multiful;
        InitMonsterData.monsterHp = monsterMaxHp;
        InitMonsterData.monsterMaxHp = monsterMaxHp;
        // 3600 seconds, which CSbossInfo displays as 01:00:00.
        InitMonsterData.sBossRemainSec = 3600;
        CGlobalvariable.monster.Add(InitMonsterData);

        CGlobalvariable.battleType = CGlobalvariable.BATTLE_TYPE.SUPER_BOSS_MODE;

        // In release builds the bundle is loaded once and cached by file name. The name is the
        // part after "Monster/", which is the resource number.
        if (CGlobalvariable.isReleaseVersion) {
            string path = string.Format("Monster/{0}", CTables.superBossTables[InitMonsterData.monsterId].monster_resource_num);
            string[] splitFileName = path.Split('/');
            string fileName = splitFileName[1];
            if (!CResLoader.Instance.superBossAssetBundles.ContainsKey(fileName)) {
                builder.Remove(0, builder.Length);
                builder.Append(CUtil.GetFileProtocol());
                builder.Append(Application.persistentDataPath);
                builder.Append("/");
                builder.Append(CGlobalvariable.g_rootDirectory);
                builder.Append("/");
                builder.Append(path);
                builder.Append(CGlobalvariable.BUNDLE_FILE_EXTENTION);
                // The URL is the file protocol, persistentDataPath, the root directory, then
                // "Monster/<resource>" and the bundle extension. The yield waits for the load to
                // finish before caching it.
                using (WWW www = new WWW(builder.ToString())) {
                    yield return www;
                    CResLoader.Instance.superBossAssetBundles.Add(fileName, www.assetBundle);
                }
            }
        }

        // 몬스터 프리팹을 생성한다.
        builder.Remove(0, builder.Length);
        // The resource path has the form PacherData/Monster/<resource>/<resource>.
        builder.Append("PacherData/Monster/");
        builder.Append(CTables.superBossTables[InitMonsterData.monsterId].monster_resource_num);
        builder.Append("/");
        builder.Append(CTables.superBossTables[InitMonsterData.monsterId].monster_resource_num);
        GameObject go = CResLoader.Instance.ResourcesLoad(builder.ToString(), CResLoader.RES_LOAD_TYPE.SUPER_BOSS) as GameObject;
        GameObject monster = (GameObject)Instantiate(go);
        monster.name = CTables.superBossTables[InitMonsterData.monsterId].monster_resource_num;
        // Parenting and then resetting rotation, position and scale places the model exactly on
        // SuperBossTran.
        monster.transform.parent = this.SuperBossTran.transform;
        monster.transform.localRotation = Quaternion.identity;
        monster.transform.localPosition = Vector3.zero;
        monster.transform.localScale = Vector3.one;

        this.gameObject.SetActiveRecursively(true);
        // SetActiveRecursively(true) on this object also reactivates ResultAppear, so the panel is
        // hidden again right after.
        this.ResultAppear.SetActiveRecursively(false);

        // Activating this starts the spin and alarm in Update.
        this.SuperBossDetect.active = true;
        this.SuperBossDetectLabel.active = true;
        this.SuperBossLabelBg.active = true;
        this.ResultBg.active = true;
    }
}
