using UnityEngine;

/// <summary>
/// Loading screen tips. The tip changes every 5 seconds or on a tap, and fades in over about one
/// second.
/// </summary>
public class CAdviceControl : MonoBehaviour
{
    public UILabel AdviceLabel;

    private float sumTime;
    private bool isFadeInOut;
    private int curMsgIndex = 1;

    private readonly float CHANGE_LIMITE_TIME = 5f;

    void Start()
    {
        CLoadTable contentTableLoader = new CLoadTable();
        // The tip table is parsed here, before the first read, once: a second parse would add the same keys again.
        if (CTables.tipTables.Count == 0)
            contentTableLoader.XMLTipParsing();

        // 팁 초기화 로직 추가
        curMsgIndex = UnityEngine.Random.Range(1, CTables.tipTables.Count); // 해당 팁의 개수중 하나를 무작위로 한다.
        AdviceLabel.text = CTables.tipTables[curMsgIndex].Comment;
    }

    void Update()
    {
        sumTime += Time.deltaTime;
        // After 5 seconds the tip is swapped, and ApplyAdviceText resets the timer.
        if (sumTime > CHANGE_LIMITE_TIME)
        {
            ApplyAdviceText();
        }

        if (isFadeInOut)
        {
            // Alpha rises by deltaTime each frame, so a fade from 0 takes about one second.
            AdviceLabel.alpha += Time.deltaTime;

            if (AdviceLabel.alpha >= 1f)
            {
                isFadeInOut = false;
            }
        }
    }

    private void ApplyAdviceText()
    {
        // With an empty table nothing changes and the timer is not reset, so the check repeats
        // every frame.
        if (CTables.tipTables.Count <= 0)
            return;

        curMsgIndex++;

        // Wraps back to 1 after Count, keeping the indices 1-based.
        if (curMsgIndex > CTables.tipTables.Count)
        {
            curMsgIndex = 1;
        }

        AdviceLabel.text = CTables.tipTables[curMsgIndex].Comment;

        sumTime = 0f;
        AdviceLabel.alpha = 0;
        isFadeInOut = true;
    }

    private void OnClickAdviceArea(GameObject go)
    {
        ApplyAdviceText();
    }
}
