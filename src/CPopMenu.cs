/*
 * Shows and hides a navigation pop-up menu that fades in and out, greys out the button for the
 * scene already loaded, and routes each button press to a scene change or a server request. Start
 * snapshots the formation panels when the menu lives in the CardCombatSetting scene, wires every
 * child button's click to OnClick, and leaves the menu inactive. EnablePopMenu and DisablePopMenu
 * only set the fade direction, and Update runs the fade and calls InitIcon while fading in.
 * OnClick maps a button name to a scene name through two parallel arrays. CheckCurrectScene then
 * chooses how to leave the current scene, sending a formation save first when the panels changed.
 */
using UnityEngine;
using System.Collections.Generic;

public class CPopMenu : MonoBehaviour {

	/// <summary>
	/// Badge sprites shown or hidden in InitIcon from global flags; both stay hidden for tutorial
	/// users.
	/// </summary>
	public UISprite NewQuestSprite;
	public UISprite NewFriendSprite;

	/// <summary>
	/// MenuPanel must carry the UIPanelAlpha whose alpha Update animates; Button is the parent
	/// under which every clickable UIEventListener is collected.
	/// </summary>
	public GameObject MenuPanel;
	public GameObject Button;

	/// <summary>
	/// Set at the end of Start and cleared in OnDestroy, so it is null until Start has run.
	/// </summary>
	public static CPopMenu Instance;
	public GameObject BlackBG;
	/// <summary>
	/// Every UIEventListener under Button; each one's onClick is routed to OnClick and each one's
	/// GameObject is passed to DisableIcon.
	/// </summary>
	UIEventListener[] uiEvenetListener;
	UIPanelAlpha uiPanelAlpha;
	/// <summary>
	/// Target state of the fade: true fades toward alpha 1, false toward alpha 0 and then
	/// deactivation.
	/// </summary>
	public bool isVisible = false;
	/// <summary>
	/// True only while a fade is in progress; Update does nothing when it is false.
	/// </summary>
	bool isFade = false;
	/// <summary>
	/// Local positions chosen in Start: ORIGIN_CONFIG_VEC in ConfigScene, ORIGIN_VEC everywhere
	/// else.
	/// </summary>
	readonly Vector3 ORIGIN_VEC = new Vector3(0f, 0f, -110f);
	readonly Vector3 ORIGIN_CONFIG_VEC = new Vector3(0f, 0f, -30f);

	/// <summary>
	/// Parallel to SceneNames and to BUTTON_TYPE: index i is the button name, the scene it opens
	/// and the enum case. All 14 names are distinct, so a name matches at most one index.
	/// </summary>
	readonly string[] btnNames = {
		"MenuBtn"
		, "DungeonBtn"
		, "SettingBtn"
		, "QuestBtn"
		, "ColoseumBtn"
		, "MngBtn"
		, "PullBtn"
		, "MixBtn"
		, "InchantBtn"
		, "SellBtn"
		, "AlbumBtn"
		, "FriendBtn"
		, "ShopBtn"
		, "ConfigBtn"
	};

	/// <summary>
	/// Same order as btnNames, e.g. index 7 pairs "MixBtn" with "CardMixScene". Reordering either
	/// array without the other or the enum sends buttons to the wrong scene and greys out the wrong
	/// icon.
	/// </summary>
	readonly string[] SceneNames = {
		"MenuScene"
		, "DungeonListScene"
		, "CardCombatSetting"
		, "QuestScene"
		, "ColosseumScene"
		, "CardInventory"
		, "CardGachaScene"
		, "CardMixScene"
		, "CardInchantScene"
		, "CardSellScene"
		, "CardAlbumScene"
		, "FriendMngScnene"
		, "ShopScene"
		, "ConfigScene"
	};

	/// <summary>
	/// Buff panel indices 0 to 3 captured in Start, compared against the live values in
	/// IsChangePanelInfo.
	/// </summary>
	private int[] preCurpanel = new int[4];
	/// <summary>
	/// Panel index 0 to 2 mapped to a copy of its 9 slot values, taken in Start and compared in
	/// IsChangePanelInfo.
	/// </summary>
	private Dictionary<int, int[]> originData = new Dictionary<int, int[]>(5);

	/// <summary>
	/// Values are cast from array indices, so the order here must match btnNames and SceneNames.
	/// </summary>
	private enum BUTTON_TYPE
	{
		BTN_MENU = 0
		, BTN_DUNGEON
		, SETTING_BTN
		, QUEST_BTN
		, COLOSEUM_BTN
		, BTN_MNG
		, BTN_GACHA
		, BTN_MIX
		, BTN_INCHANT
		, BTN_SELL
		, BTN_ALBUM
		, BTN_FRIEND
		, BTN_SHOP
		, BTN_CONFIG
	}

	/// <summary>
	/// Runs once; deactivating the object at the end does not make it run again when EnablePopMenu
	/// reactivates it.
	/// </summary>
	void Start () 
	{
		// Only in the formation scene, records the 4 buff indices and 3 panels × 9 slots, so
		// leaving can tell whether anything was edited.
		if(Application.loadedLevelName.Equals("CardCombatSetting"))
		{
			preCurpanel[0] = CUserData.Instance.GetCurPanelBuffIdx(0);
			preCurpanel[1] = CUserData.Instance.GetCurPanelBuffIdx(1);
			preCurpanel[2] = CUserData.Instance.GetCurPanelBuffIdx(2);
			preCurpanel[3] = CUserData.Instance.GetCurPanelBuffIdx(3);

			for (int i = 0; i < 3; i++)
			{
				int[] temp = new int[9];
				for (int j = 0; j < 9; j++)
				{
					temp[j] = CUserData.Instance.aryPanelData[i].GetCardData(j);
				}
				originData.Add(i, temp);
			}
		}

		// Picks the menu's local position per scene.
		if(Application.loadedLevelName.Equals("ConfigScene"))
		{
			transform.localPosition = ORIGIN_CONFIG_VEC;
		}
		else
		{
			transform.localPosition = ORIGIN_VEC;
		}

		uiPanelAlpha = MenuPanel.GetComponent<UIPanelAlpha>();
		uiEvenetListener = Button.GetComponentsInChildren<UIEventListener>();

		// Every listener found under Button now calls OnClick; the sender's GameObject name
		// decides the action.
		for (int i = 0; i < uiEvenetListener.Length; i++) 
		{
			uiEvenetListener[i].onClick = OnClick;
		}
		// Instance is assigned before deactivation, so other scripts can reach the hidden menu and
		// call EnablePopMenu.
		Instance = this;
		transform.gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// Clears the static reference so it never points at a destroyed menu after a scene change.
	/// </summary>
	void OnDestroy()
	{
		Instance = null;		
	}

	/// <summary>
	/// Moves alpha by 4.5 per second, so a full fade takes about 1 / 4.5 ≈ 0.22 seconds.
	/// </summary>
	void Update () 
	{
		if(!isFade)
			return;

		// Fade out: once alpha drops below 0 it is clamped, multi-touch is restored and the whole
		// menu is deactivated.
		if(!isVisible && uiPanelAlpha.alpha > 0f)
		{
			uiPanelAlpha.alpha -= Time.deltaTime * 4.5f;

			if(uiPanelAlpha.alpha < 0f)
			{
				isFade = false;
				uiPanelAlpha.alpha = 0f;
				Input.multiTouchEnabled = true;
				transform.gameObject.SetActiveRecursively(false);
			}
		}

		// Fade in: InitIcon runs on every frame of the fade, so badges and greyed buttons follow
		// the globals until alpha passes 1 and is clamped.
		if(isVisible && uiPanelAlpha.alpha < 1f)
		{
			InitIcon();

			uiPanelAlpha.alpha += Time.deltaTime * 4.5f;
			
			if(uiPanelAlpha.alpha > 1f)
			{
				isFade = false;
				uiPanelAlpha.alpha = 1f;
			}
		}
	}

	/// <summary>
	/// Activates the menu at alpha 0 and starts a fade in. Multi-touch stays off while the menu is
	/// open; OnClick or a finished fade out turns it back on.
	/// </summary>
	public void EnablePopMenu()
	{
		transform.gameObject.SetActiveRecursively(true);
		Input.multiTouchEnabled = false;
		uiPanelAlpha.alpha = 0f;

		isFade = true;
		isVisible = true;
	}

	/// <summary>
	/// Sets badge visibility, then runs DisableIcon on every button so the one for the loaded scene
	/// is greyed and loses its collider.
	/// </summary>
	void InitIcon()
	{
		if(!CGlobalvariable.isTutorialUser)
		{
			NewQuestSprite.gameObject.SetActiveRecursively(CGlobalvariable.isQuestCheck);
			NewFriendSprite.gameObject.SetActiveRecursively(CGlobalvariable.isNewFriend);
		}
		else
		{
			NewFriendSprite.gameObject.SetActiveRecursively(false);
			NewQuestSprite.gameObject.SetActiveRecursively(false);
		}

		// Each button is checked against the current scene; at most one of them matches.
		for(int i = 0; i < uiEvenetListener.Length; ++i)
		{
			DisableIcon(uiEvenetListener[i].gameObject);
		}
	}
	/// <summary>
	/// Starts a fade out; BlackBG is hidden at once, while the menu itself stays active until
	/// Update finishes the fade.
	/// </summary>
	public void DisablePopMenu()
	{
		isVisible = false;
		isFade = true;
		BlackBG.SetActiveRecursively(false);
	}

	/// <summary>
	/// Handles every menu button. The button's name picks the index into btnNames and SceneNames;
	/// the menu is not hidden here.
	/// </summary>
	void OnClick(GameObject go)
	{
		// Re-enabled on any click, including clicks ignored below.
		Input.multiTouchEnabled = true;

		// During four tutorial steps only one button is accepted: "SettingBtn" at MSG_00400,
		// "MenuBtn" at MSG_01400, MSG_06600 and MSG_08500. Any other button returns without
		// effect.
		if(CGlobalvariable.isTutorialUser)
		{
			if(CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_00400)
			{				
				if(!go.name.Equals("SettingBtn"))
					return;
			}

			if(CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_01400)
			{
				if(!go.name.Equals("MenuBtn"))
					return;
			}

			if(CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_06600)
			{
				if(!go.name.Equals("MenuBtn"))
					return;
			}

			if(CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_08500)
			{
				if(!go.name.Equals("MenuBtn"))
					return;
			}
		}

		// Linear lookup of the clicked name; a name not in btnNames does nothing.
		for (int i = 0; i < btnNames.Length; i++) 
		{
			if(btnNames[i].Equals(go.name))
			{
				switch((BUTTON_TYPE)i)
				{
				case BUTTON_TYPE.BTN_MENU:
					// A button already holding the sprite name that DisableIcon assigns, the one
					// for the current scene, is ignored. This check reads normalSprite, so the two
					// string lists must stay identical.
					if(go.GetComponent<UIImageButton>().normalSprite.Equals("m_main menu_forbid"))
					{
						return;
					}
					// prevSceneName and nextSceneName must be set before CheckCurrectScene,
					// because EscapeInvenScene reads nextSceneName instead of its argument.
					CGlobalvariable.prevSceneName = Application.loadedLevelName;
					CGlobalvariable.nextSceneName = SceneNames[i];
					CheckCurrectScene(SceneNames[i]);
					break;

				case BUTTON_TYPE.BTN_DUNGEON:
					if(go.GetComponent<UIImageButton>().normalSprite.Equals("m_dungeon exploration_forbid"))
					{
						return ;
					}
					CGlobalvariable.prevSceneName = Application.loadedLevelName;
					CGlobalvariable.nextSceneName = SceneNames[i];
					CheckCurrectScene(SceneNames[i]);
					break;

				case BUTTON_TYPE.SETTING_BTN:
					if(go.GetComponent<UIImageButton>().normalSprite.Equals("m_strategy set_forbid"))
					{
						return ;
					}
					
					CGlobalvariable.prevSceneName = Application.loadedLevelName;
					CGlobalvariable.nextSceneName = SceneNames[i];
					CheckCurrectScene(SceneNames[i]);	
					break;

				case BUTTON_TYPE.QUEST_BTN:
					if(go.GetComponent<UIImageButton>().normalSprite.Equals("m_quest_forbid"))
					{
						return ;
					}					
					CGlobalvariable.prevSceneName = Application.loadedLevelName;
					CGlobalvariable.nextSceneName = SceneNames[i];
					CheckCurrectScene(SceneNames[i]);
					break;

				case BUTTON_TYPE.COLOSEUM_BTN:
					if(go.GetComponent<UIImageButton>().normalSprite.Equals("m_colosseum_forbid"))
					{
						return ;
					}
					
					CGlobalvariable.prevSceneName = Application.loadedLevelName;
					CGlobalvariable.nextSceneName = SceneNames[i];
					CheckCurrectScene(SceneNames[i]);
					break;

				case BUTTON_TYPE.BTN_MNG:
					if(go.GetComponent<UIImageButton>().normalSprite.Equals("m_card supervision_forbid"))
					{
						return ;
					}
					
					CGlobalvariable.prevSceneName = Application.loadedLevelName;
					CGlobalvariable.nextSceneName = SceneNames[i];
					CheckCurrectScene(SceneNames[i]);
					break;

				case BUTTON_TYPE.BTN_GACHA:
					if(go.GetComponent<UIImageButton>().normalSprite.Equals("m_card recall_forbid"))
					{
						return ;
					}
					
					CGlobalvariable.prevSceneName = Application.loadedLevelName;
					CGlobalvariable.nextSceneName = SceneNames[i];
					CheckCurrectScene(SceneNames[i]);
					break;

				case BUTTON_TYPE.BTN_MIX:
					if(go.GetComponent<UIImageButton>().normalSprite.Equals("m_card mix_forbid"))
					{
						return ;
					}					
					CGlobalvariable.prevSceneName = Application.loadedLevelName;
					CGlobalvariable.nextSceneName = SceneNames[i];
					CheckCurrectScene(SceneNames[i]);
					break;

				case BUTTON_TYPE.BTN_INCHANT:
					if(go.GetComponent<UIImageButton>().normalSprite.Equals("m_card reinforcement_forbid"))
					{
						return ;
					}					
					CGlobalvariable.prevSceneName = Application.loadedLevelName;
					CGlobalvariable.nextSceneName = SceneNames[i];
					CheckCurrectScene(SceneNames[i]);
					break;

				case BUTTON_TYPE.BTN_SELL:
					if(go.GetComponent<UIImageButton>().normalSprite.Equals("m_card sale_forbid"))
					{
						return ;
					}					
					CGlobalvariable.prevSceneName = Application.loadedLevelName;
					CGlobalvariable.nextSceneName = SceneNames[i];
					CheckCurrectScene(SceneNames[i]);
					break;

				case BUTTON_TYPE.BTN_ALBUM:
					if(go.GetComponent<UIImageButton>().normalSprite.Equals("m_card collection_forbid"))
					{
						return ;
					}					
					CGlobalvariable.prevSceneName = Application.loadedLevelName;
					CGlobalvariable.nextSceneName = SceneNames[i];
					CheckCurrectScene(SceneNames[i]);
					break;

				case BUTTON_TYPE.BTN_FRIEND:
					if(go.GetComponent<UIImageButton>().normalSprite.Equals("m_friend supervision_forbid"))
					{
						return ;
					}					
					CGlobalvariable.prevSceneName = Application.loadedLevelName;
					CGlobalvariable.nextSceneName = SceneNames[i];
					CheckCurrectScene(SceneNames[i]);
					break;

				// The shop opens a web view over the game instead of loading a scene, so prev and
				// next scene names are left as they were.
				case BUTTON_TYPE.BTN_SHOP:
					if(go.GetComponent<UIImageButton>().normalSprite.Equals("m_shop_forbid") == true)
					{
						return;
					}

					// Query values are the user id and the market name, each passed through
					// Cryption.EncryptString, appended to CPatcher.shopUrl.
					string url = string.Format(CPatcher.shopUrl + "?userid={0}&market={1}",
						                           Cryption.EncryptString(CUserData.Instance.userId),
						                           Cryption.EncryptString(InAppManager.Instance.GetMarketName()));
					Debug.Log("url = " + url);
					WebMediator.LoadUrl(url);
					WebMediator.SetMargin(0, 0, 0, 0);
					WebMediator.Show();
					break;

				case BUTTON_TYPE.BTN_CONFIG:
					if(go.GetComponent<UIImageButton>().normalSprite.Equals("m_set_forbid"))
					{
						return ;
					}					
					
					CGlobalvariable.prevSceneName = Application.loadedLevelName;
					CGlobalvariable.nextSceneName = SceneNames[i];
					CheckCurrectScene(SceneNames[i]);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Greys out go only if it is the button paired with the currently loaded scene. Example: in
	/// "CardMixScene" the match is index 7, so only "MixBtn" changes; in a scene not listed in
	/// SceneNames nothing changes.
	/// </summary>
	void DisableIcon(GameObject go)
	{
		for(int i = 0; i < SceneNames.Length; i++)
		{
			if(SceneNames[i].Equals(Application.loadedLevelName))
			{
				if(btnNames[i].Equals(go.name))
				{
					switch((BUTTON_TYPE)i)
					{
					case BUTTON_TYPE.BTN_MENU:
						// The component is switched off and on around the assignment so its enable
						// callback runs again with the new sprite names.
						go.GetComponent<UIImageButton>().enabled = false;
						go.GetComponent<UIImageButton>().normalSprite =
						go.GetComponent<UIImageButton>().hoverSprite =
						go.GetComponent<UIImageButton>().pressedSprite = "m_main menu_forbid";
						go.GetComponent<UIImageButton>().enabled = true;
						// Turning off the collider stops clicks on the greyed button; its sprite
						// name also blocks it in OnClick.
						go.GetComponent<BoxCollider>().enabled = false;
						break;
						
					case BUTTON_TYPE.BTN_DUNGEON:
						go.GetComponent<UIImageButton>().enabled = false;
						go.GetComponent<UIImageButton>().normalSprite =
						go.GetComponent<UIImageButton>().hoverSprite =
						go.GetComponent<UIImageButton>().pressedSprite = "m_dungeon exploration_forbid";
						go.GetComponent<UIImageButton>().enabled = true;
						go.GetComponent<BoxCollider>().enabled = false;
						break;
						
					case BUTTON_TYPE.SETTING_BTN:
						go.GetComponent<UIImageButton>().enabled = false;
						go.GetComponent<UIImageButton>().normalSprite =
						go.GetComponent<UIImageButton>().hoverSprite =
						go.GetComponent<UIImageButton>().pressedSprite = "m_strategy set_forbid";
						go.GetComponent<UIImageButton>().enabled = true;	
						go.GetComponent<BoxCollider>().enabled = false;					
						break;
						
					case BUTTON_TYPE.QUEST_BTN:
						go.GetComponent<UIImageButton>().enabled = false;
						go.GetComponent<UIImageButton>().normalSprite =
						go.GetComponent<UIImageButton>().hoverSprite =
						go.GetComponent<UIImageButton>().pressedSprite = "m_quest_forbid";
						go.GetComponent<UIImageButton>().enabled = true;
						go.GetComponent<BoxCollider>().enabled = false;
						break;
						
					case BUTTON_TYPE.COLOSEUM_BTN:
						go.GetComponent<UIImageButton>().enabled = false;
						go.GetComponent<UIImageButton>().normalSprite =
						go.GetComponent<UIImageButton>().hoverSprite =
						go.GetComponent<UIImageButton>().pressedSprite = "m_colosseum_forbid";
						go.GetComponent<UIImageButton>().enabled = true;
						go.GetComponent<BoxCollider>().enabled = false;
						break;
						
					case BUTTON_TYPE.BTN_MNG:
						go.GetComponent<UIImageButton>().enabled = false;
						go.GetComponent<UIImageButton>().normalSprite =
						go.GetComponent<UIImageButton>().hoverSprite =
						go.GetComponent<UIImageButton>().pressedSprite = "m_card supervision_forbid";
						go.GetComponent<UIImageButton>().enabled = true;
						go.GetComponent<BoxCollider>().enabled = false;
						break;
						
					case BUTTON_TYPE.BTN_GACHA:
						go.GetComponent<UIImageButton>().enabled = false;
						go.GetComponent<UIImageButton>().normalSprite =
						go.GetComponent<UIImageButton>().hoverSprite =
						go.GetComponent<UIImageButton>().pressedSprite = "m_card recall_forbid";
						go.GetComponent<UIImageButton>().enabled = true;
						go.GetComponent<BoxCollider>().enabled = false;
						break;
						
					case BUTTON_TYPE.BTN_MIX:
						go.GetComponent<UIImageButton>().enabled = false;
						go.GetComponent<UIImageButton>().normalSprite =
						go.GetComponent<UIImageButton>().hoverSprite =
						go.GetComponent<UIImageButton>().pressedSprite = "m_card mix_forbid";
						go.GetComponent<UIImageButton>().enabled = true;
						go.GetComponent<BoxCollider>().enabled = false;						
						break;
						
					case BUTTON_TYPE.BTN_INCHANT:
						go.GetComponent<UIImageButton>().enabled = false;
						go.GetComponent<UIImageButton>().normalSprite =
						go.GetComponent<UIImageButton>().hoverSprite =
						go.GetComponent<UIImageButton>().pressedSprite = "m_card reinforcement_forbid";
						go.GetComponent<UIImageButton>().enabled = true;
						go.GetComponent<BoxCollider>().enabled = false;
						break;
						
					case BUTTON_TYPE.BTN_SELL:
						go.GetComponent<UIImageButton>().enabled = false;
						go.GetComponent<UIImageButton>().normalSprite =
						go.GetComponent<UIImageButton>().hoverSprite =
						go.GetComponent<UIImageButton>().pressedSprite = "m_card sale_forbid";
						go.GetComponent<UIImageButton>().enabled = true;
						go.GetComponent<BoxCollider>().enabled = false;						
						break;
						
					case BUTTON_TYPE.BTN_ALBUM:
						go.GetComponent<UIImageButton>().enabled = false;
						go.GetComponent<UIImageButton>().normalSprite =
						go.GetComponent<UIImageButton>().hoverSprite =
						go.GetComponent<UIImageButton>().pressedSprite = "m_card collection_forbid";
						go.GetComponent<UIImageButton>().enabled = true;
						go.GetComponent<BoxCollider>().enabled = false;
						break;

					case BUTTON_TYPE.BTN_FRIEND:
						go.GetComponent<UIImageButton>().enabled = false;
						go.GetComponent<UIImageButton>().normalSprite =
						go.GetComponent<UIImageButton>().hoverSprite =
						go.GetComponent<UIImageButton>().pressedSprite = "m_friend supervision_forbid";
						go.GetComponent<UIImageButton>().enabled = true;
						go.GetComponent<BoxCollider>().enabled = false;						
						break;
						
					case BUTTON_TYPE.BTN_SHOP:
						go.GetComponent<UIImageButton>().enabled = false;
						go.GetComponent<UIImageButton>().normalSprite =
						go.GetComponent<UIImageButton>().hoverSprite =
						go.GetComponent<UIImageButton>().pressedSprite = "m_shop_forbid";
						go.GetComponent<UIImageButton>().enabled = true;
						go.GetComponent<BoxCollider>().enabled = false;
						break;

					case BUTTON_TYPE.BTN_CONFIG:
						go.GetComponent<UIImageButton>().enabled = false;
						go.GetComponent<UIImageButton>().normalSprite =
						go.GetComponent<UIImageButton>().hoverSprite =
						go.GetComponent<UIImageButton>().pressedSprite = "m_set_forbid";
						go.GetComponent<UIImageButton>().enabled = true;
						go.GetComponent<BoxCollider>().enabled = false;
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Chooses how to leave the current scene. The formation and inventory scenes have their own
	/// exit steps; elsewhere five targets first send a server request, and any other target loads
	/// directly.
	/// </summary>
	void CheckCurrectScene(string SceneName)
	{
		if(Application.loadedLevelName.Equals("CardCombatSetting"))
		{
			EscapeCombatScene(SceneName);
		}
		else if(Application.loadedLevelName.Equals("CardInventory"))
		{
			EscapeInvenScene();
		}
		else
		{
			// These five targets send a request with the matching PacketType and do not start a
			// scene load here.
			if(SceneName == "FriendMngScnene")
			{
				CSendPacket.Instance.AddPacketDatas("action", "friendlist");
				CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
				CSendPacket.Instance.SendMessage(PacketType.TYPE.FRIEND_LIST, true);
			}

			else if(SceneName == "CardAlbumScene")
			{
				CSendPacket.Instance.packetDatas.Clear();
				CSendPacket.Instance.AddPacketDatas("action", "albumlist");
				CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
				CSendPacket.Instance.SendMessage(PacketType.TYPE.ALBUM_LIST, true);
			}

			else if(SceneName == "QuestScene")
			{
				CSendPacket.Instance.AddPacketDatas("action", "questlist");
				CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
				CSendPacket.Instance.SendMessage(PacketType.TYPE.QUEST_LIST, true);
			}

			else if(SceneName == "ColosseumScene")
			{
				CSendPacket.Instance.AddPacketDatas("action", "pvpenter");
				// League from player level: above 15 gives league 1, so level 16 → 1 and level 15
				// → 2.
				if(CUserData.Instance.userLv > 15)
				{
					CColosseum.pvpleague = 1;
				}
				else
				{
					CColosseum.pvpleague = 2;
				}
				CSendPacket.Instance.AddPacketDatas("pvpleague", CColosseum.pvpleague.ToString());
				CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
				CSendPacket.Instance.SendMessage(PacketType.TYPE.PVP_ENTER, true);
			}

			else if(SceneName == "DungeonListScene")
			{
				CSendPacket.Instance.AddPacketDatas("action", "dungeonlist");
				CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
				CSendPacket.Instance.SendMessage(PacketType.TYPE.DUNGEON_LIST, true);
			}

			else
			{
				// Targets without a request, such as "CardMixScene" or "ConfigScene", load
				// asynchronously through CUtil.AsyncLoadLevel.
				StartCoroutine(CUtil.AsyncLoadLevel(SceneName));
			}
		}
	}

	/// <summary>
	/// Exit path from CardInventory. The target comes from CGlobalvariable.nextSceneName, which
	/// OnClick sets first.
	/// </summary>
	void EscapeInvenScene()
	{
		// If a friend's cards are shown, the working dictionary and list are rebuilt from the
		// player's own copies and the view is switched back to MY_CARD.
		if(CCardCombatMenu.cardType == CCardCombatMenu.CARD_TYPE.FRIENT_CARD)
		{
			CUserData.Instance.aryCardData.Clear();
			CUserData.Instance.listCardData.Clear();

			foreach(KeyValuePair<int, CCardData> tempData in CUserData.Instance.aryMyCardData)
			{
				CUserData.Instance.aryCardData.Add(tempData.Key, tempData.Value);
			}

			foreach(CCardData tempItem in CUserData.Instance.listMyCardData)
			{
				CUserData.Instance.listCardData.Add(tempItem);
			}

			CCardCombatMenu.cardType = CCardCombatMenu.CARD_TYPE.MY_CARD;
		}

		// Pending packet fields are cleared before any request is built.
		CSendPacket.Instance.packetDatas.Clear();

		if(CGlobalvariable.nextSceneName == "FriendMngScnene")
		{
			CSendPacket.Instance.AddPacketDatas("action", "friendlist");
			CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
			CSendPacket.Instance.SendMessage(PacketType.TYPE.FRIEND_LIST, true);
		}

		else if(CGlobalvariable.nextSceneName == "CardAlbumScene")
		{
			CSendPacket.Instance.AddPacketDatas("action", "albumlist");
			CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
			CSendPacket.Instance.SendMessage(PacketType.TYPE.ALBUM_LIST, true);
		}

		else if(CGlobalvariable.nextSceneName == "QuestScene")
		{
			CSendPacket.Instance.AddPacketDatas("action", "questlist");
			CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
			CSendPacket.Instance.SendMessage(PacketType.TYPE.QUEST_LIST, true);
		}

		else if(CGlobalvariable.nextSceneName == "ColosseumScene")
		{
			CSendPacket.Instance.AddPacketDatas("action", "pvpenter");
			if(CUserData.Instance.userLv > 15)
			{
				CColosseum.pvpleague = 1;
			}
			else
			{
				CColosseum.pvpleague = 2;
			}
			CSendPacket.Instance.AddPacketDatas("pvpleague", CColosseum.pvpleague.ToString());
			CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
			CSendPacket.Instance.SendMessage(PacketType.TYPE.PVP_ENTER, true);
		}

		else if(CGlobalvariable.nextSceneName == "DungeonListScene")
		{
			CSendPacket.Instance.AddPacketDatas("action", "dungeonlist");
			CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
			CSendPacket.Instance.SendMessage(PacketType.TYPE.DUNGEON_LIST, true);
		}

		else
		{
			StartCoroutine(CUtil.AsyncLoadLevel(CGlobalvariable.nextSceneName));
		}
	}

	/// <summary>
	/// Exit path from CardCombatSetting. It checks the formation, restores the player's own cards,
	/// then either navigates or sends the edited formation.
	/// </summary>
	void EscapeCombatScene(string SeneName)
	{
		if(!CGlobalvariable.isTutorialUser)
		{
			// For non-tutorial users each of the 3 panels needs at least 2 of the player's cards.
			// The first panel that fails shows an error popup, becomes the selected panel and
			// stops the exit, before any state below is changed.
			for(int i = 0; i < 3; ++i)
			{				
				int existCardCount = CCardCombatMenu.GetExistMyCardCount(i);
				if(existCardCount < 2)
				{
					CImagePopup.ShowPopup("panel_regist_err", CImagePopup.POPUP_TYPE.CONFIRM);
					CCardCombatMenu.panelType = (CCardCombatMenu.PANEL_TYPE)i;			
					return;
				}
			}
		}

		// Clears the IsNewPanel flag on every buff panel once the formation scene is left.
		foreach(KeyValuePair<int, CPanelData> item in CUserData.Instance.aryBuffPanelData)
		{
			if(item.Value.IsNewPanel == true)
			{
				item.Value.IsNewPanel = false;
			}
		}

		// Same own-card restore as in EscapeInvenScene, so the next scene never starts with a
		// friend's cards loaded.
		if(CCardCombatMenu.cardType == CCardCombatMenu.CARD_TYPE.FRIENT_CARD)
		{
			CUserData.Instance.aryCardData.Clear();
			CUserData.Instance.listCardData.Clear();

			foreach(KeyValuePair<int, CCardData> tempData in CUserData.Instance.aryMyCardData)
			{
				CUserData.Instance.aryCardData.Add(tempData.Key, tempData.Value);
			}
			
			foreach(CCardData tempItem in CUserData.Instance.listMyCardData)
			{
				CUserData.Instance.listCardData.Add(tempItem);
			}

			CCardCombatMenu.cardType = CCardCombatMenu.CARD_TYPE.MY_CARD;
		}

		// Navigates directly only when nothing changed since Start and the user is not in the
		// tutorial; tutorial users always send the formation.
		if(!IsChangePanelInfo() && !CGlobalvariable.isTutorialUser)
		{
			// Navigation mirrors CheckCurrectScene, using the SeneName argument.
			if(SeneName == "DungeonListScene")
			{
				CSendPacket.Instance.AddPacketDatas("action", "dungeonlist");
				CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
				CSendPacket.Instance.SendMessage(PacketType.TYPE.DUNGEON_LIST, true);
			}
			else
			{
				CSendPacket.Instance.packetDatas.Clear();
				
				if(SeneName.Equals("FriendMngScnene"))
				{
					CSendPacket.Instance.AddPacketDatas("action", "friendlist");
					CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
					CSendPacket.Instance.SendMessage(PacketType.TYPE.FRIEND_LIST, true);
				}
				else if(SeneName.Equals("CardAlbumScene"))
				{
					CSendPacket.Instance.AddPacketDatas("action", "albumlist");
					CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
					CSendPacket.Instance.SendMessage(PacketType.TYPE.ALBUM_LIST, true);
				}
				else if(SeneName.Equals("QuestScene"))
				{
					CSendPacket.Instance.AddPacketDatas("action", "questlist");
					CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
					CSendPacket.Instance.SendMessage(PacketType.TYPE.QUEST_LIST, true);
				}
				else if(SeneName.Equals("ColosseumScene"))
				{
					CSendPacket.Instance.AddPacketDatas("action", "pvpenter");
					if(CUserData.Instance.userLv > 15)
					{
						CColosseum.pvpleague = 1;
					}
					else
					{
						CColosseum.pvpleague = 2;
					}
					CSendPacket.Instance.AddPacketDatas("pvpleague", CColosseum.pvpleague.ToString());
					CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
					CSendPacket.Instance.SendMessage(PacketType.TYPE.PVP_ENTER, true);
				}
				else
				{
					StartCoroutine(CUtil.AsyncLoadLevel(SeneName));
				}
			}
		}
		else
		{
			// A single "setpanel" request carries all 3 panels; no scene load is started on this
			// path.
			CSendPacket.Instance.AddPacketDatas("action", "setpanel");
			CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
			for(int panelIdx = 0; panelIdx < 3; ++panelIdx)
			{
				// Keys are 1-based: panel 0 sends "panelserial1" with its buff index and
				// "battletype1" with the value "0".
				CSendPacket.Instance.AddPacketDatas(string.Format("panelserial{0}", panelIdx + 1), CUserData.Instance.GetCurPanelBuffIdx(panelIdx).ToString());
				CSendPacket.Instance.AddPacketDatas(string.Format("battletype{0}", panelIdx + 1), panelIdx.ToString());
				for(int slotIdx = 0; slotIdx < 9; ++slotIdx)
				{
					// Slot keys join the 1-based panel and slot numbers, so panel 0 slot 0 is
					// "slot11" and panel 2 slot 8 is "slot39", 27 slots in total.
					CSendPacket.Instance.AddPacketDatas(string.Format("slot{0}{1}", panelIdx + 1, slotIdx + 1), CUserData.Instance.aryPanelData[panelIdx].GetCardData(slotIdx).ToString());
				}
			}
			CSendPacket.Instance.SendMessage(PacketType.TYPE.CHANGE_PANEL, true);
		}
	}

	/// <summary>
	/// True as soon as any of the 4 buff indices or any of the 27 slot values differs from the
	/// Start snapshot. It relies on Start having run in CardCombatSetting; otherwise originData is
	/// empty and reading originData[i] throws KeyNotFoundException.
	/// </summary>
	public bool IsChangePanelInfo()
	{
		bool isChange = false;
		isChange = (preCurpanel[0] != CUserData.Instance.GetCurPanelBuffIdx(0) ||
					preCurpanel[1] != CUserData.Instance.GetCurPanelBuffIdx(1) ||
					preCurpanel[2] != CUserData.Instance.GetCurPanelBuffIdx(2) ||
					preCurpanel[3] != CUserData.Instance.GetCurPanelBuffIdx(3));

		if(isChange == true)
		{
			return true;
		}

		// Compares panel by panel and slot by slot, returning true at the first difference, so
		// false means all 27 slots are unchanged.
		for (int i = 0; i < 3; i++)
		{
			for (int j = 0; j < 9; j++)
			{
				isChange = (originData[i][j] != CUserData.Instance.aryPanelData[i].GetCardData(j));
				if(isChange == true)
				{
					return true;
				}
			}
		}

		return false;
	}
}
