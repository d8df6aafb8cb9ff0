/*
 * Keeps 2D selection buttons lined up over 3D battle slots: each slot's world position is
 * projected through battleCamera, shifted by CAMERA_OFFSET, scaled by CAMERA_RATIO_POS and written
 * as the button's local position. Start computes both factors from the screen size before the
 * first layout. Update repeats the layout only when CCameraType.gCameraType differs from the last
 * value seen. The same pass hides one side's place objects, toggles colliders of low buttons and
 * moves UserSkillMent.
 */
using UnityEngine;

public class CBattleCameraControl : MonoBehaviour {
    /// <summary>
    /// 자기 몬스터 버튼들의 예외처리를 위한 카메라의 상태값들을 가지고 있는 클래스
    /// </summary>
    public CMonsterDeckMng MonsterDeckMng;
    public GameObject[] EnemySelects;
    public GameObject[] MySelects;
    public GameObject UserSkillMent;
    public GameObject UserSkillMent3DPos;
    public Camera battleCamera;
    public UISlider CameraSlider;
    public UIAnchor uiAnchor;
    /// <summary>
    /// These are static, so the values computed in Start are shared by every instance and stay zero
    /// until a Start has run.
    /// </summary>
    public static Vector3 CAMERA_OFFSET = Vector3.zero;
    public static Vector3 CAMERA_RATIO_POS = Vector3.zero;

    private CCameraType.CAMERA_TYPE preCameraType;
    /// <summary>
    /// Own buttons whose scaled y falls below this lose their BoxCollider and take no touches. They
    /// get it back once they move above it again.
    /// </summary>
    private readonly int NON_BOX_COLLIDER_POSY = -250;
    private Vector3 selPosition = Vector3.zero;
    void Start() {
        // Moves the origin to the horizontal centre and 42.5% of the height up. For example, on a
        // 960×1600 screen the offset is (-480, -680, 0).
        float widthInt = Screen.width / 2.0f * -1;
        float heightInt = Screen.height * 0.85f / 2.0f * -1;
        CAMERA_OFFSET = new Vector3(widthInt, heightInt, 0f);
        // Scales pixels to a 480×800 reference. On 960×1600 the ratio is 0.5, so a point projected
        // to (480, 800) becomes (0, 120) after the offset and (0, 60) after scaling.
        float x = 480f / Screen.width;
        float y = 800f / Screen.height;
        CAMERA_RATIO_POS = new Vector3(x, y, 1f);
        // The offset and ratio must exist before this call. The camera type is stored afterwards
        // so that Update does not redo the same layout.
        RepositionItemSelectedButtons();
        this.preCameraType = CCameraType.gCameraType;
    }

    void Update() {
        if (CCameraType.gCameraType == this.preCameraType) {
            return;
        }
        RepositionItemSelectedButtons();
        this.preCameraType = CCameraType.gCameraType;
    }

    // #camera_adjust
    /// <summary>
    /// 카메라의 3d좌표를 2d좌표로 변경하여 버튼들의 위치를 재조정한다.
    /// </summary>
    private void RepositionItemSelectedButtons() {

        //적 버튼들...
        for (int i = 0; i < MonsterDeckMng.EnemyPlaces.Length; i++) {

            selPosition = battleCamera.WorldToScreenPoint(MonsterDeckMng.EnemyPlaces[i].transform.position) + CAMERA_OFFSET;
            selPosition.x *= CAMERA_RATIO_POS.x;
            selPosition.y *= CAMERA_RATIO_POS.y;
            EnemySelects[i].transform.localPosition = selPosition;

            // The slot at index 4 also places the last button, so that button always shares slot
            // 4's spot.
            if (i == 4) {
                EnemySelects[EnemySelects.Length - 1].transform.localPosition = selPosition;
            }


        }

        // PvP or sparring switches off every MonsterPlaces object; other modes switch off every
        // EnemyPlaces object, after the enemy buttons were placed from them.
        if (CUtil.IsPvpOrSparingMode()) {
            for (int i = 0; i < MonsterDeckMng.MonsterPlaces.Length; i++) {
                MonsterDeckMng.MonsterPlaces[i].gameObject.active = false;
            }
        }
        else {
            for (int i = 0; i < MonsterDeckMng.EnemyPlaces.Length; i++) {
                MonsterDeckMng.EnemyPlaces[i].gameObject.active = false;
            }
        }

        //내 버튼들..
        for (int i = 0; i < MonsterDeckMng.MyPlaces.Length; i++) {
            selPosition = battleCamera.WorldToScreenPoint(MonsterDeckMng.MyPlaces[i].transform.position) + CAMERA_OFFSET;
            selPosition.x *= CAMERA_RATIO_POS.x;
            selPosition.y *= CAMERA_RATIO_POS.y;

            MySelects[i].transform.localPosition = selPosition;

            if (i == 4) {
                MySelects[MySelects.Length - 1].transform.localPosition = selPosition;
            }

            //740픽셀 이하인 경우 카리스마 박스버튼이 가려져서 잡을 수 없는 문제발생

            //몬스터영역 하단보다 튀어나감
            if (MySelects[i].transform.localPosition.y < NON_BOX_COLLIDER_POSY) {
                //박스끔
                if (MySelects[i].GetComponent<BoxCollider>().enabled) {
                    MySelects[i].GetComponent<BoxCollider>().enabled = false;
                }
            }
            else {
                if (!MySelects[i].GetComponent<BoxCollider>().enabled) {
                    MySelects[i].GetComponent<BoxCollider>().enabled = true;
                }
            }

            //유저 스킬말풍선 위치조정
            selPosition = battleCamera.WorldToScreenPoint(this.UserSkillMent3DPos.transform.position) + CAMERA_OFFSET;
            selPosition.x *= CAMERA_RATIO_POS.x;
            selPosition.y *= CAMERA_RATIO_POS.y;

            // This is repeated for each own slot from the same source object, so UserSkillMent
            // ends at UserSkillMent3DPos's projected spot. If MyPlaces is empty, it is not moved.
            UserSkillMent.transform.localPosition = selPosition;
        }
    }


    // #getter
    /// <summary>
    /// 적 캐릭터 버튼의 위치를 가져온다.
    /// </summary>
    /// <param name="index">위치잡게할 버튼인덱스</param>
    /// <returns>버튼 위치</returns>
    public Vector3 GetEnemySelect(int index) {
        return EnemySelects[index].transform.localPosition;
    }

    /// <summary>
    /// 내 캐릭터 버튼의 위치를 가져온다.
    /// </summary>
    /// <param name="index">위치잡게할 버튼인덱스</param>
    /// <returns>버튼 위치</returns>
    public Vector3 GetMySelect(int index) {
        return MySelects[index].transform.localPosition;
    }
}
