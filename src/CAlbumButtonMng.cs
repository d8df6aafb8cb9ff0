/*
 * Switches an album screen among three tabs (unfinished albums, finished albums, all cards), each
 * with its own panel, and shows a count label for whichever tab is active. A click on the tab that
 * is already selected returns at once. Otherwise the handler swaps the button sprites, hides the
 * other panels, shows its own, stores the choice in the static isComplete and sets isCount. Update
 * calls LabelCountInit every frame, but the label is rewritten only on the first frame after
 * isCount is set, because that method clears the flag.
 */
using UnityEngine;

public class CAlbumButtonMng : MonoBehaviour
{
    public GameObject AllAlbumPanel;
    public GameObject CompletePanel;
    public GameObject AlbumPanel;
    public UIImageButton AlbumBtn;
    public UIImageButton CompleteBtn;
    public GameObject CompltealbumList;
    public GameObject albumList;
    public UILabel uiLabel;
    /// <summary>
    /// Set by Start and by each tab change so the label is rebuilt once on the next Update.
    /// </summary>
    bool isCount = false;
    public enum ALBUM_SELECT
    {
        UNCLEAR_ALBUM,
        CLEAR_ALBUM,
        ALL_CARDS,
    };
    /// <summary>
    /// Static, so the value outlives this component; Start resets it to UNCLEAR_ALBUM so a reopened
    /// screen begins on that tab.
    /// </summary>
    public static ALBUM_SELECT isComplete = ALBUM_SELECT.UNCLEAR_ALBUM;

	void Start ()
    {
        AlbumBtn.enabled = false;
        // The sprite is changed while the button is disabled and then enabled again, so the button
        // re-runs its enable logic with the new sprite names.
        AlbumBtn.normalSprite = AlbumBtn.hoverSprite = AlbumBtn.pressedSprite = "incomplete album_on";
        AlbumBtn.enabled = true;
        isComplete = ALBUM_SELECT.UNCLEAR_ALBUM;
        isCount = true;
	}
    void Update()
    {
        LabelCountInit();
    }
    void OnClickCloseButton()
    {
        StartCoroutine(CUtil.AsyncLoadLevel("MenuScene"));
    }
    void OnClickAllAlbum()
    {
        if (isComplete == ALBUM_SELECT.ALL_CARDS)
            return;
        isCount = true;
        // In the all-cards tab both buttons get their off sprites, since neither of them stands
        // for this tab.
        CompleteBtn.enabled = AlbumBtn.enabled = false;
        CompleteBtn.normalSprite = CompleteBtn.hoverSprite = CompleteBtn.pressedSprite = "completion album_off";
        AlbumBtn.normalSprite = AlbumBtn.hoverSprite = AlbumBtn.pressedSprite = "incomplete album_off";
        CompleteBtn.enabled = AlbumBtn.enabled = true;
        if(AlbumPanel.active)
            AlbumPanel.SetActiveRecursively(false);
        if (CompletePanel.active)
            CompletePanel.SetActiveRecursively(false);
        AllAlbumPanel.SetActiveRecursively(true);
        isComplete = ALBUM_SELECT.ALL_CARDS;
    }
    void OnClickComplete()
    {
        if (isComplete == ALBUM_SELECT.CLEAR_ALBUM)
            return;
        isCount = true;
        CompleteBtn.enabled = AlbumBtn.enabled = false;
        CompleteBtn.hoverSprite = CompleteBtn.pressedSprite = CompleteBtn.normalSprite = "completion album_on";
        AlbumBtn.normalSprite = AlbumBtn.hoverSprite = AlbumBtn.pressedSprite = "incomplete album_off";
        CompleteBtn.enabled = AlbumBtn.enabled = true;
        if(AlbumPanel.active)
            AlbumPanel.SetActiveRecursively(false);
        if (AllAlbumPanel.active)
            AllAlbumPanel.SetActiveRecursively(false);
        CompletePanel.SetActiveRecursively(true);
        isComplete = ALBUM_SELECT.CLEAR_ALBUM;
        
    }
    void OnClickAlbum()
    {
        if (isComplete == ALBUM_SELECT.UNCLEAR_ALBUM)
            return;
        isCount = true;
        CompleteBtn.enabled = AlbumBtn.enabled = false;
        CompleteBtn.normalSprite = CompleteBtn.pressedSprite = CompleteBtn.hoverSprite = "completion album_off";
        AlbumBtn.normalSprite = AlbumBtn.hoverSprite = AlbumBtn.pressedSprite = "incomplete album_on";
        CompleteBtn.enabled = AlbumBtn.enabled = true;
        if (CompletePanel.active)
            CompletePanel.SetActiveRecursively(false);
        if (AllAlbumPanel.active)
            AllAlbumPanel.SetActiveRecursively(false);
        AlbumPanel.SetActiveRecursively(true);
        isComplete = ALBUM_SELECT.UNCLEAR_ALBUM;
    }

    /// <summary>
    /// Adds each entry's value plus one, so values 2 and 0 give (2+1)+(0+1) = 4.
    /// </summary>
    int OpenCardCount()
    {
        int openCardcount = 0;
        foreach (var data in CUserData.Instance.WholeAlbumDic)
        {
            //[카드 이미지 수] + [재료 이미지 수] = [데이터의 수 합] + 1(재료 이미지 수)
            openCardcount += data.Value + 1;
        }
        return openCardcount;
    }

    /// <summary>
    /// Writes "shown / total" with three-digit zero padding, so 7 of 45 shows as " 007 / 045 ". The
    /// album tabs count the children of their list object against the album table size. The
    /// all-cards tab compares OpenCardCount with four times the card table size, so 10 cards give
    /// 40 as the total.
    /// </summary>
    void LabelCountInit()
    {
        if (!isCount)
            return;
        if (isComplete == ALBUM_SELECT.UNCLEAR_ALBUM)
        {
            uiLabel.text = string.Format(" {0:D3} / {1:D3} ",albumList.transform.childCount, CTables.cardAlbumTables.Count);
            isCount = false;
        }
        if (isComplete == ALBUM_SELECT.CLEAR_ALBUM)
        {
            uiLabel.text = string.Format(" {0:D3} / {1:D3} ",CompltealbumList.transform.childCount, CTables.cardAlbumTables.Count);
            isCount = false;
        }

        if (isComplete == ALBUM_SELECT.ALL_CARDS)
        {
            uiLabel.text = string.Format(" {0:D3} / {1:D3} ",OpenCardCount(), CTables.cardtables.Count * 4);
            isCount = false;
        }
    }


}
