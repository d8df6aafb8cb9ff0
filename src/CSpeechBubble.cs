/*
 * Shows tutorial speech bubbles in three sizes, each a box plus its label, placed and mirrored for
 * tail direction. Start records each box's original scale and hides them. Every frame
 * CheckActiveBubbleBox hides the small or large bubble while an image popup is visible. When the
 * popup closes, it restores whichever was showing, as tracked by isShowSmalBB and isShowLargeBB.
 * The left-top-tail bubble has no tracking flag and is left alone.
 */
using UnityEngine;

public class CSpeechBubble : MonoBehaviour
{
	public GameObject SmallBubbleBox;
	public UILabel SBLabel;

	public GameObject LargeBubbleBox;
	public UILabel LBLabel;

	public GameObject LargeLTTailBubbleBox;
	public UILabel LBLTTailLabel;

	/// <summary>
	/// Original scales captured in Start; Show methods restore them or negate their y.
	/// </summary>
	Vector3 SBOriginScale=Vector3.zero;
	Vector3 LBOriginScale=Vector3.zero;
	Vector3 LBLTTailOriginScale=Vector3.zero;
	Vector3 tmpPos=Vector3.zero;
	bool isShowSmalBB=false;
	bool isShowLargeBB=false;
	readonly Vector3 LABEL_OFFSET=new Vector3(0.0f,12.0f,0.0f);

	// Use this for initialization
	void Start ()
	{
		SBOriginScale=SmallBubbleBox.transform.localScale;
		LBOriginScale=LargeBubbleBox.transform.localScale;

		CloseSmallBubbleBox();
		CloseLargeBubbleBox();

		// The left-top-tail bubble is optional; its scale is recorded and it is hidden only when
		// assigned.
		if(LargeLTTailBubbleBox!=null)
		{
			LBLTTailOriginScale=LargeLTTailBubbleBox.transform.localScale;
			CloseLargeLTTailBubbleBox();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		CheckActiveBubbleBox();
	}

	void CheckActiveBubbleBox()
	{
		// During tutorial message MSG_08000, visibility stays as the Show and Close calls left it.
		if(CTutorialType.tutorialMsg==CTutorialType.TUTORIAL_MSG.MSG_08000)
			return;

		if(CImagePopup.isVisible==true)
		{
			// Only one bubble is hidden per frame; if both are showing, the large one is hidden a
			// frame later.
			if(SmallBubbleBox.active==true)
			{
				SBLabel.gameObject.active=SmallBubbleBox.active=false;
			}
			else if(LargeBubbleBox.active==true)
			{
				LBLabel.gameObject.active=LargeBubbleBox.active=false;
			}
		}
		else
		{
			// Restores only bubbles whose Show flag is still set, so a bubble closed during the
			// popup stays hidden.
			if(isShowSmalBB==true && SmallBubbleBox.active==false)
			{
				SBLabel.gameObject.active=SmallBubbleBox.active=true;
			}
			else if(isShowLargeBB==true && LargeBubbleBox.active==false)
			{
				LBLabel.gameObject.active=LargeBubbleBox.active=true;
			}
		}
	}

	public void ShowSmallBubbleBox(Vector3 position,string content,bool isTailDown)
	{
		SBLabel.gameObject.active=SmallBubbleBox.active=true;
		SBLabel.text=content;

		// Tail down keeps the original scale and puts the label 12 units above the position. Tail
		// up negates scale y to mirror the box and puts the label 12 units below. For example,
		// position (0,50,0) puts the label at (0,38,0).
		if(isTailDown==true)
		{
			SmallBubbleBox.transform.localPosition=position;
			SmallBubbleBox.transform.localScale=SBOriginScale;			
			SBLabel.transform.localPosition=position+LABEL_OFFSET;
		}
		else
		{
			SmallBubbleBox.transform.localPosition=position;
			tmpPos=SBOriginScale;
			tmpPos.y*=-1.0f;
			SmallBubbleBox.transform.localScale=tmpPos;
			SBLabel.transform.localPosition=position-LABEL_OFFSET;
		}

		isShowSmalBB=true;
	}

	public void CloseSmallBubbleBox()
	{
		SmallBubbleBox.active=SBLabel.gameObject.active=false;
		isShowSmalBB=false;
	}

	public void ShowLargeBubbleBox(Vector3 position,string content,bool isTailDown)
	{
		LBLabel.gameObject.active=LargeBubbleBox.active=true;
		LBLabel.text=content;

		if(isTailDown==true)
		{
			LargeBubbleBox.transform.localPosition=position;
			LargeBubbleBox.transform.localScale=LBOriginScale;
			LBLabel.transform.localPosition=position+LABEL_OFFSET;
		}
		else
		{
			tmpPos=LBOriginScale;
			tmpPos.y*=-1.0f;
			LargeBubbleBox.transform.localPosition=position;
			LargeBubbleBox.transform.localScale=tmpPos;
			LBLabel.transform.localPosition=position-LABEL_OFFSET;
		}

		isShowLargeBB=true;
	}

	public void CloseLargeBubbleBox()
	{
		LargeBubbleBox.active=LBLabel.gameObject.active=false;
		isShowLargeBB=false;
	}

	/// <summary>
	/// Sets no tracking flag, unlike the other two, so CheckActiveBubbleBox never hides this bubble
	/// behind a popup.
	/// </summary>
	public void ShowLargeLTTailBubbleBox(Vector3 position,string content,bool isTailDown)
	{
		LBLTTailLabel.gameObject.active=LargeLTTailBubbleBox.active=true;
		LBLTTailLabel.text=content;
		
		if(isTailDown==true)
		{
			LargeLTTailBubbleBox.transform.localPosition=position;
			LargeLTTailBubbleBox.transform.localScale=LBLTTailOriginScale;
			LBLTTailLabel.transform.localPosition=position+LABEL_OFFSET;
		}
		else
		{
			tmpPos=LBLTTailOriginScale;
			tmpPos.y*=-1.0f;
			LargeLTTailBubbleBox.transform.localPosition=position;
			LargeLTTailBubbleBox.transform.localScale=tmpPos;
			LBLTTailLabel.transform.localPosition=position-LABEL_OFFSET;
		}	
	}

	public void CloseLargeLTTailBubbleBox()
	{
		LargeLTTailBubbleBox.active=LBLTTailLabel.gameObject.active=false;
	}
}
