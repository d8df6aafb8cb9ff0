/*
 * Steps through eleven localized opening lines, reveals the goddess at the third, then fades her
 * out and loads the menu scene. Initialize runs lazily from the first Update, and clicks advance
 * the index through ChangeMessage. When her fade reaches zero alpha, the tween finish callback
 * shows the title animation and schedules the scene load 1.5 s later.
 */
using UnityEngine;
using System.Collections.Generic;

public class COpenningMsg : MonoBehaviour
{
	private List<string> openningMsgs=new List<string>();
	private int curMsgIndex;
	private float sumTime;
	private bool isInit=false;
	private readonly float CHANGE_LIMITE_TIME=5.0f;
	private readonly int SHOW_GODDESS_INDEX=2;

	public UISprite SpeechBlackBox;
	public UILabel SpeechLabel;
	public TweenAlpha Goddess;
	public GameObject MsgArrow;
	public GameObject TitleAnimation;
	// Use this for initialization
	void Start ()
	{
	}

	void Initialize()
	{
		if(isInit==true)
			return;
		isInit=true;

		// Keys run from tutorial_openning_00 to tutorial_openning_10, since {0:D2} pads single
		// digits.
		for(int i=0;i<11;i++)
		{
			string msg=Localization.instance.Get(string.Format("tutorial_openning_{0:D2}",i));
			openningMsgs.Add(msg);
		}
		SpeechLabel.text=Localization.instance.Get(openningMsgs[curMsgIndex]);
	}

	// Update is called once per frame
	void Update ()
	{
		Initialize();
	}

	private void AutoChangeOpenMsg()
	{
		sumTime+=Time.deltaTime;

		if(sumTime>CHANGE_LIMITE_TIME)
			ChangeMessage();
	}

	private void OnClickOpenMsg(GameObject go)
	{
		ChangeMessage();
	}

	private void ChangeMessage()
	{		
		if(curMsgIndex>openningMsgs.Count)
			return;

		curMsgIndex++;
		if(curMsgIndex<openningMsgs.Count)
			SpeechLabel.text=Localization.instance.Get(openningMsgs[curMsgIndex]);
		else
		{
			// Past the last line: hides the arrow and speech box, and reversing the goddess tween
			// fades her out.
			MsgArrow.active=false;
			SpeechLabel.text=string.Empty;
			SpeechBlackBox.gameObject.active=false;

			Goddess.Play(false);			
		}
		if(curMsgIndex==SHOW_GODDESS_INDEX)
			Goddess.gameObject.active=true;


		sumTime=0.0f;
	}

	void OnFinishTweenAlpha()
	{
		if(Goddess.alpha==0.0f)
		{
			TitleAnimation.SetActiveRecursively(true);

			Invoke("MovingNextScene",1.5f);
		}
	}

	void MovingNextScene()
	{
		// Disables the label's collider so clicks cannot advance messages during loading.
		SpeechLabel.GetComponent<BoxCollider>().enabled=false;

		StartCoroutine(CUtil.AsyncLoadLevel("MenuScene"));
	}
}
