/*
 * Shows the super boss's status panel from CGlobalvariable.monster[0]: name, HP slider and text,
 * race icon, remaining time and the 3D model. SetSBossInfoProperty must run after monster[0] is
 * filled. It activates the panel and starts LoadMonsterObject, which waits one frame, destroys any
 * earlier model, and loads and caches the asset bundle in release builds. It then instantiates the
 * model under MonsterObject. Update counts remainTime down every frame. DestorySBossObject removes
 * the model and unloads the bundle recorded by the last load.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;

public class CSbossInfo : MonoBehaviour {
    public UISlider SBossHpSlider;
	public UILabel SBossHpLabel;
    public UILabel SBossNameLabel;
    public UILabel SBossRemainTimeLabel;

    public GameObject MonsterObject;
    public UISprite SbossType;

    public float remainTime;
    private GameObject sBossObject;

    private readonly Vector3 HYDRA_POSITION = new Vector3(0, 0.01f, 0);

    private StringBuilder builder = new StringBuilder();
    private string superBossFileName = string.Empty;

    void Update() {
        this.RemainTimeProgressProcess();
    }

    private void RemainTimeProgressProcess() {
        // Once the time goes negative the label stops updating and keeps its last value. For
        // example, 3725.4 s shows "01:02:05"; TotalHours is cast to int, so 25 hours shows as 25.
        this.remainTime -= Time.deltaTime;
        if (this.remainTime >= 0) {
            TimeSpan timespan = TimeSpan.FromSeconds(this.remainTime);
            this.SBossRemainTimeLabel.text = string.Format("{0:00}:{1:00}:{2:00}", (int)timespan.TotalHours, timespan.Minutes, timespan.Seconds);            
        }
    }

	public void SetSBossInfoProperty() {
		int bossHp = (int)CGlobalvariable.monster[0].monsterHp;
		int bossMaxHp = (int)CGlobalvariable.monster[0].monsterMaxHp;
		this.remainTime = CGlobalvariable.monster[0].sBossRemainSec;
		string bossName = CTables.superBossTables[CGlobalvariable.monster[0].monsterId].Name;
        
		this.SBossNameLabel.text = bossName;
		this.SBossHpLabel.text = string.Format("{0} / {1}", bossHp, bossMaxHp);
		// Float division gives a fraction such as 2500/10000 = 0.25. A max HP of 0 yields a
		// non-finite value rather than an exception.
		this.SBossHpSlider.sliderValue = bossHp / (float)bossMaxHp;
		
		this.gameObject.active = true;

        StartCoroutine(this.LoadMonsterObject());
	}

	public void DestorySBossObject() {
        // With no model loaded, the bundle is left cached as well.
        if (this.sBossObject == null) return;
        DestroyImmediate(this.sBossObject);
        this.sBossObject = null;

        if (CResLoader.Instance.superBossAssetBundles.ContainsKey(this.superBossFileName)) {
            // Unload(true) also destroys objects loaded from the bundle, which is why the model is
            // destroyed first.
            CResLoader.Instance.superBossAssetBundles[this.superBossFileName].Unload(true);
            CResLoader.Instance.superBossAssetBundles.Remove(this.superBossFileName);
        }
	}

    private IEnumerator LoadMonsterObject() {
        yield return null;
        // Repeated calls replace the model instead of stacking copies.
        if (this.sBossObject != null) {
            DestroyImmediate(this.sBossObject);
            this.sBossObject = null;
        }

        int monsterId = CGlobalvariable.monster[0].monsterId;

        if (CGlobalvariable.isReleaseVersion) {
            string path = string.Format("Monster/{0}", CTables.superBossTables[monsterId].monster_resource_num);
            string[] splitFileName = path.Split('/');
            string fileName = splitFileName[1];
            // The file name is recorded only in release builds, and DestorySBossObject uses it as
            // the cache key.
            this.superBossFileName = fileName;

            // Reuses a bundle already cached, for example by the appearance screen; otherwise it
            // loads the bundle from persistentDataPath and adds it.
            if (!CResLoader.Instance.superBossAssetBundles.ContainsKey(fileName)) {
                builder.Remove(0, builder.Length);
                builder.Append(CUtil.GetFileProtocol());
                builder.Append(Application.persistentDataPath);
                builder.Append("/");
                builder.Append(CGlobalvariable.g_rootDirectory);
                builder.Append("/");
                builder.Append(path);
                builder.Append(CGlobalvariable.BUNDLE_FILE_EXTENTION);
                using (WWW www = new WWW(builder.ToString())) {
                    yield return www;
                    CResLoader.Instance.superBossAssetBundles.Add(fileName, www.assetBundle);
                }
            }
        }

        // The race icon sprite is named "type_<race>".
        string monsterTypeName = string.Format("type_{0}", CTables.superBossTables[monsterId].race);
        this.SbossType.spriteName = monsterTypeName;

        builder.Remove(0, builder.Length);
        builder.Append("PacherData/Monster/");
        builder.Append(CTables.superBossTables[monsterId].monster_resource_num);
        builder.Append("/");
        builder.Append(CTables.superBossTables[monsterId].monster_resource_num);

        GameObject go = CResLoader.Instance.ResourcesLoad(builder.ToString(), CResLoader.RES_LOAD_TYPE.SUPER_BOSS) as GameObject;
        this.sBossObject = (GameObject)Instantiate(go);
        this.sBossObject.name = CTables.superBossTables[monsterId].monster_resource_num;
        this.sBossObject.transform.parent = this.MonsterObject.transform;
        this.sBossObject.transform.localRotation = Quaternion.identity;
        
        // Bosses whose name contains the localized "hyder_name" text are raised 0.01 on y; all
        // others sit at the parent's origin.
        if (CTables.superBossTables[monsterId].Name.Contains(Localization.instance.Get("hyder_name"))) {
            this.sBossObject.transform.localPosition = this.HYDRA_POSITION;
        } else {
            this.sBossObject.transform.localPosition = Vector3.zero;
        }

        this.sBossObject.transform.localScale = Vector3.one;
            
    }
}
