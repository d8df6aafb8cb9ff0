/*
 * Plays the opening buff presentation once the battle starts. On the first Update after
 * BattleMng.IsBattleStart, it asks BuffPanel for each card index's buff IDs, creates hidden labels
 * stacked above the player's cards and groups them by index. Later frames reveal one group at a
 * time, half a second apart, each with a sound and an effect object. Labels and effects are
 * destroyed two seconds after they are created. When every group has been shown, the static
 * isEndBuff and IsEndStartBuff turn true two seconds later, and a dummy label is removed three
 * seconds after that.
 */
using System.Collections;
using UnityEngine;

using System.Collections.Generic;

public class CUserStartBuff : MonoBehaviour
{
    public GameObject BuffEffect;
    public GameObject BuffLabel;    
    public CBuffPanelControl BuffPanel;
    public CBattleCameraControl BattleCameraCtl;

    public Transform StartBuffPos;
    
    public CMyDeckMng MyDeckMng;
    public CMonsterDeckMng MonsterDeckMng;
    public Camera Main3DCamera;

    public CBattleMng BattleMng;

    
	
    private readonly Vector3 LABEL_SIZE = new Vector3(22, 22, 1);
    private readonly Vector3 LABEL_CENTER_GAP = new Vector3(0f, 0.02f, 0f);
    private readonly Vector3 LABEL_GAP = new Vector3(0f, 0.15f, 0f);
    private readonly float DEALY_EFFECT_TIME = 0.5f;


	 //내 카드의 인덱스 , 사용중인 버프의 리스트
    private Dictionary<int, List<GameObject>> buffObject = new Dictionary<int,List<GameObject>>();

    /// <summary>
    /// Makes CreateBuffObject build the labels only once per instance.
    /// </summary>
    private bool isOnceCheck;
    
    private bool isEndStartBuff;

    /// <summary>
    /// Keyed by card index. CreateBuffObject reads keys 0 to Count-1, so the dictionary returned by
    /// BuffPanel must use exactly those keys, and MyDeckMng.MyCards must be at least that long.
    /// </summary>
    private Dictionary<int, List<int>> startUserBuff = new Dictionary<int, List<int>>();

    private bool isShowBuff;

    private int totalBuffCnt;

    /// <summary>
    /// Index of the last group shown; starting at -1 lets index 0 be shown first.
    /// </summary>
    private int showIndex = -1;

    private float sumTime;

    private GameObject dummy;

    public static bool isEndBuff = false;

    void Start()
    {
        // Static, so it is reset for each battle before the presentation runs.
        isEndBuff = false;
    }


	void Update() 
    {

        CreateBuffObject();
        BuffEffectProccess();
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// 버프를 차례차례로 보여줌
    /// </summary>
    private void BuffEffectProccess()
    {
        // Only runs between label creation and the end of the presentation.
        if (isShowBuff == false) return;

        if (buffObject.Count > 0)
        {
            // sumTime starts at zero, so even the first group appears only after 0.5 seconds.
            sumTime += Time.deltaTime;
            if (sumTime < DEALY_EFFECT_TIME) return;

            //검색 영역에 카드가 있고 버프가있는 경우
            for (int i = 0; i < startUserBuff.Count; ++i)
            {
                if (MyDeckMng.MyCards[i] == null) continue;
                if (!buffObject.ContainsKey(i)) continue;

                //모든 버프 실행 끝
                if(totalBuffCnt == startUserBuff.Count)
                {
                    break;
                }

                // Shows the lowest index above showIndex that has labels and a card, then restarts
                // the timer. For example, groups at indices 0 and 2 appear at 0.5 s and 1.0 s.
                if (showIndex < i)
                {
                    totalBuffCnt++;
                    showIndex = i;
                    sumTime = 0;
                    ShowStartBuffEffect(showIndex);
                    break;
                }
            }
        }

        // With no groups at all this is 0 == 0 on the first pass, so the end flags still turn true
        // two seconds later.
        if (totalBuffCnt == buffObject.Count)
        {
            buffObject.Clear();
            isShowBuff = false;
            // Invoke looks methods up by name, so renaming DelayEndStartEffect or
            // DelayDestoryDummy silently stops these calls.
            Invoke("DelayEndStartEffect", 2f);
        }
    }

    /// <summary>
    /// 시작 버프 연출 종료 처리
    /// </summary>
    private void DelayEndStartEffect()
    {
        Invoke("DelayDestoryDummy", 3f);
        isEndStartBuff = true;
        isEndBuff = true;
    }
    
    //딜레이로 더미버프 지우기
    private void DelayDestoryDummy()
    {
        Destroy(dummy);
        dummy = null;
    }

    /// <summary>
    /// 버프 이펙트
    /// </summary>
    private void ShowStartBuffEffect(int showIndex)
    {
        for (int i = 0; i < buffObject[showIndex].Count; ++i)
        {
            buffObject[showIndex][i].active = true;
        }

        CSoundManager.Instance.PlayOneShot("buffup");

        GameObject buffEffectObj = null;
        // At max speed an empty GameObject stands in for the effect prefab, so nothing is drawn
        // but the two-second destroy still runs.
        if (CSpeedUp.isMaxSpeed) //배속 게임
            buffEffectObj = new GameObject();
        else
            buffEffectObj = (GameObject)Instantiate(BuffEffect);

        // The effect is placed at the position MonsterDeckMng returns for this index.
        buffEffectObj.transform.localPosition = MonsterDeckMng.GetPlacePosition(false, showIndex);

        StartCoroutine(DelayDestory(buffEffectObj));
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so a zero Time.timeScale postpones the destroy.
    /// </summary>
    private IEnumerator DelayDestory(GameObject go)
    {
        yield return new WaitForSeconds(2f);
        if (go != null)
        {
            DestroyObject(go);
            go = null;
        }
    }

    /// <summary>
    /// 버프 라벨 오브젝트 만들기
    /// </summary>
    private void CreateBuffObject()
    {       
        //전투 시작 후 로드되지 않은 상태로 버프 패널을 생성
        if (isOnceCheck == false && BattleMng.IsBattleStart == true)
        {
            // Set first so later frames never rebuild the labels, even if building stops partway.
            isOnceCheck = true;
            startUserBuff.Clear();

            //BuffPanel이 1회 돌면서 UserBuffList 생성.          
            startUserBuff = BuffPanel.GetUserBuffList();
            for (int i = 0; i < startUserBuff.Count; ++i)
            {
                if (MyDeckMng.MyCards[i] == null) continue;
                int listCount = 0;
                List<GameObject> aryObj = new List<GameObject>();
                foreach (int buffId in startUserBuff[i])
                {
                    // Buff ID 0 gets no label.
                    if(buffId == 0) continue; //내카드는 처리조건 없음
                    GameObject label = (GameObject)Instantiate(BuffLabel);
                    label.transform.parent = StartBuffPos;
                    label.transform.localScale = LABEL_SIZE;
                    // Labels stack upward by LABEL_GAP per entry. For example, the third label
                    // sits 0.02 + 2 × 0.15 = 0.32 above the card's position.
                    label.transform.position = (MyDeckMng.MyCards[i].transform.position) + (LABEL_GAP * listCount) + LABEL_CENTER_GAP;
                    StartCoroutine(DelayDestory(label));

                    //UILabel의 로테이션을 카메라 로테이션으로 초기화
                    Vector3 rotate = label.transform.localRotation.eulerAngles;
                    // Tilts the label to face the 3D camera. For example, a camera pitched 60
                    // degrees gives the label an x rotation of 30.
                    rotate.x = 90f - Main3DCamera.transform.localRotation.eulerAngles.x;
                    label.transform.eulerAngles = rotate;
                    
                    label.GetComponent<UILabel>().text = BuffPanel.GetBuffString(buffId);
                    label.GetComponent<UILabel>().pivot = UIWidget.Pivot.Center;
                    // Created hidden; ShowStartBuffEffect activates the group when its turn comes.
                    label.active = false;
                    
                    listCount++;
                    aryObj.Add(label);
                }
                if (aryObj.Count > 0)
                {
                    buffObject.Add(i, aryObj);
                }
            }

            //리스트안에있는게 있으면 dummy오브젝트 생성
            if (buffObject.Count > 0)
            {
                // The dummy label goes 1000 units back and 1000 left, without its TweenAlpha and
                // CSelfDie components, and DelayDestoryDummy removes it at the end.
                dummy = (GameObject)Instantiate(BuffLabel);
                dummy.transform.parent = StartBuffPos;
                dummy.transform.localScale = LABEL_SIZE;
                dummy.transform.localPosition = Vector3.back * 1000 + Vector3.left * 1000;
                dummy.GetComponent<UILabel>().text = "dummy";
                dummy.name = "dummy";
                Destroy(dummy.GetComponent<TweenAlpha>());
                Destroy(dummy.GetComponent<CSelfDie>());
            }
            // Set even when no labels were made, so BuffEffectProccess still runs once and
            // finishes the presentation.
            isShowBuff = true;
        }
    }
    
    public bool IsEndStartBuff
    {
        get { return this.isEndStartBuff; }
    }

}
