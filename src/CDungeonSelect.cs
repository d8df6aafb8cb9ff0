/*
 * Drives the middle popup that asks whether to fight a super boss or enter the dungeon. ShowPoup
 * fills the labels and button for one dungeon and scales the popup in. The click handlers either
 * set isSuperBossEnter or isDungeonEnter, or only clear isVisable, and then scale the popup out.
 * CGenerateDungeon.SelectDungeonKind polls these flags each frame to act on the choice. The static
 * instance exists only between Start and OnDestroy.
 */
using UnityEngine;

public class CDungeonSelect : MonoBehaviour
{
    #region Vectors

    readonly Vector3 ORIGIN_VEC = new Vector3(0, 0, -250f);

    #endregion

    public static CDungeonSelect instance = null;

    public UILabel uiLabel = null; // 슈퍼보스, 던전구분
    public UILabel uiTimeLabel = null; // 시간 및 던전별 상이한 문구 출력

    public UIImageButton dungeonBtn = null; // 던전 입장버튼

    public bool isVisable = false;
    public bool isDungeonEnter = false;
    public bool isSuperBossEnter = false;
    private bool isNotDungeonEnter = false;

    private TweenScale tweenScale = null;

	// Use this for initialization
    void Start()
    {
        instance = this;
	    tweenScale = GetComponent<TweenScale>();

        tweenScale.onFinished = OnFinished;

        transform.localPosition = ORIGIN_VEC;

        // Starts hidden; ShowPoup activates it again.
        gameObject.SetActiveRecursively(false);
	}

    void OnDestroy()
    {
        instance = null;

    }

    // Update is called once per frame
	void Update () {
        
	}

    #region Events

    /// <summary>
    /// 중간팝업 활성화
    /// </summary>
    public void ShowPoup(int dungeonid, string time)
    {
        uiLabel.text = Localization.instance.Get("superboss_select");

        // The previous choice is cleared first, or the polling caller would act on a stale flag
        // left from the last time the popup closed.
        isDungeonEnter = false;
        isSuperBossEnter = false;
        isVisable = true;

        tweenScale.Play(true);

        CDungeonData dungeonData = null;
        foreach (CDungeonData data in CUserData.Instance.DungeonDataList)
        {
            if (data.id == dungeonid)
            {
                dungeonData = data;
                break;
            }
        }

        // Only a non-event dungeon with an own count of 0 gets the greyed sprite and the friend
        // message; an event dungeon is always shown as enterable.
        if (dungeonData.IsEventDungeon == false && dungeonData.DungeonOwn == 0)
        {
            dungeonBtn.enabled = false;

            uiTimeLabel.text = Localization.instance.Get("dungeon_friend_own");

            dungeonBtn.normalSprite = dungeonBtn.hoverSprite = dungeonBtn.pressedSprite = "dungeon_admission_d";

            dungeonBtn.GetComponent<UIButtonSound>().enabled = false;
            // isNotDungeonEnter stays set until the popup is shown for an enterable dungeon.
            isNotDungeonEnter = true;

            dungeonBtn.enabled = true;
        }
        else
        {
            dungeonBtn.enabled = false;

            dungeonBtn.GetComponent<UIButtonSound>().enabled = true;
            isNotDungeonEnter = false;

            dungeonBtn.normalSprite = "dungeon_admission_off";
            dungeonBtn.hoverSprite = dungeonBtn.pressedSprite = "dungeon_admission_on";

            uiTimeLabel.text = time;

            dungeonBtn.enabled = true;
        }

        gameObject.SetActiveRecursively(true);
    }

    void OnSuperBossClick()
    {
        isVisable = false;

        isSuperBossEnter = true;

        tweenScale.Play(false);
    }

    void OnDungeonClick()
    {
        if (isNotDungeonEnter)
            return;

        isVisable = false;

        isDungeonEnter = true;

        tweenScale.Play(false);
    }

    void OnCancleClick()
    {
        isVisable = false;

        tweenScale.Play(false);
    }

    void OnFinished(UITweener tween)
    {
        // Play(false) runs the scale tween backward. Only a finish at half scale counts as closed,
        // so a forward finish at any other scale leaves the popup active.
        if (tween.transform.localScale == Vector3.one / 2f)
        {
            gameObject.SetActiveRecursively(false);
        }
    }

    #endregion
}
