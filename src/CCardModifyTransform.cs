/*
 * Scales each inventory card by its distance from the sub-camera. Within 400 units it activates
 * the card's first child and loads its thumbnail; beyond that it deactivates the child and clears
 * the textures. Start switches the script off in the pre-battle and result scenes and for cards
 * whose parent is not named Items. Cards whose names contain BL are marked to be skipped. Update
 * ignores its first call, then runs ModifyCardScale, which returns early while the integer offset
 * is unchanged.
 */
using UnityEngine;

// 카드 크기 변화 계산에 의한 에셋 로드 및 언로드 계산 스크립트
public class CCardModifyTransform : MonoBehaviour
{
    private GameObject SubCamera = null;
    private int offset;
    private int preOffset;
    private bool isBlank = false;
    private bool isNonEnable = false;
    private bool isCombatScene = false;
    /// <summary>
    /// Makes Update skip its first call, so scaling starts on the second frame.
    /// </summary>
    private bool isOnceCheck = false;

    private readonly Vector3 MAX_CARD_SCALE = new Vector3(0.32f, 0.32f, 1f);

    void Start()
    {
        SubCamera = GameObject.Find("SubCamera");
        if (name.Contains("BL")) isBlank = true;
        if (!(transform.parent).name.Equals("Items")) enabled = false;

        if (Application.loadedLevelName == "PreBattleScene" || Application.loadedLevelName == "ResultScene")
        {
            isNonEnable = true;
            enabled = false;
        }
        isCombatScene = Application.loadedLevelName.Equals("CardCombatSetting");
    }
    void Update()
    {
        if (isBlank || isNonEnable || SubCamera == null || !isOnceCheck)
        {
            if (!isOnceCheck) isOnceCheck = true;
            return;
        }
        ModifyCardScale();
    }
    private void ModifyCardScale()
    {
        // offset = |camera x − |card x| + HALF_WIDTH|, truncated to int, so sub-unit movement
        // gives the same value and is skipped below.
        offset = (int)Mathf.Abs(SubCamera.transform.localPosition.x - (Mathf.Abs(transform.localPosition.x)) + CGlobalvariable.HALF_WIDTH);

        if (offset == preOffset) return;
        preOffset = offset;
        // offset is never negative after Mathf.Abs, so this is a 0–399 window. Outside
        // CardCombatSetting or in panel mode, scale shrinks linearly: 0.32 at offset 0, 0.32 ×
        // 0.601 ≈ 0.192 at 399.
        if (offset >= 0 && offset < 400)
        {
            // 여기서 사진 출력..
            if (transform.GetChildCount() > 0)
            {
                if (!transform.GetChild(0).gameObject.active)
                {
                    transform.GetChild(0).gameObject.SetActiveRecursively(true);
                }
            }

            if (!CCardCombatMenu.isPanelInven)
            {
                // For example, card id 12 gives PacherData/CardsThum/C0012 followed by the enchant
                // value; imgName is the third path segment, the file name.
                string name = "PacherData/CardsThum/C" + string.Format("{0:D4}", CUtil.GetCardID((transform).name)) +
                              CUtil.GetCardInchantValue((transform).name);
                string imgName = name.Split('/')[2];

                // Loads only when Reflect has no texture, so moving inside the window does not
                // reload. In release builds only names in collectionCardThum are loaded.
                if ((transform.GetComponent<CGenerateCard>().Reflect).mainTexture == null)
                {
                    if (CResLoader.Instance.collectionCardThum.ContainsKey(imgName) || CGlobalvariable.isReleaseVersion == false)
                    {
                        UITexture TargetUITexture = transform.GetComponent<CGenerateCard>().Reflect;
                        Texture loaded = CResLoader.Instance.
                            ResourcesLoad(name,CResLoader.RES_LOAD_TYPE.CARDS_THUM) as Texture;
                        transform.GetComponent<CGenerateCard>().Picture.mainTexture = loaded;
                        TargetUITexture.mainTexture = loaded;
                    }
                }
            }
            // 강화 후 돌아왔을 때 animation 없애는 코드
            if (!isCombatScene || CCardCombatMenu.isPanelInven) gameObject.transform.localScale = MAX_CARD_SCALE * (1 - (offset * 0.001f));
        }
        else
        {
            // 여기서 사진 삭제..


            if (transform.GetChildCount() > 0)
            {
                if (transform.GetChild(0).gameObject.active)
                {
                    transform.GetChild(0).gameObject.SetActiveRecursively(false);
                }
            }
            // Textures are cleared under the same panel-mode condition that governs loading.
            if (!CCardCombatMenu.isPanelInven)
            {
                (transform).GetComponent<CGenerateCard>().Picture.mainTexture = null;
                (transform).GetComponent<CGenerateCard>().Reflect.mainTexture = null;
            }
        }
    }
}
