/*
 * Runs the dungeon map screen. A player marker walks along a horizontal track from one map object
 * to the next, and each arrival raises an encounter for a monster, chest, rare chest or friend; a
 * monster encounter slides two black panels together and then loads the battle scene. Start builds
 * the track with one of three coroutines (boss floor, return from a battle, or fresh floor) and
 * lays out the floor markers. Every frame, Update refreshes the labels, lets PlayerPositionCheck
 * pick a target and react to arrivals, advances the battle transition, and moves the marker.
 * Coordination runs through static flags such as Player_Start, isPopupCeck, ObjectCreating,
 * isFriendCheck and isPause, and through the CDungeonProcessData singleton, which holds the track
 * objects, reward tallies and saved marker position. Floor clear, continue and leave requests go
 * out through CSendPacket; ServerCompleteCheck then polls until the request is settled before it
 * starts the boss fight or rebuilds the next floor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CProgressDungeon : MonoBehaviour
{
	/// <summary>
	/// The marker whose localPosition.x is moved along the track; its x is compared against object
	/// positions and END_POSITION to detect arrivals.
	/// </summary>
	public UnityEngine.GameObject Player;
	/// <summary>
	/// Within-floor progress, recomputed every frame from the marker's x in Start and Update.
	/// </summary>
	public UISlider DungeonProgressBar;
	/// <summary>
	/// Floor-by-floor progress; its local y is also the row on which MakeFloorObject places the
	/// floor markers.
	/// </summary>
	public UISlider DungeonFloorProgressBar;
	/// <summary>
	/// The play, pause and fast buttons get their sprites swapped by PlayGameClick, PauseGameClick
	/// and FastGameClick to show the current speed state.
	/// </summary>
	public UIImageButton PauseButton;
	public UIImageButton PlayButton;
	public UIImageButton FastButton;
	public UnityEngine.GameObject CardList;
	public UIImageButton Flip_Button;
	public UnityEngine.GameObject FloorObjPanel;
	public UnityEngine.GameObject DungeonSprite;
	public UnityEngine.GameObject DungeonObjPanel;
	/// <summary>
	/// One shared message popup reused by the creation, encounter and boss sequences; those
	/// sequences find its CFadePopUp, UILabel and TweenScale through GetComponentInChildren.
	/// </summary>
	public UnityEngine.GameObject DungeonCreatePopUp;
	public UnityEngine.GameObject DungeonCreateObject;
	public CDungeonLabel labelInit;
	public UnityEngine.GameObject Dungeon_PopUp;
	public UISprite Font_Sprite;
	public UISprite Object_Sprite;
	public CGenerateCard generateCard;
	public UnityEngine.GameObject chest_pop_eff;
	public UnityEngine.GameObject chest_Open_eff;
	public UnityEngine.GameObject FloorObj;
	public UnityEngine.GameObject Chest_Result_Pannel;
	public UnityEngine.GameObject Object_contact_Particle;
	public UnityEngine.GameObject MonsterUI;
	/// <summary>
	/// Shown after a lost battle or on a give-up request; is_giveUpCheck records which of the two
	/// opened it.
	/// </summary>
	public UnityEngine.GameObject DungeonGiveUpPanel;
	public UnityEngine.GameObject MonsterListObj;
	/// <summary>
	/// The two black panels that StartOpenBattle slides toward each other before a battle scene
	/// loads.
	/// </summary>
	public UISprite BlackLeftBg;
	public UISprite BlackRightBg;
	/// <summary>
	/// Prefab instantiated by ChestCreate for chest and rare-chest objects.
	/// </summary>
	public UnityEngine.GameObject ChestObj;
	/// <summary>
	/// Input blocker that CheckDontTouchEnable toggles every frame.
	/// </summary>
	public UnityEngine.GameObject DontTouchSprite;
	/// <summary>
	/// Six shadow slots, one per monster formation position; ShadowPosInit indexes this array by
	/// slot number, so six matches the largest formation.
	/// </summary>
	public UITexture[] Shadows = new UITexture[6];

	/// <summary>
	/// Track objects and the marker use x values between START_POSITION (-221) and END_POSITION
	/// (234), so FLOOR_MAX_LENGTH becomes 455.
	/// </summary>
	readonly float END_POSITION = 234f;
	readonly float START_POSITION = -221f;
	/// <summary>
	/// The floor markers span x from -227 to 219, which gives a FLOOR_LENGTH of 446.
	/// </summary>
	readonly float FLOOR_START_POSITION = -227f;
	readonly float FLOOR_END_POSITION = 219f;

	/// <summary>
	/// PlayerPosition holds the restored or reset marker position; toPlayerPosition is the target
	/// that MoveToPlayer walks the marker toward.
	/// </summary>
	Vector3 PlayerPosition = Vector3.zero;
	Vector3 toPlayerPosition = Vector3.zero;
	Vector3 OBJ_SCALE = new Vector3 (30f, 28f, 1f);
	/// <summary>
	/// A running cursor that advances by tempLength as each track object is placed.
	/// </summary>
	Vector3 OBJ_POSITION = Vector3.zero;
	/// <summary>
	/// The same kind of cursor for floor markers, advanced by tempFloorLegth.
	/// </summary>
	Vector3 FLOOR_OBJ_POSITION = Vector3.zero;

	TweenScale tweenScale;
	TweenScale tweenResultScale;

	float FLOOR_LENGTH;
	float FLOOR_MAX_LENGTH;

	public CScrollBG scrollBG;
	float PlayerPositionX;
	/// <summary>
	/// The spacing between track objects; it also sets the marker speed in MoveToPlayer, so a leg
	/// takes the same time however many objects there are.
	/// </summary>
	float tempLength;
	float tempFloorLegth;

	/// <summary>
	/// Lets PlayerPositionCheck pick a new target only once per leg. It is cleared when a target is
	/// set and set again on arrival or after a floor rebuild; without it, monsters would be
	/// respawned every frame.
	/// </summary>
	bool Position_Check = true;

	/// <summary>
	/// realUniqueId and realCheckCardOwn are parallel lists filled by GetUniqueId: element i of
	/// each describes the same selected card, as its serial and its owner letter.
	/// </summary>
	List<int> realUniqueId = new List<int> (50);

	List<string> realCheckCardOwn = new List<string> (50);	
	/// <summary>
	/// Floor markers in creation order, so index i is floor i+1 and the last entry is the boss
	/// marker.
	/// </summary>
	List<UnityEngine.GameObject> FloorObject = new List<UnityEngine.GameObject> ();
	CMakeDungeonOBJ makeDungeonObj;

	/// <summary>
	/// These flags are static, so other components can read them and their values survive from one
	/// instance to the next; Start resets several of them for that reason.
	/// </summary>
	public static bool Player_Start 	= false;
	/// <summary>
	/// True while an encounter popup or chest sequence is running; it stops movement and makes the
	/// speed buttons ignore clicks.
	/// </summary>
	public static bool isPopupCeck 		= false;
	public static bool isFriendCheck 	= false;
	public static bool isPause 			= false;
	/// <summary>
	/// Set when a continue is bought after a loss; consumed once the floor is rebuilt so that the
	/// current floor id is kept rather than advanced.
	/// </summary>
	public static bool isContinueDungeon 	= false;
	/// <summary>
	/// True while the track objects are being built; the movement, position checks and button
	/// handlers all wait on it.
	/// </summary>
	public static bool ObjectCreating 	= false;
	bool isFriendDetail		 	= false;
	public static bool isCardClick 		= true;
	/// <summary>
	/// Index of the next track object to reach. DungeonObjectContact increments it on contact, so
	/// afterwards ObjectIdx - 1 is the object just met.
	/// </summary>
	public static int ObjectIdx			= 0;

	/// <summary>
	/// Reused for resource paths and packet key names; every use first empties it with Remove(0,
	/// Length).
	/// </summary>
	StringBuilder builder = new StringBuilder (20);

	/// <summary>
	/// Set when the marker is sent past the last object; it is consumed once at the end position so
	/// the floor-clear packet is sent only once.
	/// </summary>
	bool SeverCheck		= false;
	/// <summary>
	/// Set when a continue is refused for lack of stars; Update reacts once the resulting popup
	/// closes and then clears it.
	/// </summary>
	bool isEnoughTear	= false;
	/// <summary>
	/// Keeps the ServerCompleteCheck loop alive; each of its exit branches sets it false.
	/// </summary>
	bool ServerComplete	= false;
	/// <summary>
	/// Chosen before the black panels close, then passed to LoadBattleScene by StartOpenBattle.
	/// </summary>
	CGlobalvariable.BATTLE_TYPE battle_Type;
	/// <summary>
	/// Set true when a clear or continue request is sent; this class only sets it true, and
	/// ServerCompleteCheck waits until it reads false.
	/// </summary>
	public static bool isSendClearDungeun = false;
	bool isTutorialCheck = false;

	/// <summary>
	/// Formation offsets for 1 to 6 monsters. The front row sits at z 700 with x 130 apart; extra
	/// monsters go in a back row at y 80, z 800. For example, four monsters give three in front
	/// plus one centred behind.
	/// </summary>
	readonly Vector3[] oneMonsterVec = 	new Vector3[] {new Vector3(0, 0, 700)};
	readonly Vector3[] twoMonsterVec = 	new Vector3[] {new Vector3(70, 0, 700), new Vector3(-70, 0, 700)};
	readonly Vector3[] threeMonsterVec =new Vector3[] {new Vector3(-130, 0, 700), new Vector3(0, 0, 700), new Vector3(130, 0, 700)};
	readonly Vector3[] fourMonsterVec = new Vector3[] {new Vector3(-130, 0, 700), new Vector3(0, 0, 700), new Vector3(130, 0, 700), new Vector3(0, 80, 800)};
	readonly Vector3[] fiveMonsterVec = new Vector3[] {new Vector3(-130, 0, 700), new Vector3(0, 0, 700), new Vector3(130, 0, 700), new Vector3(70, 80, 800), new Vector3(-70, 80, 800)};
	readonly Vector3[] sixeMonsterVec = new Vector3[] {new Vector3(-130, 0, 700), new Vector3(0, 0, 700), new Vector3(130, 0, 700), new Vector3(-130, 80, 800), new Vector3(0, 80, 800), new Vector3(130, 80, 800)};
	readonly Vector3 bossMonsterVec = new Vector3(0, 0, 700);
	/// <summary>
	/// Entry point: it resets the shared flags, restores the marker and speed buttons, sets both
	/// progress bars, picks the track-building coroutine and builds the floor markers.
	/// </summary>
	void Start()
	{
		CCommonSoundManager.Instance.Stop("BGM");
		// These statics keep their values from any earlier run of this screen, so they are cleared
		// before anything reads them.
		ObjectCreating 	= false;
		Player_Start 	= false;
		isCardClick 	= true;
		isFriendCheck 	= false;
		DontTouchSprite.SetActiveRecursively (false);
		
		// True keeps StartOpenBattle idle until a monster encounter clears it.
		CDungeonProcessData.Instance.isOpenBlackBg = true;
		
		// 234 - (-221) = 455, the full track width that the progress bar and spacing divide.
		FLOOR_MAX_LENGTH = END_POSITION - START_POSITION;
		
		PlayerPosition = Player.transform.localPosition;
		CDungeonProcessData.Instance.DungeonEnterSuccess = false;
		
		// Zero means no position was saved. In that case PlayerPositionX keeps its default of 0
		// and the marker starts at x 0.
		if(CDungeonProcessData.Instance.PlayerPositionX != 0)
		{
			PlayerPositionX = CDungeonProcessData.Instance.PlayerPositionX;
		}
		
		PlayerPosition.x = PlayerPositionX;
		toPlayerPosition = PlayerPosition;
		
		Player.transform.localPosition = PlayerPosition;
		PlayButton.enabled = false;
		
		// Restores the saved 2x speed look. The buttons are disabled while their sprite names
		// change and are then re-enabled and resized to their sprites.
		if(CGlobalvariable.PRE_BATTLE_SPEED == 2f)
		{
			PlayButton.enabled = PauseButton.enabled = FastButton.enabled = false;
			
			PlayButton.normalSprite 		= "choice_bt_1speed_on";
			PauseButton.normalSprite 		= "choice_bt_pause_on";
			FastButton.normalSprite 	= "choice_bt_2speed_off";
			
			PlayButton.enabled = PauseButton.enabled = FastButton.enabled = true;
			PlayButton.target.MakePixelPerfect();
			PauseButton.target.MakePixelPerfect();
			FastButton.target.MakePixelPerfect();
		}
		else
		{
			// At any other speed, only the play button's normal, hover and pressed states are set,
			// all to the same sprite.
			PlayButton.normalSprite = PlayButton.hoverSprite = PlayButton.pressedSprite = "choice_bt_1speed_off";
		}
		
		PlayButton.enabled = true;
		PlayButton.target.MakePixelPerfect();
		
		// |(234 - x - 455) / 455| reduces to (x + 221) / 455. So x = -221 gives 0, x = 234 gives
		// 1, and x = 6.5 gives 0.5.
		DungeonProgressBar.sliderValue = 
			Mathf.Abs((END_POSITION - Player.transform.localPosition.x - FLOOR_MAX_LENGTH) / FLOOR_MAX_LENGTH);
		
		// For floor 3 of 5, (3 - 1) / (5 - 1) = 0.5.
		DungeonFloorProgressBar.sliderValue = 
			(float)(CDungeonProcessData.Instance.currFloor - 1) / (float)(CDungeonProcessData.Instance.MaxFloorLength - 1);
		
		// On a boss floor, if the marker is not yet at the end, the boss track is built with
		// animation. If it is at the end after a lost battle, the track is rebuilt silently and
		// NoneMakeDungeonObject opens the give-up panel. If it is at the end after a won battle,
		// nothing is built here.
		if(CDungeonProcessData.Instance.DungeonBossCheck)
		{
			if(CGlobalvariable.isTutorialUser)
			{
				CTutorial.tutorialStep = CTutorial.TUTORIAL_STEP.STEP_6;
				CTutorialType.tutorialMsg = CTutorialType.TUTORIAL_MSG.MSG_03400;
				CTutorial.isCloseView = true;
			}
			
			if(Player.transform.localPosition.x != END_POSITION)
			{
				StartCoroutine("MakeBossFloorObject");
			}
			else
			{
				if(!CGlobalvariable.isBattleWin)
				{
					if(isPopupCeck == false && ObjectCreating == false)
					{
						StartCoroutine("NoneMakeDungeonObject");
					}
				}
			}
		}
		else
		{
			// isDungeonPlay is set by LoadBattleScene, so a return from battle rebuilds the track
			// instantly; a fresh floor gets the animated build.
			if(CDungeonProcessData.Instance.isDungeonPlay)
			{
				StartCoroutine("NoneMakeDungeonObject");
			}
			else
			{
				StartCoroutine("MakeDungeonObject");
			}
		}
		
		// The floor markers are built in every case, whichever coroutine was started.
		MakeFloorObject();
	}

	/// <summary>
	/// The order matters: the blocker and labels are refreshed first, then PlayerPositionCheck sets
	/// a target, StartOpenBattle advances the transition, and MoveToPlayer moves toward the target
	/// chosen in this same frame.
	/// </summary>
	void Update()
	{
		
		CheckDontTouchEnable();
		
		if(CImagePopup.isVisible)
		{
			// While the image popup is visible, ChangeOverPosition is called whenever the popup's
			// local z is greater than -400.
			if(CImagePopup.instance.gameObject.transform.localPosition.z > -400f)
			{
				CImagePopup.instance.ChangeOverPosition();
			}
		}
		
		if(CGlobalvariable.isTutorialUser)
		{
			// isTutorialCheck makes the tutorial start movement exactly once, when the tutorial
			// message reaches MSG_02700.
			if(!isTutorialCheck)
			{
				if(CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_02700)
				{
					PlayGameClick();
					isTutorialCheck = true;
				}
			}
		}

		// Comparing the label text to the stored values refreshes the labels only when gold or
		// stars have changed, not every frame.
		if(CUserData.Instance.preGold.ToString() != CDungeonLabel.instance.dungeon_Gold.text || CUserData.Instance.preStar.ToString() != CDungeonLabel.instance.dungeon_Star.text)
		{
			CDungeonLabel.instance.InitLabel();
		}
		
		// Handled only after the lack-of-star popup has closed. Confirming it opens the mini shop
		// web view with the encrypted user id and market name. The flag is cleared either way, so
		// this runs once per refusal.
		if(isEnoughTear && !CImagePopup.isVisible)
		{
			if(CImagePopup.isConfirmPress)
			{
				string miniShopUrl = string.Format(CPatcher.miniShopUrl + "?userid={0}&market={1}",
				                                   Cryption.EncryptString(CUserData.Instance.userId),
				                                   Cryption.EncryptString(InAppManager.Instance.GetMarketName()));
				
				WebMediator.LoadUrl(miniShopUrl);
				WebMediator.SetMargin((int)CGlobalvariable.WEB_WIDTH, (int)CGlobalvariable.WEB_HEIGHT, (int)CGlobalvariable.WEB_WIDTH, (int)CGlobalvariable.WEB_HEIGHT);
				WebMediator.Show();
			}
			
			isEnoughTear = false;
		}
		
		// The same progress formula as in Start, updated as the marker moves.
		DungeonProgressBar.sliderValue = 
			Mathf.Abs((END_POSITION - Player.transform.localPosition.x - FLOOR_MAX_LENGTH) / FLOOR_MAX_LENGTH);
		

		PlayerPositionCheck();
		StartOpenBattle();
		MoveToPlayer();
	}

	/// <summary>
	/// Builds the boss floor track. Every object is placed at END_POSITION, one at a time, each
	/// waiting for its fade-in. A create message and then a success message are shown, and movement
	/// is enabled at the end.
	/// </summary>
	private IEnumerator MakeBossFloorObject()
	{
		// The old registry is cleared because the loop below re-adds keys 0 to Count-1, and a
		// duplicate key would make Dictionary.Add throw.
		CDungeonProcessData.Instance.DungeonObjDic.Clear ();
		ObjectCreating = true;
		DungeonCreatePopUp.SetActiveRecursively (true);
		DungeonCreatePopUp.GetComponentInChildren<CFadePopUp> ().enabled = true;
		DungeonCreatePopUp.GetComponentInChildren<UILabel> ().text = Localization.instance.Get ("dungeon_create_message");
		DungeonCreatePopUp.GetComponentInChildren<TweenScale> ().Play (true);
		
		// Destroy takes effect at the end of the frame, so the children stay in place and
		// childCount holds while this loop indexes them.
		for (int i = 0; i < DungeonObjPanel.transform.childCount; i++) {
			GameObject.DestroyObject (DungeonObjPanel.transform.GetChild (i).gameObject);
		}

		// The objects sit 12 units below the marker's y. This variant does not advance x, so all
		// of them share the end position.
		OBJ_POSITION = new Vector3 (END_POSITION, Player.transform.localPosition.y - 12f, 0f);
		for (int i = 0; i < CDungeonProcessData.Instance.DungeonProcessList.Count; i++) {
			
			// With 5 objects this is 455 / 5 = 91, which MoveToPlayer later uses for speed.
			tempLength = FLOOR_MAX_LENGTH / CDungeonProcessData.Instance.DungeonProcessList.Count;
			
			GameObject getObj = (GameObject)Instantiate (DungeonSprite);
			GameObject GO = (GameObject)Instantiate (DungeonCreateObject);
			
			GO.transform.parent = DungeonObjPanel.transform;
			GO.transform.localPosition = OBJ_POSITION;
			
			getObj.transform.parent = DungeonObjPanel.transform;
			getObj.transform.localPosition = OBJ_POSITION;
			getObj.transform.localScale = OBJ_SCALE;
			
			makeDungeonObj = getObj.GetComponentInChildren<CMakeDungeonOBJ> ();
			
			// A chest (type 2) whose first entry has a Floor_ID above 100 becomes type 4.
			// ChestCreate and ShowPopUp handle type 4 separately. Because the shared list is
			// rewritten here, later rebuilds see 4 directly.
			if(CDungeonProcessData.Instance.DungeonProcessList[i] == 2)
			{
				if(CDungeonProcessData.Instance.DungeonFloorTypeDic[i][0].Floor_ID > 100)
				{
					CDungeonProcessData.Instance.DungeonProcessList[i] = 4;
				}
			}
			
			makeDungeonObj.ObjectSpriteChange(CDungeonProcessData.Instance.DungeonProcessList[i]);
			getObj.GetComponent<TweenAlpha>().enabled = true;
			CDungeonProcessData.Instance.DungeonObjDic.Add(i, makeDungeonObj);
			
			// Waiting one fade duration per object makes the objects appear one after another.
			yield return new WaitForSeconds (getObj.GetComponent<TweenAlpha>().duration);
		}
		DungeonCreatePopUp.GetComponentInChildren<TweenScale> ().Play (false);
		DungeonCreatePopUp.GetComponentInChildren<CFadePopUp> ().enabled = false;
		yield return new WaitForSeconds (DungeonCreatePopUp.GetComponentInChildren<TweenScale> ().duration + 0.5f);
		DungeonCreatePopUp.GetComponentInChildren<UILabel> ().text = Localization.instance.Get ("dungeon_create_success");
		DungeonCreatePopUp.GetComponentInChildren<TweenScale> ().Play (true);
		yield return new WaitForSeconds (DungeonCreatePopUp.GetComponentInChildren<TweenScale> ().duration + 1f);
		DungeonCreatePopUp.GetComponentInChildren<TweenScale> ().Play (false);
		yield return new WaitForSeconds (DungeonCreatePopUp.GetComponentInChildren<TweenScale> ().duration);
		DungeonCreatePopUp.SetActiveRecursively (false);
		
		yield return new WaitForSeconds(0.5f);
		// Movement starts only after the popup has been hidden and a further half second has
		// passed.
		Player_Start = true;
		ObjectCreating = false;
		
		// Reapplies the saved 2x speed to scrollBG and the buttons once movement is allowed.
		if(CGlobalvariable.PRE_BATTLE_SPEED == 2f)
		{
			FastGameClick();
		}
	}
	
	/// <summary>
	/// Builds a normal floor track with animation. Objects are spread evenly between the two ends,
	/// each fades in in turn, and after the create and success messages movement is enabled.
	/// </summary>
	private IEnumerator MakeDungeonObject()
	{
		CDungeonProcessData.Instance.DungeonObjDic.Clear ();
		ObjectCreating = true;
		DungeonCreatePopUp.SetActiveRecursively (true);
		DungeonCreatePopUp.GetComponentInChildren<CFadePopUp> ().enabled = true;
		DungeonCreatePopUp.GetComponentInChildren<UILabel> ().text = Localization.instance.Get ("dungeon_create_message");
		DungeonCreatePopUp.GetComponentInChildren<TweenScale> ().Play (true);
		
		for (int i = 0; i < DungeonObjPanel.transform.childCount; i++) {
			GameObject.DestroyObject (DungeonObjPanel.transform.GetChild (i).gameObject);
		}

		OBJ_POSITION = new Vector3 (START_POSITION, Player.transform.localPosition.y - 12f, 0f);
		for (int i = 0; i < CDungeonProcessData.Instance.DungeonProcessList.Count; i++) {
			
			/* 퍼센트에 맞춰서 길이 배치하기 */
			tempLength = FLOOR_MAX_LENGTH / (CDungeonProcessData.Instance.DungeonProcessList.Count + 1);
			OBJ_POSITION.x = OBJ_POSITION.x + tempLength;
			
			GameObject getObj = (GameObject)Instantiate (DungeonSprite);
			GameObject GO = (GameObject)Instantiate (DungeonCreateObject);
			
			GO.transform.parent = DungeonObjPanel.transform;
			GO.transform.localPosition = OBJ_POSITION;
			
			getObj.transform.parent = DungeonObjPanel.transform;
			getObj.transform.localPosition = OBJ_POSITION;
			getObj.transform.localScale = OBJ_SCALE;
			
			makeDungeonObj = getObj.GetComponentInChildren<CMakeDungeonOBJ> ();
			
			if(CDungeonProcessData.Instance.DungeonProcessList[i] == 2)
			{
				if(CDungeonProcessData.Instance.DungeonFloorTypeDic[i][0].Floor_ID > 100)
				{
					CDungeonProcessData.Instance.DungeonProcessList[i] = 4;
				}
			}
			
			makeDungeonObj.ObjectSpriteChange(CDungeonProcessData.Instance.DungeonProcessList[i]);
			getObj.GetComponent<TweenAlpha>().enabled = true;
			CDungeonProcessData.Instance.DungeonObjDic.Add(i, makeDungeonObj);
			
			yield return new WaitForSeconds (getObj.GetComponent<TweenAlpha>().duration);
		}
		DungeonCreatePopUp.GetComponentInChildren<TweenScale> ().Play (false);
		DungeonCreatePopUp.GetComponentInChildren<CFadePopUp> ().enabled = false;
		yield return new WaitForSeconds (DungeonCreatePopUp.GetComponentInChildren<TweenScale> ().duration + 0.5f);
		DungeonCreatePopUp.GetComponentInChildren<UILabel> ().text = Localization.instance.Get ("dungeon_create_success");
		DungeonCreatePopUp.GetComponentInChildren<TweenScale> ().Play (true);
		yield return new WaitForSeconds (DungeonCreatePopUp.GetComponentInChildren<TweenScale> ().duration + 0.5f);
		DungeonCreatePopUp.GetComponentInChildren<TweenScale> ().Play (false);
		yield return new WaitForSeconds (DungeonCreatePopUp.GetComponentInChildren<TweenScale> ().duration);
		DungeonCreatePopUp.SetActiveRecursively (false);
		
		yield return new WaitForSeconds(0.5f);
		
		Player_Start = true;
		
		ObjectCreating = false;		
		
		// At tutorial step 4 the run pauses right away and skips the speed restore below.
		if(CGlobalvariable.isTutorialUser)
		{
			if(CTutorial.tutorialStep == CTutorial.TUTORIAL_STEP.STEP_4)
			{
				PauseGameClick();
				yield break;
			}
		}
		
		if(CGlobalvariable.PRE_BATTLE_SPEED == 2f)
		{
			FastGameClick();
		}
	}
	
	/// <summary>
	/// Rebuilds the same evenly spaced layout instantly, with no popup and no per-object wait, for
	/// returns from a battle.
	/// </summary>
	private IEnumerator NoneMakeDungeonObject()
	{
		
		CDungeonProcessData.Instance.DungeonObjDic.Clear ();
		ObjectCreating = true;
		
		for (int i = 0; i < DungeonObjPanel.transform.childCount; i++) {
			GameObject.DestroyObject (DungeonObjPanel.transform.GetChild (i).gameObject);
		}
		
		OBJ_POSITION = new Vector3 (START_POSITION, Player.transform.localPosition.y - 12f, 0f);
		for (int i = 0; i < CDungeonProcessData.Instance.DungeonProcessList.Count; i++) {
			
			tempLength = FLOOR_MAX_LENGTH / (CDungeonProcessData.Instance.DungeonProcessList.Count + 1);
			OBJ_POSITION.x = OBJ_POSITION.x + tempLength;
			
			GameObject getObj = (GameObject)Instantiate (DungeonSprite);
			
			getObj.transform.parent = DungeonObjPanel.transform;
			getObj.transform.localPosition = OBJ_POSITION;
			getObj.transform.localScale = OBJ_SCALE;
			
			makeDungeonObj = getObj.GetComponentInChildren<CMakeDungeonOBJ> ();
			
			if(CDungeonProcessData.Instance.DungeonProcessList[i] == 2)
			{
				if(CDungeonProcessData.Instance.DungeonFloorTypeDic[i][0].Floor_ID > 100)
				{
					CDungeonProcessData.Instance.DungeonProcessList[i] = 4;
				}
			}
			
			makeDungeonObj.ObjectSpriteChange(CDungeonProcessData.Instance.DungeonProcessList[i]);
			getObj.GetComponent<TweenAlpha>().enabled = true;
			CDungeonProcessData.Instance.DungeonObjDic.Add(i, makeDungeonObj);
		}
		
		// After half a second: a win resumes movement and banks the rewards of ObjectIdx - 1, the
		// monster just fought; a loss stops movement and opens the give-up panel.
		yield return new WaitForSeconds(0.5f); 
		ObjectCreating = false;
		
		if(CGlobalvariable.isBattleWin)
		{
			Player_Start = true;

			InsertRewardData(ObjectIdx - 1);
			
			if(CGlobalvariable.PRE_BATTLE_SPEED == 2f)
			{
				FastGameClick();
			}
		}
		else
		{
			// ObjectCreating was cleared just above, so this test depends only on isPopupCeck.
			if(isPopupCeck == false && ObjectCreating == false)
			{
				Player_Start = false;
				// False marks the panel as opened by a loss rather than by the give-up button.
				CDungeonProcessData.Instance.is_giveUpCheck = false;
				DungeonGiveUpPanel.SetActiveRecursively(true);
			}
		}
	}
	
	
	/// <summary>
	/// Lays out one marker per floor. The first is at FLOOR_START_POSITION, the middle ones are
	/// spaced by 446 / (MaxFloorLength - 1), and the last is the boss marker at FLOOR_END_POSITION.
	/// With 5 floors the step is 111.5, giving x -227, -115.5, -4, 107.5 and 219.
	/// </summary>
	void MakeFloorObject()
	{
		FLOOR_OBJ_POSITION = new Vector3 (FLOOR_START_POSITION, DungeonFloorProgressBar.transform.localPosition.y, 0f);
		FLOOR_LENGTH = FLOOR_END_POSITION - FLOOR_START_POSITION;
		
		// The loop runs i from 0 to MaxFloorLength - 1, so it makes exactly MaxFloorLength
		// markers, in order.
		for(int i = 0; i <= CDungeonProcessData.Instance.MaxFloorLength - 1; i ++)
		{
			GameObject preObj;
			
			if(i == CDungeonProcessData.Instance.MaxFloorLength - 1)
			{
				preObj = (GameObject)Instantiate(FloorObj);
				preObj.transform.parent = FloorObjPanel.transform;
				preObj.transform.localPosition = new Vector3(FLOOR_END_POSITION, DungeonFloorProgressBar.transform.localPosition.y, 0);
				preObj.GetComponent<UISprite>().spriteName = "choice_progress_boss";
				preObj.GetComponent<UISprite>().MakePixelPerfect();
				tempFloorLegth = FLOOR_LENGTH / (CDungeonProcessData.Instance.MaxFloorLength - 1);
			}
			else if(i == 0)
			{
				preObj = (GameObject)Instantiate(FloorObj);
				preObj.transform.parent = FloorObjPanel.transform;
				preObj.transform.localPosition = FLOOR_OBJ_POSITION;
				
				if(CDungeonProcessData.Instance.currFloor == 1)
				{
					preObj.GetComponent<UISprite>().spriteName = "choice_progress_line_get_in ";
				}
				else
				{
					preObj.GetComponent<UISprite>().spriteName = "choice_progress_line_point_off";
				}
				
				preObj.GetComponent<UISprite>().MakePixelPerfect();
			}
			else
			{
				preObj = (GameObject)Instantiate(FloorObj);
				
				tempFloorLegth = FLOOR_LENGTH / (CDungeonProcessData.Instance.MaxFloorLength - 1);
				FLOOR_OBJ_POSITION.x = FLOOR_OBJ_POSITION.x + tempFloorLegth;
				preObj.transform.parent = FloorObjPanel.transform;
				preObj.transform.localPosition = FLOOR_OBJ_POSITION;
				// In this first pass, middle markers for floors before the current one get
				// point_off and later ones get point_on.
				if(CDungeonProcessData.Instance.currFloor - 1 >= i)
				{
					preObj.GetComponent<UISprite>().spriteName = "choice_progress_line_point_off";
				}
				else
				{
					preObj.GetComponent<UISprite>().spriteName = "choice_progress_line_point_on";
				}
				
				preObj.GetComponent<UISprite>().MakePixelPerfect();
			}
			
			FloorObject.Add(preObj);
		}
		
		// The second pass overrides the first currFloor markers: the current floor gets the get_in
		// sprite and earlier floors get point_off. On floor 1 this only touches the first marker.
		for(int i = 0; i < CDungeonProcessData.Instance.currFloor; i ++)
		{
			if(i == CDungeonProcessData.Instance.currFloor - 1)
			{
				FloorObject[i].GetComponent<UISprite>().spriteName = "choice_progress_line_get_in ";
				FloorObject[i].GetComponent<UISprite>().MakePixelPerfect();
			}
			else
			{
				FloorObject[i].GetComponent<UISprite>().spriteName = "choice_progress_line_point_off";
				FloorObject[i].GetComponent<UISprite>().MakePixelPerfect();
			}
		}
	}
	
	/// <summary>
	/// Runs each frame while movement is allowed and decides what happens next. It may send the
	/// marker to the end for a boss or floor clear, react when the marker stands at the end, spawn
	/// the next encounter and set it as the target, or trigger the contact on arrival. The exact
	/// float comparisons work because Vector3.MoveTowards lands exactly on its target.
	/// </summary>
	void PlayerPositionCheck()
	{
		if (Player_Start && isCardClick && !CFriendDetail.instance.isShowPopUp && !ObjectCreating) {
			
			// In a continued boss run, the walk ends at the last object's index: the marker is
			// sent to the end and the boss is spawned there.
			if(ObjectIdx == CDungeonProcessData.Instance.DungeonObjDic.Count - 1 && CDungeonProcessData.Instance.isContinueBosss && Position_Check)
			{
				toPlayerPosition.x = END_POSITION;
				BossMonsterCreate();
				Position_Check = false;
			}
			else if(ObjectIdx == CDungeonProcessData.Instance.DungeonObjDic.Count && Position_Check)
			{
				// When the next floor is the last one, the boss model is spawned in advance,
				// before the end is reached.
				if(CDungeonProcessData.Instance.currFloor == CDungeonProcessData.Instance.MaxFloorLength-1)
				{
					BossMonsterCreate();
				}
				
				// Saving the end position lets a reload restore the marker there.
				CDungeonProcessData.Instance.PlayerPositionX = END_POSITION;
				toPlayerPosition.x = END_POSITION;
				Position_Check = false;
				SeverCheck = true;
			}
			else 
			{
				// At the end of the track: a continued boss run opens the boss card selection (or
				// the tutorial view); otherwise the floor-clear request is sent once. It returns
				// either way, so the object branches below are skipped.
				if(ObjectIdx == CDungeonProcessData.Instance.DungeonObjDic.Count)
				{
					if(Player.transform.localPosition.x == END_POSITION)
					{
						if(CDungeonProcessData.Instance.isContinueBosss)
						{
							battle_Type = CGlobalvariable.BATTLE_TYPE.BOSS_MODE;
							Player_Start = false;
							Position_Check = false;
							
							if(CGlobalvariable.isTutorialUser)
							{
								CTutorial.isShowView = true;
							}
							else
							{
								CSelectCard.instance.CardSelection(CSelectCard.Card_Selection.BOSS_CARD_SELECTION);
							}
						}
						else
						{
							if(SeverCheck)
							{
								NextFloorSeverConect();
								SeverCheck = false;
							}
						}
						
						return;
					}
				}
				
				if(ObjectIdx != CDungeonProcessData.Instance.DungeonObjDic.Count)
				{
					// Not yet at the next object: the previous encounter's models are cleared,
					// shadows hidden, the next monster or chest spawned, and that object's x set
					// as the target. Clearing Position_Check keeps this from repeating every frame
					// of the walk.
					if(Player.transform.localPosition.x != CDungeonProcessData.Instance.DungeonObjDic[ObjectIdx].objectPositionX && Position_Check)
					{
						for(int i = 0; i < scrollBG.MonsterObj.transform.childCount; i ++)
						{
							GameObject.DestroyObject(scrollBG.MonsterObj.transform.GetChild(i).gameObject);
						}
						
						for(int i = 0; i < scrollBG.ShadowsObj.transform.childCount; i ++)
						{
							scrollBG.ShadowsObj.transform.GetChild(i).gameObject.active = false;
						}
						
						MonsterCreate();
						ChestCreate();
						
						toPlayerPosition.x = CDungeonProcessData.Instance.DungeonObjDic[ObjectIdx].objectPositionX;
						Position_Check = false;
						
						return;
					}
				}
				
				if(ObjectIdx != CDungeonProcessData.Instance.DungeonObjDic.Count)
				{
					if(Player.transform.localPosition.x == CDungeonProcessData.Instance.DungeonObjDic[ObjectIdx].objectPositionX) 
					{
						// The marker's x is saved before stopping, so after a battle scene Start
						// restores the marker at this object.
						CDungeonProcessData.Instance.PlayerPositionX = toPlayerPosition.x;
						
						Player_Start = false;

						if(isCardClick)
						{
							DungeonObjectContact(CDungeonProcessData.Instance.DungeonObjDic[ObjectIdx].objectType);
						}
						
						// Re-armed so that, once the encounter releases Player_Start, the next
						// frame targets the following object.
						Position_Check = true;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Starts the encounter for the object just reached. Monster, chest and rare-chest objects
	/// switch to visited sprites 5, 6 and 7 and are written back into the shared list, and then
	/// ObjectIdx moves on. A coroutine started here runs up to its first yield before the
	/// increment, so its early code still sees the old index.
	/// </summary>
	void DungeonObjectContact(int type)
	{
		StopCoroutine("ShowPopUp");
		// Set before the popup starts, so movement, the speed buttons and MoveToPlayer stop at
		// once.
		isPopupCeck = true;
		
		switch(type)
		{
			case 0: 
				StartCoroutine(ShowPopUp(type));
				break;
			case 1: 
				StartCoroutine(ShowPopUp(type));
				CDungeonProcessData.Instance.DungeonObjDic[ObjectIdx].ObjectSpriteChange(5);
				// After the sprite change, the object's objectType is copied into the shared list
				// so that a later rebuild from the list passes that value to ObjectSpriteChange.
				CDungeonProcessData.Instance.DungeonProcessList[ObjectIdx] = CDungeonProcessData.Instance.DungeonObjDic[ObjectIdx].objectType;
				break;
			case 2:
				StartCoroutine(ShowPopUp(type));
				CDungeonProcessData.Instance.DungeonObjDic[ObjectIdx].ObjectSpriteChange(6);
				CDungeonProcessData.Instance.DungeonProcessList[ObjectIdx] = CDungeonProcessData.Instance.DungeonObjDic[ObjectIdx].objectType; break;
			case 3: 
				StartCoroutine(ShowPopUp(type));
				break;
			case 4: 
				StartCoroutine(ShowPopUp(type));
				CDungeonProcessData.Instance.DungeonObjDic[ObjectIdx].ObjectSpriteChange(7);
				CDungeonProcessData.Instance.DungeonProcessList[ObjectIdx] = CDungeonProcessData.Instance.DungeonObjDic[ObjectIdx].objectType;
				break;
		}

		// After this, ObjectIdx - 1 names the object just met; LoadBattleScene, ChestResultLabel
		// and InsertRewardData all rely on that.
		ObjectIdx++;
	}

	/// <summary>
	/// Plays the encounter for each object type. Type 0 resumes at once. A monster shows its
	/// message and then hands off to StartOpenBattle. A chest or rare chest shows its message and
	/// then opens the spawned chest with its reward text. A friend runs FriendContactSequence.
	/// </summary>
	private IEnumerator ShowPopUp(int type) {
				
		// The int type is cast straight to the enum, so the values 0 to 4 must keep their meaning
		// in both places.
		CGlobalvariable.dungoeon_Type = (CGlobalvariable.DUNGEON_OBJ_TYPE)type;
		
		switch(type)
		{
		case 0: 
			isPopupCeck = false;
			Player_Start = true;
			break;
		case 1: 
			CSoundManager.Instance.PlayOneShot("Popup_Mon");
			
			DungeonCreatePopUp.SetActiveRecursively (true);
			DungeonCreatePopUp.GetComponentInChildren<CFadePopUp> ().enabled = false;
			DungeonCreatePopUp.GetComponentInChildren<UILabel> ().text = Localization.instance.Get ("dungeon_monster_contact");
			DungeonCreatePopUp.GetComponentInChildren<TweenScale> ().Play (true);
			
			yield return new WaitForSeconds(1f);
			
			DungeonCreatePopUp.GetComponentInChildren<TweenScale> ().Play (false);
			DungeonCreatePopUp.GetComponentInChildren<CFadePopUp> ().enabled = false;
			yield return new WaitForSeconds (DungeonCreatePopUp.GetComponentInChildren<TweenScale> ().duration);
			DungeonCreatePopUp.SetActiveRecursively (false);
			
			// The monster and shadow holders are put back at (0, 130, 1750) and scrollBG stops
			// treating a monster as present.
			scrollBG.MonsterObj.transform.localPosition = new Vector3(0, 130f, 1750);
			scrollBG.ShadowsObj.transform.localPosition = new Vector3(0, 130f, 1750);
			scrollBG.isMonster = false;
			
			DungeonCreatePopUp.SetActiveRecursively (false);
			CLoadingCircle.Instance.ShowLoadingCircle();
			Player_Start = false;
			Position_Check = false;
			battle_Type = CGlobalvariable.BATTLE_TYPE.NORMAL_MODE;
			// Clearing isOpenBlackBg is what lets StartOpenBattle begin closing the black panels
			// on the next frame, which then loads the normal battle.
			CDungeonProcessData.Instance.isOpenBlackBg = false;
			isPopupCeck = false;
			break;
		case 2: 
			CSoundManager.Instance.PlayOneShot("Popup_Mon");
			DungeonCreatePopUp.SetActiveRecursively (true);
			DungeonCreatePopUp.GetComponentInChildren<CFadePopUp> ().enabled = false;
			DungeonCreatePopUp.GetComponentInChildren<UILabel> ().text = Localization.instance.Get ("dungeon_chest_contact");
			DungeonCreatePopUp.GetComponentInChildren<TweenScale> ().Play (true);
			
			yield return new WaitForSeconds(1f);
			
			
			DungeonCreatePopUp.GetComponentInChildren<TweenScale> ().Play (false);
			DungeonCreatePopUp.GetComponentInChildren<CFadePopUp> ().enabled = false;
			yield return new WaitForSeconds (DungeonCreatePopUp.GetComponentInChildren<TweenScale> ().duration);
			DungeonCreatePopUp.SetActiveRecursively (false);
			
			// The first child of MonsterObj is the chest spawned by ChestCreate. ChestResultLabel
			// banks the rewards before it returns their text.
			scrollBG.MonsterObj.transform.GetChild(0).GetComponent<CDungeonChest>().ChestStartPopUp(ChestResultLabel());
			
			break;
		case 3: 
			isFriendCheck = true;
			// FriendContactSequence is started before DungeonObjectContact increments ObjectIdx,
			// so its first lookup still sees the friend's own index.
			StartCoroutine("FriendContactSequence");
			break;
		case 4: 
			CSoundManager.Instance.PlayOneShot("Popup_Mon");
			DungeonCreatePopUp.SetActiveRecursively (true);
			DungeonCreatePopUp.GetComponentInChildren<CFadePopUp> ().enabled = false;
			DungeonCreatePopUp.GetComponentInChildren<UILabel> ().text = Localization.instance.Get ("dungeon_rare_chest_contact");
			DungeonCreatePopUp.GetComponentInChildren<TweenScale> ().Play (true);
			yield return new WaitForSeconds(1f);
			DungeonCreatePopUp.GetComponentInChildren<TweenScale> ().Play (false);
			DungeonCreatePopUp.GetComponentInChildren<CFadePopUp> ().enabled = false;
			yield return new WaitForSeconds (DungeonCreatePopUp.GetComponentInChildren<TweenScale> ().duration);
			DungeonCreatePopUp.SetActiveRecursively (false);
			
			// The rare chest ends the same way as a normal chest; movement resumes when the
			// chest's closing tween reaches OnFinish.
			scrollBG.MonsterObj.transform.GetChild(0).GetComponent<CDungeonChest>().ChestStartPopUp(ChestResultLabel());
			break;
		}
	}
	
	/// <summary>
	/// Fills CGlobalvariable with what the battle scene needs: the dungeon name, the battle type,
	/// the monster list and the chest text. A normal battle takes every entry of the object at
	/// ObjectIdx - 1; a boss battle takes the dungeon table's boss. It then loads BattleScene.
	/// </summary>
	void LoadBattleScene(CGlobalvariable.BATTLE_TYPE battleType) {

		// dungeonSelectFloor is stored as a string and converted to int to key the floor table.
		CGlobalvariable.DungeonName = CTables.dungeonFloorTable[System.Convert.ToInt32(CUserData.Instance.dungeonSelectFloor)].Name;
		CGlobalvariable.battleType = battleType;
		// Cleared first so the previous battle's monsters are not carried into this one.
		CGlobalvariable.monster.Clear ();

		if(battleType == CGlobalvariable.BATTLE_TYPE.NORMAL_MODE)
		{
			for(int i = 0; i < CDungeonProcessData.Instance.DungeonFloorTypeDic[ObjectIdx - 1].Count; i ++)
			{
				int MonID = CDungeonProcessData.Instance.DungeonFloorTypeDic[ObjectIdx - 1][i].Floor_ID;
				CGlobalvariable.MonsterData tempData = new CGlobalvariable.MonsterData();
				int monLevel = CDungeonProcessData.Instance.DungeonFloorTypeDic[ObjectIdx - 1][i].Floor_Level;
				
				
				tempData.monsterLv = monLevel;
				tempData.monsterId = MonID;
				
				CGlobalvariable.monster.Add(tempData);
			}
			CGlobalvariable.battleChest = CDungeonProcessData.Instance.GetChestString(ObjectIdx - 1);
		}
		else if(battleType == CGlobalvariable.BATTLE_TYPE.BOSS_MODE)
		{
			CGlobalvariable.MonsterData tempData = new CGlobalvariable.MonsterData();
			int monLevel = CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].Boss_monster_Lv;
			
			tempData.monsterLv = monLevel;
			tempData.monsterId = CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].Boss_monster_id.id;
			
			CGlobalvariable.monster.Add(tempData);
			CGlobalvariable.battleChest = CDungeonProcessData.Instance.GetBossChestString();
		}
		
		// isDungeonPlay tells Start, on return, to rebuild the track instantly through
		// NoneMakeDungeonObject.
		CDungeonProcessData.Instance.isDungeonPlay = true;
		StartCoroutine(CUtil.AsyncLoadLevel("BattleScene"));
	}
	
	/// <summary>
	/// Shows a friend encounter. A friend userId of "0" means there is no friend, and movement
	/// resumes at once. Otherwise the message is shown and the friend's detail popup is opened.
	/// Either way FriendPopUpCloseCheck starts and keeps polling until the detail popup is closed.
	/// </summary>
	private IEnumerator FriendContactSequence()
	{
		// This test runs before DungeonObjectContact increments ObjectIdx, while the lookup after
		// the yields runs after it. The two index expressions therefore point at the same friend
		// entry.
		if(CDungeonProcessData.Instance.DungeonContactFriendDic[ObjectIdx].userId != "0")
		{
			CSoundManager.Instance.PlayOneShot("Contact_Friend");
			DungeonCreatePopUp.SetActiveRecursively (true);
			DungeonCreatePopUp.GetComponentInChildren<CFadePopUp> ().enabled = false;
			DungeonCreatePopUp.GetComponentInChildren<UILabel> ().text = Localization.instance.Get ("dungeon_friend_message");
			DungeonCreatePopUp.GetComponentInChildren<TweenScale> ().Play (true);
			yield return new WaitForSeconds(1f);
			
			DungeonCreatePopUp.GetComponentInChildren<TweenScale> ().Play (false);
			DungeonCreatePopUp.GetComponentInChildren<CFadePopUp> ().enabled = false;
			yield return new WaitForSeconds (DungeonCreatePopUp.GetComponentInChildren<TweenScale> ().duration);			
			
			CFriendDetail.instance.ShowDetailFriendInfo(
				CDungeonProcessData.Instance.DungeonContactFriendDic[ObjectIdx - 1]);
		}
		else
		{
			isFriendDetail 	= false;
			Player_Start 	= true;
			isFriendCheck 	= false;
		}
		
		// Set after the branch in both cases, so the close check always runs; once the detail
		// popup is no longer shown, it releases the friend and popup flags.
		isFriendDetail 	= true;
		StartCoroutine("FriendPopUpCloseCheck");
	}
	
	/// <summary>
	/// Adds one object's rewards to the dungeon totals and, in parallel, to the per-floor
	/// Floor*Storage tallies that RemoveRewardData subtracts. Cards with id 0, panels with level 0
	/// and zero amounts are skipped. For example, 50 gold raises both DungeonRewardGold and
	/// FloorGoldStorage by 50.
	/// </summary>
	void InsertRewardData(int index)
	{
		for(int i = 0; i < CDungeonProcessData.Instance.DungeonCardDic[index].Count; i ++)
		{
			if(CDungeonProcessData.Instance.DungeonCardDic[index][i].cardID != 0)
			{
				CDungeonProcessData.Instance.DungeonRewardCard.Add (CDungeonProcessData.Instance.DungeonCardDic[index][i]);
				CDungeonProcessData.Instance.FloorCardStorage.Add(CDungeonProcessData.Instance.DungeonCardDic[index][i]);
			}
		}
		
		for(int i = 0; i < CDungeonProcessData.Instance.DungeonPanelDic[index].Count; i ++)
		{
			if(CDungeonProcessData.Instance.DungeonPanelDic[index][i].panelLevel != 0)
			{
				CDungeonProcessData.Instance.DungeonRewardPanel.Add(CDungeonProcessData.Instance.DungeonPanelDic[index][i]);
				CDungeonProcessData.Instance.FloorPanelStorage.Add(CDungeonProcessData.Instance.DungeonPanelDic[index][i]);
			}
		}
		
		if(CDungeonProcessData.Instance.DungeonFloorGold[index] != 0)
		{
			CDungeonProcessData.Instance.DungeonRewardGold = CDungeonProcessData.Instance.DungeonRewardGold +  
				CDungeonProcessData.Instance.DungeonFloorGold[index];
			CDungeonProcessData.Instance.FloorGoldStorage = CDungeonProcessData.Instance.FloorGoldStorage +
				CDungeonProcessData.Instance.DungeonFloorGold[index];
		}
		
		if(CDungeonProcessData.Instance.DungeonFloorStar[index] != 0)
		{
			CDungeonProcessData.Instance.DungeonRewardStar = CDungeonProcessData.Instance.DungeonRewardStar + 
				CDungeonProcessData.Instance.DungeonFloorStar[index];
			CDungeonProcessData.Instance.FloorStarStorage = CDungeonProcessData.Instance.FloorStarStorage + 
				CDungeonProcessData.Instance.DungeonFloorStar[index];
		}
		
		if(CDungeonProcessData.Instance.DungeonFloorPower[index] != 0)
		{
			CDungeonProcessData.Instance.DungeonRewardPowrer = CDungeonProcessData.Instance.DungeonRewardPowrer + 
				CDungeonProcessData.Instance.DungeonFloorPower[index];
			CDungeonProcessData.Instance.FloorPowerStorage = CDungeonProcessData.Instance.FloorPowerStorage + 
				CDungeonProcessData.Instance.DungeonFloorPower[index];
		}
		
		if(CDungeonProcessData.Instance.DungeonFloorExp[index] != 0)
		{
			CDungeonProcessData.Instance.DungeonRewardCardEXP = CDungeonProcessData.Instance.DungeonRewardCardEXP +
				CDungeonProcessData.Instance.DungeonFloorExp[index];
			CDungeonProcessData.Instance.FloorExpStorage = CDungeonProcessData.Instance.FloorExpStorage + 
				CDungeonProcessData.Instance.DungeonFloorExp[index];
		}
	}
	
	/// <summary>
	/// Takes the current floor's tallies back out of the dungeon totals: each stored card or panel
	/// is removed once, as its first equal entry, and the amounts are subtracted. For example, 300
	/// total gold with 120 gold tallied for the floor leaves 180. ServerCompleteCheck clears the
	/// tallies afterwards.
	/// </summary>
	void RemoveRewardData()
	{
		for(int i = 0; i < CDungeonProcessData.Instance.FloorCardStorage.Count; i ++)
		{
			CDungeonProcessData.Instance.DungeonRewardCard.Remove(CDungeonProcessData.Instance.FloorCardStorage[i]);
		}
		
		for(int i = 0; i < CDungeonProcessData.Instance.FloorPanelStorage.Count; i ++)
		{
			CDungeonProcessData.Instance.DungeonRewardPanel.Remove(CDungeonProcessData.Instance.FloorPanelStorage[i]);
		}
		
		CDungeonProcessData.Instance.DungeonRewardCardEXP = CDungeonProcessData.Instance.DungeonRewardCardEXP - 
			CDungeonProcessData.Instance.FloorExpStorage;
		CDungeonProcessData.Instance.DungeonRewardPowrer = CDungeonProcessData.Instance.DungeonRewardPowrer - 
			CDungeonProcessData.Instance.FloorPowerStorage;
		CDungeonProcessData.Instance.DungeonRewardStar = CDungeonProcessData.Instance.DungeonRewardStar - 
			CDungeonProcessData.Instance.FloorStarStorage;
		CDungeonProcessData.Instance.DungeonRewardGold = CDungeonProcessData.Instance.DungeonRewardGold - 
			CDungeonProcessData.Instance.FloorGoldStorage;
	}
	
	/// <summary>
	/// The rewards are banked before the text is built, so a chest's rewards count even if the
	/// popup is later dismissed.
	/// </summary>
	string ChestResultLabel()
	{
		InsertRewardData(ObjectIdx - 1);
		
		return CDungeonProcessData.Instance.GetChestString(ObjectIdx - 1);
	}
	
	/// <summary>
	/// Spawns the boss model for the selected dungeon from the path PacherData/Monster/R/R, where R
	/// is the boss's resource number.
	/// </summary>
	void BossMonsterCreate()
	{
		scrollBG.isMonster = true;
		
		builder.Remove(0, builder.Length);
		builder.Append("PacherData/Monster/");
		builder.Append(CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].Boss_monster_id.monster_resource_num);
		builder.Append("/");
		builder.Append(CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].Boss_monster_id.monster_resource_num);
		
		GameObject loadGO = (GameObject)CResLoader.Instance.ResourcesLoad(builder.ToString(), CResLoader.RES_LOAD_TYPE.MONSTER);
		
		GameObject monster = (GameObject)Instantiate
			(
				loadGO
			);

		monster.transform.parent = scrollBG.MonsterObj.transform;
		// RotateAroundLocal takes radians, so Mathf.PI is a half turn about the up axis; every
		// spawned monster gets this same turn.
		monster.transform.RotateAroundLocal(Vector3.up, Mathf.PI);
		monster.transform.localPosition = bossMonsterVec;
		monster.transform.localScale = Vector3.one * 5000f;
		
		// The boss uses shadow slot 0 at the boss offset.
		ShadowPosInit(0, bossMonsterVec, CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].Boss_monster_id.id);
	}
	
	/// <summary>
	/// Spawns the boss model from an asset bundle instead of Resources. The bundle is named by the
	/// resource number and read from the persistent data path with the platform file protocol, and
	/// is cached in monsterAssetBundles under that name.
	/// </summary>
	private IEnumerator LoadCardImageAssetBundle()
	{ 
		yield return new WaitForSeconds(0.1f);
		
		string monsterNum = CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].Boss_monster_id.monster_resource_num;
		
		string path = string.Format("Monster/{0}", monsterNum);
		
		string[] splitStr = path.Split(new char[]{'/'});
		
		// The path is "Monster/R", so splitting on '/' leaves R as the bundle name.
		string fileName = splitStr[1];
		
		GameObject monster = null;
		
		if(!CResLoader.Instance.monsterAssetBundles.ContainsKey(fileName))
		{
			builder.Remove(0, builder.Length);
			builder.Append(CUtil.GetFileProtocol());
			builder.Append(Application.persistentDataPath);
			builder.Append("/");
			builder.Append(CGlobalvariable.g_rootDirectory);
			builder.Append("/");
			builder.Append(path);
			builder.Append(CGlobalvariable.BUNDLE_FILE_EXTENTION);
			using(WWW www = new WWW(builder.ToString()))
			{
				while(!www.isDone)
				{
					yield return null;
				}
				
				// Checked again after the download, because the cache may have been filled while
				// this coroutine waited; in that case the monster falls back to ResourcesLoad.
				if(!CResLoader.Instance.monsterAssetBundles.ContainsKey(fileName))
				{
					monster = (GameObject)www.assetBundle.Load(fileName, typeof(GameObject));
					CResLoader.Instance.monsterAssetBundles.Add(fileName, www.assetBundle);
				}
				else
				{
					monster = (GameObject)CResLoader.Instance.ResourcesLoad(path, CResLoader.RES_LOAD_TYPE.MONSTER);
				}
			}
		}
		
		GameObject GO = (GameObject)Instantiate(monster);

		GO.transform.parent = scrollBG.MonsterObj.transform;
		GO.transform.RotateAroundLocal(Vector3.up, Mathf.PI);
		GO.transform.localPosition = bossMonsterVec;
		GO.transform.localScale = Vector3.one * 5000f;
		
		ShadowPosInit(0, bossMonsterVec, CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].Boss_monster_id.id);
	}

	/// <summary>
	/// Spawns a chest at (0, 0, 800) for chest (2) and rare-chest (4) objects only.
	/// ChestImageCreate gets the type so it can pick the look, and OnFinish is hooked to the
	/// chest's scale tween to end the encounter.
	/// </summary>
	void ChestCreate()
	{
		if(CDungeonProcessData.Instance.DungeonProcessList[ObjectIdx] != 2 
			&& CDungeonProcessData.Instance.DungeonProcessList[ObjectIdx] != 4)
		{
			return;
		}
		
		scrollBG.isMonster = true;
		
		GameObject GO = (GameObject) Instantiate (ChestObj);
		GO.transform.parent = scrollBG.MonsterObj.transform;
		GO.transform.localPosition = new Vector3(0, 0, 800);
		GO.transform.localScale = Vector3.one;

		GO.GetComponentInChildren<TweenScale>().onFinished = OnFinish;
		GO.GetComponent<CDungeonChest>().ChestImageCreate(CDungeonProcessData.Instance.DungeonProcessList[ObjectIdx]);		
	}

	//전투 전에 몬스터 출현패턴.
	void MonsterCreate()
	{
		// Only type 1 objects spawn monsters. The entry count of the object picks the formation
		// array, each monster is loaded by its Floor_ID from the monster table, and shadow slot i
		// follows it. A count outside 1 to 6 spawns nothing, although isMonster is still set.
		if(CDungeonProcessData.Instance.DungeonProcessList[ObjectIdx] != 1)
		{
			return;
		}
		scrollBG.isMonster = true;
		
		switch(CDungeonProcessData.Instance.DungeonFloorTypeDic[ObjectIdx].Count)
		{
			case 1:
				for(int i = 0; i < CDungeonProcessData.Instance.DungeonFloorTypeDic[ObjectIdx].Count; i ++)
				{
					builder.Remove(0, builder.Length);
					builder.Append("PacherData/Monster/");
					builder.Append(CTables.monsTertables[CDungeonProcessData.Instance.DungeonFloorTypeDic[ObjectIdx][i].Floor_ID].monster_resource_num);
					builder.Append("/");
					builder.Append(CTables.monsTertables[CDungeonProcessData.Instance.DungeonFloorTypeDic[ObjectIdx][i].Floor_ID].monster_resource_num);
					GameObject loadGO = (GameObject)CResLoader.Instance.ResourcesLoad(builder.ToString(), CResLoader.RES_LOAD_TYPE.MONSTER);
					
					GameObject monster = (GameObject) Instantiate (loadGO);
					
					monster.transform.parent = scrollBG.MonsterObj.transform;
					monster.transform.RotateAroundLocal(Vector3.up, Mathf.PI);
					monster.transform.localPosition = oneMonsterVec[i];
					monster.transform.localScale = Vector3.one * 5000f;
					
					ShadowPosInit(i, oneMonsterVec[i], CDungeonProcessData.Instance.DungeonFloorTypeDic[ObjectIdx][i].Floor_ID);
				}
			break;
			case 2:
				for(int i = 0; i < CDungeonProcessData.Instance.DungeonFloorTypeDic[ObjectIdx].Count; i ++)
				{
					builder.Remove(0, builder.Length);
					builder.Append("PacherData/Monster/");
					builder.Append(CTables.monsTertables[CDungeonProcessData.Instance.DungeonFloorTypeDic[ObjectIdx][i].Floor_ID].monster_resource_num);
					builder.Append("/");
					builder.Append(CTables.monsTertables[CDungeonProcessData.Instance.DungeonFloorTypeDic[ObjectIdx][i].Floor_ID].monster_resource_num);
					GameObject loadGO = (GameObject)CResLoader.Instance.ResourcesLoad(builder.ToString(), CResLoader.RES_LOAD_TYPE.MONSTER);
					
					GameObject monster = (GameObject) Instantiate (loadGO);
					
					monster.transform.parent = scrollBG.MonsterObj.transform;
					monster.transform.RotateAroundLocal(Vector3.up, Mathf.PI);
					monster.transform.localPosition = twoMonsterVec[i];
					monster.transform.localScale = Vector3.one * 5000f;
					
					ShadowPosInit(i, twoMonsterVec[i], CDungeonProcessData.Instance.DungeonFloorTypeDic[ObjectIdx][i].Floor_ID);
				}
			break;
			case 3:
				for(int i = 0; i < CDungeonProcessData.Instance.DungeonFloorTypeDic[ObjectIdx].Count; i ++)
				{
					builder.Remove(0, builder.Length);
					builder.Append("PacherData/Monster/");
					builder.Append(CTables.monsTertables[CDungeonProcessData.Instance.DungeonFloorTypeDic[ObjectIdx][i].Floor_ID].monster_resource_num);
					builder.Append("/");
					builder.Append(CTables.monsTertables[CDungeonProcessData.Instance.DungeonFloorTypeDic[ObjectIdx][i].Floor_ID].monster_resource_num);
					GameObject loadGO = (GameObject)CResLoader.Instance.ResourcesLoad(builder.ToString(), CResLoader.RES_LOAD_TYPE.MONSTER);
					
					GameObject monster = (GameObject) Instantiate (loadGO);

					monster.transform.parent = scrollBG.MonsterObj.transform;
					monster.transform.RotateAroundLocal(Vector3.up, Mathf.PI);
					monster.transform.localPosition = threeMonsterVec[i];
					monster.transform.localScale = Vector3.one * 5000f;
					
					ShadowPosInit(i, threeMonsterVec[i], CDungeonProcessData.Instance.DungeonFloorTypeDic[ObjectIdx][i].Floor_ID);
				}
			break;
			case 4:
				for(int i = 0; i < CDungeonProcessData.Instance.DungeonFloorTypeDic[ObjectIdx].Count; i ++)
				{
					builder.Remove(0, builder.Length);
					builder.Append("PacherData/Monster/");
					builder.Append(CTables.monsTertables[CDungeonProcessData.Instance.DungeonFloorTypeDic[ObjectIdx][i].Floor_ID].monster_resource_num);
					builder.Append("/");
					builder.Append(CTables.monsTertables[CDungeonProcessData.Instance.DungeonFloorTypeDic[ObjectIdx][i].Floor_ID].monster_resource_num);
					GameObject loadGO = (GameObject)CResLoader.Instance.ResourcesLoad(builder.ToString(), CResLoader.RES_LOAD_TYPE.MONSTER);
					
					GameObject monster = (GameObject) Instantiate (loadGO);

					monster.transform.parent = scrollBG.MonsterObj.transform;
					monster.transform.RotateAroundLocal(Vector3.up, Mathf.PI);
					monster.transform.localPosition = fourMonsterVec[i];
					monster.transform.localScale = Vector3.one * 5000f;
					
					ShadowPosInit(i, fourMonsterVec[i], CDungeonProcessData.Instance.DungeonFloorTypeDic[ObjectIdx][i].Floor_ID);
				}
			break;
			case 5:
				for(int i = 0; i < CDungeonProcessData.Instance.DungeonFloorTypeDic[ObjectIdx].Count; i ++)
				{
					builder.Remove(0, builder.Length);
					builder.Append("PacherData/Monster/");
					builder.Append(CTables.monsTertables[CDungeonProcessData.Instance.DungeonFloorTypeDic[ObjectIdx][i].Floor_ID].monster_resource_num);
					builder.Append("/");
					builder.Append(CTables.monsTertables[CDungeonProcessData.Instance.DungeonFloorTypeDic[ObjectIdx][i].Floor_ID].monster_resource_num);
					GameObject loadGO = (GameObject)CResLoader.Instance.ResourcesLoad(builder.ToString(), CResLoader.RES_LOAD_TYPE.MONSTER);
					
					GameObject monster = (GameObject) Instantiate (loadGO);

					monster.transform.parent = scrollBG.MonsterObj.transform;
					monster.transform.RotateAroundLocal(Vector3.up, Mathf.PI);
					monster.transform.localPosition = fiveMonsterVec[i];
					monster.transform.localScale = Vector3.one * 5000f;
					
					ShadowPosInit(i, fiveMonsterVec[i], CDungeonProcessData.Instance.DungeonFloorTypeDic[ObjectIdx][i].Floor_ID);
				}
			break;
			case 6:
				for(int i = 0; i < CDungeonProcessData.Instance.DungeonFloorTypeDic[ObjectIdx].Count; i ++)
				{
					builder.Remove(0, builder.Length);
					builder.Append("PacherData/Monster/");
					builder.Append(CTables.monsTertables[CDungeonProcessData.Instance.DungeonFloorTypeDic[ObjectIdx][i].Floor_ID].monster_resource_num);
					builder.Append("/");
					builder.Append(CTables.monsTertables[CDungeonProcessData.Instance.DungeonFloorTypeDic[ObjectIdx][i].Floor_ID].monster_resource_num);
					GameObject loadGO = (GameObject)CResLoader.Instance.ResourcesLoad(builder.ToString(), CResLoader.RES_LOAD_TYPE.MONSTER);
					
					GameObject monster = (GameObject) Instantiate (loadGO);
					
					monster.transform.parent = scrollBG.MonsterObj.transform;
					monster.transform.RotateAroundLocal(Vector3.up, Mathf.PI);
					monster.transform.localPosition = sixeMonsterVec[i];
					monster.transform.localScale = Vector3.one * 5000f;
					
					ShadowPosInit(i, sixeMonsterVec[i], CDungeonProcessData.Instance.DungeonFloorTypeDic[ObjectIdx][i].Floor_ID);
				}
			break;
		}
	}
	
	/// <summary>
	/// Places shadow slot id under a monster offset and scales it by the default shadow size times
	/// the monster's shadow_size from the table, before showing it.
	/// </summary>
	void ShadowPosInit(int id, Vector3 vec, int monId)
	{
		Shadows[id].transform.localPosition = vec;
		Shadows[id].transform.localScale = 
			CGlobalvariable.DUNGEON_DEFAULT_SHADOW_SIZE * CTables.monsTertables[monId].shadow_size;
		
		Shadows[id].transform.gameObject.active = true;
	}
	
	/// <summary>
	/// Reports the floor clear, guarded by Player_Start so it is sent only once. The packet names
	/// the dungeon, the floor and up to four selected cards with owner letter, serial and current
	/// HP, and empty slots are sent as "0". It then starts ServerCompleteCheck.
	/// </summary>
	void NextFloorSeverConect()
	{
		if(Player_Start)
		{
			Player_Start = false;
			
			// Fills realUniqueId and realCheckCardOwn from the selected positions of the current
			// panel type.
			GetUniqueId((int)CCardCombatMenu.panelType);
			
			CSendPacket.Instance.AddPacketDatas ("action", "clearfloor_pre");
			CSendPacket.Instance.AddPacketDatas ("userid", CUserData.Instance.userId);
			// D4 zero-pads the dungeon number, so 7 is sent as 0007.
			CSendPacket.Instance.AddPacketDatas ("dungeonid", string.Format("{0:D4}", CUserData.Instance.dungeonSelectNum));
			CSendPacket.Instance.AddPacketDatas ("floorid", CUserData.Instance.dungeonSelectFloor.ToString ());
			
			// Four card slots are reported here; LeaveDungeonClick reports six, without HP.
			for(int i = 0; i < 4; i ++)
			{
				if(i < realUniqueId.Count)
				{
					builder.Remove(0, builder.Length);
					builder.Append("cardtype");
					builder.Append(i + 1);
					CSendPacket.Instance.AddPacketDatas (builder.ToString(), realCheckCardOwn[i]);
					
					builder.Remove(0, builder.Length);
					builder.Append("cardserial");
					builder.Append(i + 1);
					CSendPacket.Instance.AddPacketDatas (builder.ToString(), realUniqueId[i].ToString ());
					
					builder.Remove(0, builder.Length);
					builder.Append("cardhp");
					builder.Append(i + 1);
					
					string cardHp;
					
					// A serial missing from the player's own cards is looked up among the friend
					// cards.
					if(CUserData.Instance.aryCardData.ContainsKey(realUniqueId[i]))
					{
						cardHp = CUserData.Instance.aryCardData[realUniqueId[i]].Hp.ToString();
					}
					else
					{
						cardHp = CUserData.Instance.aryFriendCardData[realUniqueId[i]].Hp.ToString();
					}
					
					CSendPacket.Instance.AddPacketDatas (builder.ToString(), cardHp);
				}
				else
				{
					builder.Remove(0, builder.Length);
					builder.Append("cardtype");
					builder.Append(i + 1);
					CSendPacket.Instance.AddPacketDatas (builder.ToString(), "0");
					
					builder.Remove(0, builder.Length);
					builder.Append("cardserial");
					builder.Append(i + 1);
					CSendPacket.Instance.AddPacketDatas (builder.ToString(), "0");
					
					builder.Remove(0, builder.Length);
					builder.Append("cardhp");
					builder.Append(i + 1);
					CSendPacket.Instance.AddPacketDatas (builder.ToString(), "0");
				}
			}
			
			CSendPacket.Instance.SendMessage (PacketType.TYPE.DUNGEON_CLEAR_FLOOR_PRE, true);
			
			// When currFloor + 1 equals MaxFloorLength the boss comes next, so the next-floor
			// toast is skipped.
			if(CDungeonProcessData.Instance.currFloor + 1 != CDungeonProcessData.Instance.MaxFloorLength)
			{
				InAppManager.Instance.ShowToast(Localization.instance.Get("dungeon_next_message"));
			}
			
			ServerComplete = true;
			isSendClearDungeun = true;
			StartCoroutine("ServerCompleteCheck");
		}
	}
	
	/// <summary>
	/// Polls every frame until the loading circle and image popup are gone and isSendClearDungeun
	/// is false. After a lost battle it first refills every battle card to max HP. On a boss floor
	/// it then announces the boss and opens boss card selection; otherwise it resets the floor
	/// tallies, rebuilds the next floor and re-arms movement after 1.5 seconds.
	/// </summary>
	private IEnumerator ServerCompleteCheck()
	{
		while(ServerComplete)
		{
			if(!CLoadingCircle.Instance.IsShowCircle() && !CImagePopup.isVisible && !isSendClearDungeun)
			{
				if(!CGlobalvariable.isBattleWin)
				{
					// When the last battle was lost, each battle card's HP is reset to MaxHp and
					// its bar updated. After the assignment the ratio Hp / MaxHp is 1 for any
					// non-zero MaxHp, so the bar shows full.
					foreach(KeyValuePair<int, CGenerateCard> kvp in CDungeonProcessData.Instance.BattleCardsDic)
					{
						if(CUserData.Instance.aryCardData.ContainsKey(kvp.Value.uniqueID))
						{
							if(CUserData.Instance.aryCardData[kvp.Value.uniqueID].Hp != CUserData.Instance.aryCardData[kvp.Value.uniqueID].MaxHp)
							{
								CUserData.Instance.aryCardData[kvp.Value.uniqueID].Hp =
										CUserData.Instance.aryCardData[kvp.Value.uniqueID].MaxHp;
								
								CDungeonProcessData.Instance.BattleCardsDic[kvp.Value.uniqueID].GetComponent<CGenerateCard>().SliderHp.sliderValue = 
								CUserData.Instance.aryCardData[kvp.Value.uniqueID].Hp / CUserData.Instance.aryCardData[kvp.Value.uniqueID].MaxHp;
								
								CDungeonProcessData.Instance.BattleCardsDic[kvp.Value.uniqueID].HealingIcon.enabled = false;
							}	
						}
						else
						{
							if(CUserData.Instance.aryFriendCardData[kvp.Value.uniqueID].Hp != CUserData.Instance.aryFriendCardData[kvp.Value.uniqueID].MaxHp)
							{
								CUserData.Instance.aryFriendCardData[kvp.Value.uniqueID].Hp =
									CUserData.Instance.aryFriendCardData[kvp.Value.uniqueID].MaxHp;
								
								CDungeonProcessData.Instance.BattleCardsDic[kvp.Value.uniqueID].GetComponent<CGenerateCard>().SliderHp.sliderValue = 
									CUserData.Instance.aryFriendCardData[kvp.Value.uniqueID].Hp / CUserData.Instance.aryFriendCardData[kvp.Value.uniqueID].MaxHp;
								
								CDungeonProcessData.Instance.BattleCardsDic[kvp.Value.uniqueID].HealingIcon.enabled = false;
							}
						}
					}
					
					CDungeonLabel.instance.InitLabel();
				}
				
				// Boss branch. ServerComplete is cleared first, so the loop ends after this
				// iteration's waits.
				if(CDungeonProcessData.Instance.DungeonBossCheck)
				{
					CSoundManager.Instance.PlayOneShot("Popup_Boss");
					ServerComplete = false;
					
					// Every marker up to the current floor is shown as passed.
					for(int i = 0; i < CDungeonProcessData.Instance.currFloor; i++)
					{
						FloorObject[i].GetComponent<UISprite>().spriteName = "choice_progress_line_point_off";
						FloorObject[i].GetComponent<UISprite>().MakePixelPerfect();
					}
					
					// This formula fills the bar to (currFloor + 1) / MaxFloorLength; with
					// currFloor 4 of 5 it is full.
					DungeonFloorProgressBar.sliderValue = 
						(float)(CDungeonProcessData.Instance.currFloor + 1) / (float)CDungeonProcessData.Instance.MaxFloorLength;
					
					DungeonCreatePopUp.SetActiveRecursively (true);
					DungeonCreatePopUp.GetComponentInChildren<CFadePopUp> ().enabled = false;
					DungeonCreatePopUp.GetComponentInChildren<UILabel> ().text = Localization.instance.Get ("dungeon_boss_contact");
					DungeonCreatePopUp.GetComponentInChildren<TweenScale> ().Play (true);
					
					yield return new WaitForSeconds(1f);
					
					DungeonCreatePopUp.GetComponentInChildren<TweenScale> ().Play (false);
					DungeonCreatePopUp.GetComponentInChildren<CFadePopUp> ().enabled = false;
					yield return new WaitForSeconds (DungeonCreatePopUp.GetComponentInChildren<TweenScale> ().duration);
					DungeonCreatePopUp.SetActiveRecursively (false);
					
					// A continue stays on the same floor id; otherwise the id advances to the
					// table's next floor.
					if(!isContinueDungeon)
					{
						CUserData.Instance.dungeonSelectFloor = 
							CTables.dungeonFloorTable[System.Convert.ToInt32(CUserData.Instance.dungeonSelectFloor)].Next_Floor_id.ToString();
					}
					else
					{
						isContinueDungeon = false;
					}
					
					battle_Type = CGlobalvariable.BATTLE_TYPE.BOSS_MODE;
					Player_Start = false;
					Position_Check = false;
					
					if(CGlobalvariable.isTutorialUser)
					{
						CTutorial.isShowView = true;
					}
					else
					{
						CSelectCard.instance.CardSelection(CSelectCard.Card_Selection.BOSS_CARD_SELECTION);
					}
				}
				else
				{
					if(!CGlobalvariable.isBattleWin)
					{
						foreach(KeyValuePair<int, CGenerateCard> kvp in CDungeonProcessData.Instance.BattleCardsDic)
						{
							if(CUserData.Instance.aryCardData.ContainsKey(kvp.Value.uniqueID))
							{
								if(CUserData.Instance.aryCardData[kvp.Value.uniqueID].Hp != CUserData.Instance.aryCardData[kvp.Value.uniqueID].MaxHp)
								{
									CUserData.Instance.aryCardData[kvp.Value.uniqueID].Hp =
										CUserData.Instance.aryCardData[kvp.Value.uniqueID].MaxHp;
									
									CDungeonProcessData.Instance.BattleCardsDic[kvp.Value.uniqueID].GetComponent<CGenerateCard>().SliderHp.sliderValue = 
										CUserData.Instance.aryCardData[kvp.Value.uniqueID].Hp / CUserData.Instance.aryCardData[kvp.Value.uniqueID].MaxHp;
									
									CDungeonProcessData.Instance.BattleCardsDic[kvp.Value.uniqueID].HealingIcon.enabled = false;
								}	
							}
							else
							{
								if(CUserData.Instance.aryFriendCardData[kvp.Value.uniqueID].Hp != CUserData.Instance.aryFriendCardData[kvp.Value.uniqueID].MaxHp)
								{
									CUserData.Instance.aryFriendCardData[kvp.Value.uniqueID].Hp =
										CUserData.Instance.aryFriendCardData[kvp.Value.uniqueID].MaxHp;
									
									CDungeonProcessData.Instance.BattleCardsDic[kvp.Value.uniqueID].GetComponent<CGenerateCard>().SliderHp.sliderValue = 
										CUserData.Instance.aryFriendCardData[kvp.Value.uniqueID].Hp / CUserData.Instance.aryFriendCardData[kvp.Value.uniqueID].MaxHp;
									
									CDungeonProcessData.Instance.BattleCardsDic[kvp.Value.uniqueID].HealingIcon.enabled = false;
								}
							}
						}
						
						DungeonGiveUpPanel.SetActiveRecursively(false);
					}
					
					// On a continue after a loss, the rewards tallied on this floor are taken back
					// out before the tallies are reset.
					if(!CGlobalvariable.isBattleWin)
					{
						if(isContinueDungeon)
						{
							RemoveRewardData();
						}
					}
					
					CDungeonProcessData.Instance.FloorPanelStorage.Clear();
					CDungeonProcessData.Instance.FloorCardStorage.Clear();
					CDungeonProcessData.Instance.FloorGoldStorage = 0;
					CDungeonProcessData.Instance.FloorStarStorage = 0;
					CDungeonProcessData.Instance.FloorPowerStorage = 0;
					CDungeonProcessData.Instance.FloorExpStorage = 0;
					ServerComplete = false;

					// Rebuilds the track and resets the marker; the 1.5 second wait gives
					// MakeDungeonObject time before Position_Check lets the marker pick a target.
					FloorObjectChange();
					
					yield return new WaitForSeconds (1.5f);
					
					Position_Check = true;
				}
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Resets the screen for the next floor. It starts the animated build, puts the marker back at
	/// START_POSITION with ObjectIdx 0, redraws the floor bar and markers, advances the floor id
	/// unless this is a continue, and refreshes the labels.
	/// </summary>
	void FloorObjectChange()
	{
		ServerComplete = false;

		// MakeDungeonObject runs up to its first yield right away, so ObjectCreating is already
		// true and the old objects are cleared before the lines below reset the marker.
		StartCoroutine("MakeDungeonObject");

		CDungeonProcessData.Instance.PlayerPositionX = START_POSITION;
		PlayerPositionX = CDungeonProcessData.Instance.PlayerPositionX;
		PlayerPosition.x = PlayerPositionX;
		toPlayerPosition = PlayerPosition;
		
		Player.transform.localPosition = PlayerPosition;
		ObjectIdx = 0;
		
		DungeonFloorProgressBar.sliderValue = 
			(float)(CDungeonProcessData.Instance.currFloor - 1) / (float)(CDungeonProcessData.Instance.MaxFloorLength - 1);
		
		for(int i = 0; i < CDungeonProcessData.Instance.currFloor; i ++)
		{
			if(i == CDungeonProcessData.Instance.currFloor - 1)
			{
				FloorObject[i].GetComponent<UISprite>().spriteName = "choice_progress_line_get_in ";
				FloorObject[i].GetComponent<UISprite>().MakePixelPerfect();
			}
			else
			{
				FloorObject[i].GetComponent<UISprite>().spriteName = "choice_progress_line_point_off";
				FloorObject[i].GetComponent<UISprite>().MakePixelPerfect();
			}
		}
		
		if(!isContinueDungeon)
		{
			CUserData.Instance.dungeonSelectFloor =  
				CTables.dungeonFloorTable[System.Convert.ToInt32(CUserData.Instance.dungeonSelectFloor)].Next_Floor_id.ToString();
		}
		else
		{
			isContinueDungeon = false;
		}
		labelInit.InitLabel();
		labelInit.InitFloorLabel();
	}
	
	/// <summary>
	/// Collects the non-empty selected cards from the given panel. Each card's serial goes to
	/// realUniqueId, and its owner goes to realCheckCardOwn as "M" when the card string contains M,
	/// otherwise "F". Positions whose card id is 0 are skipped, so the lists can be shorter than
	/// SelectCardPosition.
	/// </summary>
	void GetUniqueId(int type)
	{
		int resultIndex = 0;
		
		realUniqueId.Clear();
		realCheckCardOwn.Clear();
		
		for(int i = 0; i < CUserData.Instance.SelectCardPosition.Count; i ++)
		{
			int tempId = CUserData.Instance.aryPanelData[type].GetCardData(CUserData.Instance.SelectCardPosition[i]);
			string tempStr = CUserData.Instance.aryPanelData[type].GetCardStringData(CUserData.Instance.SelectCardPosition[i]);
			
			if(tempId == 0)
			{
				continue;
			}
			
			realUniqueId.Add(tempId);
			realCheckCardOwn.Add(tempStr.Contains("M") ? "M" : "F");
			resultIndex++;
		}
	}
	
	/// <summary>
	/// Fires when the chest's scale tween ends. Only the closing tween, which ends at scale zero,
	/// clears the encounter: it destroys the spawned models, hides the shadows, resets the holders
	/// and resumes movement.
	/// </summary>
	void OnFinish( UITweener tween ) {
		if(tween.transform.localScale == Vector3.zero) {
			for(int i = 0; i < scrollBG.MonsterObj.transform.childCount; i ++)
			{
				GameObject.DestroyObject(scrollBG.MonsterObj.transform.GetChild(i).gameObject);
			}
			
			for(int i = 0; i < scrollBG.ShadowsObj.transform.childCount; i ++)
			{
				scrollBG.ShadowsObj.transform.GetChild(i).gameObject.active = false;
			}
			
			scrollBG.MonsterObj.transform.localPosition = new Vector3(0, 130f, 1750);
			scrollBG.ShadowsObj.transform.localPosition = new Vector3(0, 130f, 1750);
			scrollBG.isMonster = false;
			Player_Start = true;
			isPopupCeck = false;
		}
	}

	/// <summary>
	/// Switches to 2x speed, but only while no popup, build or friend encounter is running. It
	/// resumes movement, doubles scrollBG speed and saves the setting in PlayerPrefs as the int 2
	/// for the next run.
	/// </summary>
	void FastGameClick()
	{
		if(isPopupCeck == false && ObjectCreating == false && isFriendCheck == false)
		{
			Player_Start = true;
			scrollBG.speed = 2;
			isPause = false;
			
			CGlobalvariable.PRE_BATTLE_SPEED = 2f;
			PlayerPrefs.SetInt ("Pre_Battle_Speed", (int)CGlobalvariable.PRE_BATTLE_SPEED);
			
			// The buttons are disabled during the sprite swap, then re-enabled and resized with
			// MakePixelPerfect.
			PlayButton.enabled = PauseButton.enabled = FastButton.enabled = false;
			
			PlayButton.normalSprite 		= "choice_bt_1speed_on";
			PauseButton.normalSprite 		= "choice_bt_pause_on";
			FastButton.normalSprite 	= "choice_bt_2speed_off";
			
			PlayButton.enabled = PauseButton.enabled = FastButton.enabled = true;
			PlayButton.target.MakePixelPerfect();
			PauseButton.target.MakePixelPerfect();
			FastButton.target.MakePixelPerfect();
		}
	}
	
	/// <summary>
	/// Stops the marker without blocking input: isPause keeps CheckDontTouchEnable from showing the
	/// blocker, so the speed buttons stay usable.
	/// </summary>
	void PauseGameClick()
	{
		if(isPopupCeck == false && ObjectCreating == false &&isFriendCheck == false)
		{
			Player_Start = false;
			isPause = true;
			
			PlayButton.enabled = PauseButton.enabled = FastButton.enabled = false;
			
			PlayButton.normalSprite 		= "choice_bt_1speed_on";
			PauseButton.normalSprite 		= "choice_bt_pause_off";
			FastButton.normalSprite 	= "choice_bt_2speed_on";
			
			PlayButton.enabled = PauseButton.enabled = FastButton.enabled = true;
			PlayButton.target.MakePixelPerfect();
			PauseButton.target.MakePixelPerfect();
			FastButton.target.MakePixelPerfect();
		}
	}
	
	/// <summary>
	/// Resumes at 1x speed, saving 1 to PlayerPrefs, with the same guard and sprite swap as
	/// FastGameClick.
	/// </summary>
	void PlayGameClick()
	{
		if(isPopupCeck == false && ObjectCreating == false && isFriendCheck == false)
		{
			scrollBG.speed = 1;
			Player_Start = true;
			isPause = false;
			
			CGlobalvariable.PRE_BATTLE_SPEED = 1f;
			PlayerPrefs.SetInt ("Pre_Battle_Speed", (int)CGlobalvariable.PRE_BATTLE_SPEED);
			
			PlayButton.enabled = PauseButton.enabled = FastButton.enabled = false;
			
			PlayButton.normalSprite 		= "choice_bt_1speed_off";
			PauseButton.normalSprite 		= "choice_bt_pause_on";
			FastButton.normalSprite 	= "choice_bt_2speed_on";
			
			PlayButton.enabled = PauseButton.enabled = FastButton.enabled = true;
			PlayButton.target.MakePixelPerfect();
			PauseButton.target.MakePixelPerfect();
			FastButton.target.MakePixelPerfect();
		}
	}
	
	/// <summary>
	/// Waits frame by frame until the friend detail popup is no longer shown, then releases the
	/// friend and popup flags and resumes movement; clearing isFriendDetail ends the loop.
	/// </summary>
	private IEnumerator FriendPopUpCloseCheck()
	{
		while(isFriendDetail)
		{
			if(!CFriendDetail.instance.isShowPopUp)
			{
				isFriendDetail 	= false;
				Player_Start 	= true;
				isFriendCheck 	= false;
				isPopupCeck		= false;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Ignored during the tutorial and while an encounter or build is running. True marks a
	/// voluntary give-up, unlike the false set after a lost battle.
	/// </summary>
	void GiveUpDungeonClick()
	{
		if(CGlobalvariable.isTutorialUser)
		{
			return;
		}
		if(isPopupCeck == false && ObjectCreating == false && isFriendCheck == false)
		{
			Player_Start = false;
			CDungeonProcessData.Instance.is_giveUpCheck = true;
			DungeonGiveUpPanel.SetActiveRecursively(true);
		}
	}
	
	/// <summary>
	/// Closes the give-up panel; movement resumes only if the player had not paused.
	/// </summary>
	void GiveUpResumeDungeonClick()
	{
		DungeonGiveUpPanel.SetActiveRecursively(false);
		
		if(!isPause)
		{
			Player_Start = true;
		}
	}
	
	//던전을 나가려는 함수
	void LeaveDungeonClick()
	{
		// Stops movement and sends a leave request with six card slots (owner letter and serial),
		// filling unused slots with "0".
		Player_Start = false;
		
		GetUniqueId((int)CCardCombatMenu.panelType);
		
		CSendPacket.Instance.AddPacketDatas ("action", "leavedungeon");
		CSendPacket.Instance.AddPacketDatas ("userid", CUserData.Instance.userId);
		CSendPacket.Instance.AddPacketDatas ("dungeonid", string.Format("{0:D4}", CUserData.Instance.dungeonSelectNum));
		CSendPacket.Instance.AddPacketDatas ("floorid", CUserData.Instance.dungeonSelectFloor.ToString ());
		
		for(int i = 0; i < 6; i ++)
		{
			if(i < realUniqueId.Count)
			{
				builder.Remove(0, builder.Length);
				builder.Append("cardtype");
				builder.Append(i + 1);
				CSendPacket.Instance.AddPacketDatas (builder.ToString(), realCheckCardOwn[i]);
				
				builder.Remove(0, builder.Length);
				builder.Append("cardserial");
				builder.Append(i + 1);
				CSendPacket.Instance.AddPacketDatas (builder.ToString(), realUniqueId[i].ToString ());
			}
			else
			{
				builder.Remove(0, builder.Length);
				builder.Append("cardtype");
				builder.Append(i + 1);
				CSendPacket.Instance.AddPacketDatas (builder.ToString(), "0");
				
				builder.Remove(0, builder.Length);
				builder.Append("cardserial");
				builder.Append(i + 1);
				CSendPacket.Instance.AddPacketDatas (builder.ToString(), "0");
			}
		}

		CSendPacket.Instance.SendMessage (PacketType.TYPE.DUNGEON_LEAVE, true);
	}

	/// <summary>
	/// A continue costs the dungeon's continue_fee in stars. Too few stars opens a confirm popup,
	/// and isEnoughTear lets Update open the shop if it is confirmed. Otherwise the continuefloor
	/// request is sent, and ServerCompleteCheck runs with isContinueDungeon set, so the floor's
	/// rewards are removed and the floor id is kept.
	/// </summary>
	void DungeonContinueClick()
	{
		if(CUserData.Instance.preStar < CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].continue_fee)
		{
			CImagePopup.ShowPopup("lackofstar",CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);
			isEnoughTear = true;
		}
		else
		{
			CSendPacket.Instance.AddPacketDatas ("action", "continuefloor");
			CSendPacket.Instance.AddPacketDatas ("userid", CUserData.Instance.userId);
			CSendPacket.Instance.AddPacketDatas ("dungeonid", string.Format("{0:D4}", CUserData.Instance.dungeonSelectNum));
			CSendPacket.Instance.AddPacketDatas ("floorid", CUserData.Instance.dungeonSelectFloor);

			CSendPacket.Instance.SendMessage (PacketType.TYPE.DUNGEON_CONTINUE, true);
			
			ServerComplete = true;
			isSendClearDungeun = true;
			isContinueDungeon = true;
			StartCoroutine("ServerCompleteCheck");
		}
	}
	/// <summary>
	/// Turns the card, then picks the flip button's sprite set depending on whether the card's
	/// front face is active afterwards.
	/// </summary>
	void OnClickCardFlip()
	{
		generateCard.RotateCard();
		
		if(generateCard.CardForeface.active)
		{
			Flip_Button.enabled = false;
			Flip_Button.normalSprite = "cardlist_bt_c_back2_off";
			Flip_Button.hoverSprite = Flip_Button.pressedSprite = "cardlist_bt_c_back2_on";
			Flip_Button.enabled = true;
		}
		else
		{
			Flip_Button.enabled = false;
			Flip_Button.normalSprite = "cardlist_bt_c_back_off";
			Flip_Button.hoverSprite = Flip_Button.pressedSprite = "cardlist_bt_c_back_on";
			Flip_Button.enabled = true;
		}
	}
	
	void OnHealingClick()
	{
		CHealingMng.instance.HealingPopUp();
	}
	
	/// <summary>
	/// Runs only while isOpenBlackBg is false, which the monster encounter arranges. Each frame
	/// both panels slide inward at 150 × speed × 2.6 units per second, 390 at 1x and 780 at 2x.
	/// Once the left panel's x passes -300 the flag is set back and the battle scene loads, only
	/// once.
	/// </summary>
	void StartOpenBattle()
	{
		if(CDungeonProcessData.Instance.isOpenBlackBg)
		{
			return;
		}
		
		if(!BlackLeftBg.gameObject.active)
		{
			BlackLeftBg.gameObject.active = true;
			BlackRightBg.gameObject.active = true;
		}
		
		// Vector3.left times a negative factor moves the left panel to the right, and the right
		// panel mirrors it.
		BlackLeftBg.transform.localPosition += Vector3.left * Time.deltaTime * (-150f * (CGlobalvariable.PRE_BATTLE_SPEED * 2.6f));
		BlackRightBg.transform.localPosition += Vector3.right * Time.deltaTime * (-150f * (CGlobalvariable.PRE_BATTLE_SPEED * 2.6f));
		
		if(BlackLeftBg.transform.localPosition.x > -300f)
		{
			CDungeonProcessData.Instance.isOpenBlackBg = true;
			LoadBattleScene(battle_Type);
			return;
		}
	}
	
	/// <summary>
	/// Moves the marker toward toPlayerPosition while nothing is blocking it. The speed is
	/// tempLength × PRE_BATTLE_SPEED / 1.5 units per second, so one gap of 91 takes 1.5 s at 1x and
	/// 0.75 s at 2x. MoveTowards never overshoots, which keeps the exact position checks valid.
	/// </summary>
	void MoveToPlayer()
	{
		if(isPopupCeck || ObjectCreating || isFriendCheck || !isCardClick || !Player_Start)
		{
			return;
		}
		
		float toPosition = tempLength / 1.5f / (1f / CGlobalvariable.PRE_BATTLE_SPEED);
		
		Player.transform.localPosition = Vector3.MoveTowards(Player.transform.localPosition, toPlayerPosition, Time.deltaTime * toPosition);
	}

	/// <summary>
	/// Shows the blocker whenever an encounter, build or friend popup is active, card clicks are
	/// off, or the marker is stopped without a pause. A player pause keeps it hidden so the buttons
	/// still respond.
	/// </summary>
	void CheckDontTouchEnable()
	{
		if(isPopupCeck || ObjectCreating || isFriendCheck || !isCardClick || (!Player_Start && !isPause))
		{
			DontTouchSprite.SetActiveRecursively (true);
		}
		else
		{
			DontTouchSprite.SetActiveRecursively (false);
		}
	}
}
