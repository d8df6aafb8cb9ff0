// Stands in for the game's Unity scenes: for each scene name the code loads, the game's components that scene runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
	public static class SceneTable
	{
		// An entry is "Type" (one object named after the type) or "Name=TypeA,TypeB" (one object carrying
		// the types in order; a component's own GetComponent targets come before it); a leading '!' makes
		// the object start inactive.
		// Objects every scene holds; one already alive (kept across the load) is not made again.
		static readonly string[] Common =
		{
			"CResLoader", "CImagePopup", "CLoadingCircle", "CSoundManager", "CCommonSoundManager", "Localization",
			"CWebPollMsgProcess",
		};

		// The card list object the inventory scenes find by name, and its helpers.
		static readonly string[] Inventory =
		{
			"Items=UITable,CItemManager,CCreateInvenCardMag", "SortList=UIPopupList", "SubCamera=UIDraggableCamera",
			"OverCenterCard=UISprite", "Finger=UISprite", "CFingerState",
			"CInvenExtend=BoxCollider,UIEventListener,UISprite,CInvenExtend", "CCardMagMenu",
		};

		// The menu bar every scene but the login has.
		static readonly string[] MenuBar =
		{
			"CParseTable", "CPopMenu", "CMenuBotton=UIImageButton,CMenuBotton",
		};

		// The card selection popup of the scenes that start a battle.
		static readonly string[] CardSelect =
		{
			"CSelectCard=TweenScale,CSelectCard", "CDragDeck=UIDraggablePanel,CDragDeck",
		};

		public static readonly Dictionary<string, string[][]> Scenes = new Dictionary<string, string[][]>
		{
			{ "LoginScene", new[] { new[]
			{
				"CPatcher", "CLoginClipEffect=UIPanel,CLoginClipEffect", "CProvisionProcess=TweenScale,CProvisionProcess",
				"CRigisterProcess", "CConfigSetting", "ResolutionSwitch",
				"CAdviceControl", "WebViewManager",
			} } },
			{ "OpenningScene", new[] { new[]
			{
				"COpenningMsg",
			} } },
			{ "MenuScene", new[] { MenuBar, new[]
			{
				// The quest panel updates before the mail icon, so it sees the mail list arrive before the icon takes it.
				"CButtonLoad", "OtherMenuMng", "CNewCardMng=UIPanelAlpha,CNewCardMng",
				"CSuccessQuestMng=TweenAlpha,TweenScale,CMakeSuccessQuest,CSuccessQuestMng", "CMailBoxIcon=UIImageButton,BoxCollider,CMailBoxIcon",
				"CMailPopup=UIPanel,CMailPopup", "MailBoxManager=UIPanel,TweenAlpha,TweenScale,MailBoxManager",
				"CCreateMailItem=UIPanel,SpringPanel,CCreateMailItem",
				"CSuccessQuestPopUp=TweenAlpha,TweenScale,CSuccessQuestPopUp", "CHiddendQuestPopUp", "CUserLVUpPopup=TweenAlpha,TweenScale,CUserLVUpPopup", "CProfilePopup",
				"SortList=UIPopupList", "SubCamera=UIDraggableCamera", "!CLeaderCard=CLeaderCard,CEraseNewIcon",
				"Items=UITable,CItemManager,CCreateInvenCardMag", "CInvenExtend=BoxCollider,UIEventListener,UISprite,CInvenExtend", "CCardStatusMng",
				"CDeleteFriendCard", "CFridCardTimeMng", "CRoulette", "Roulett=UISprite,Roulett", "CColosseum",
				"BtnDungeun=BoxCollider", "BtnCardManager=BoxCollider", "BtnCardPull=BoxCollider", "_OtherPanel=BoxCollider", "ButtonPanel=UIPanel",
				"CTutorial",
			} } },
			{ "CardInventory", new[] { MenuBar, Inventory, new[]
			{
				"CChangeInvenCard=CGenerateCard,CChangeInvenCard", "CCreateCardType", "CDeleteFriendCard", "CCardStatusMng", "CStatReset", "CBuffReset", "CPanelBuffDraw",
				"CDeleteBuffPanel", "CTutorial",
			} } },
			{ "CardCombatSetting", new[] { MenuBar, Inventory, new[]
			{
				"CCardCombatMenu", "_CardControl=CCardControl", "CCreateCardType", "CDeleteFriendCard",
				"CDragDeck=UIDraggablePanel,CDragDeck", "CPanelCalculate=UILabel,CPanelCalculate", "CPanelBuff", "CPanelBuffDraw",
				"CBuffPanelControl", "CBuffReset", "CDeckCopyPopup", "CDeleteBuffPanel", "CCardStatusMng", "CStatReset", "CTutorial",
			} } },
			{ "CardMixScene", new[] { MenuBar, Inventory, new[]
			{
				"CChangeInvenCard=CGenerateCard,CChangeInvenCard", "CSelectMixCard", "CRotateManager",
			} } },
			{ "CardInchantScene", new[] { MenuBar, Inventory, new[]
			{
				"CChangeInvenCard=CGenerateCard,CChangeInvenCard", "CSelectInchantCard", "CSuccessPopup=UIPanelAlpha,CSuccessPopup",
			} } },
			{ "CardSellScene", new[] { MenuBar, new[]
			{
				"CSellCardMng", "CSellCardCreate=UIGrid,CSellCardCreate",
			} } },
			{ "CardGachaScene", new[] { MenuBar, new[]
			{
				"PanelPopupPull=CPopUpCardPull", "PanelPopupRarePull=CPopUpCardPull", "CGachaButtonMng",
				"CInvenExtend=BoxCollider,UIEventListener,UISprite,CInvenExtend", "CCardMagMenu", "CTutorial",
			} } },
			{ "CardAlbumScene", new[] { MenuBar, new[]
			{
				"CAlbumButtonMng=CAlbumButtonMng,CMakeAlbumList",
			} } },
			{ "DungeonListScene", new[] { MenuBar, CardSelect, new[]
			{
				"CMakeDungeon=UIGrid,CMakeDungeon", "CDungeonListMng", "CDungeonSelect=TweenScale,CDungeonSelect", "CSuperbossResult",
				"CSbossInfo", "CSbossReward", "CCreateDamageList=UIDraggablePanel,CCreateDamageList",
				"CCreateRewardList=UIDraggablePanel,CCreateRewardList", "CCouponCount=UILabel,CCouponCount", "CTutorial",
				"SelectTutorial=CTutorial",
			} } },
			{ "PreBattleScene", new[] { CardSelect, new[]
			{
				"CParseTable", "CProgressDungeon", "CDungeonLabel", "DDungeonLabel", "CScrollBG", "CCameraWalking=UIAnchor,CCameraWalking",
				"CDungeonChest", "CDungeonGiveUpChest=UIGrid,CDungeonGiveUpChest", "CDungeonPopupType", "CDungeonBGChange",
				"CMakeBattleCard=UIGrid,CMakeBattleCard", "CActivityCard", "!CHealingFriendList=UIGrid,CHealingFriendList",
				"CHealingMng", "CFriendDetail", "CCardStatusMng", "CTutorial",
			} } },
			{ "BattleScene", new[] { CardSelect, new[]
			{
				"CParseTable", "CBattleMng", "BattleCommon=CBattleCommon,CDefeatMng", "MyDeck=CMyDeckMng,CMonsterDeckMng",
				"CMonsterInterface=UIPanel,CMonsterInterface", "CBattleCameraControl", "CBattleTxtInfo", "CCameraType", "CHpControl",
				"CSpeedUp", "CUserItem", "CUserStartBuff", "CDeckCardInfo", "CStatLabelMng", "CBuffPanelControl",
				"!CTweenFadeInOut=UISprite,TweenAlpha,CTweenFadeInOut", "CSuperbossResult", "ShakeCamera=UIAnchor,ShakeCamera",
				"ShakeSecondCamera=UIAnchor,ShakeSecondCamera", "CTutorial",
			} } },
			{ "ResultScene", new[] { new[]
			{
				"CParseTable", "CResultChest=UIGrid,CResultChest", "CResultCard=UIGrid,CResultCard", "CResultLabelInit",
				"CResultText=UILabel,CResultText", "CResultTitle=UISprite,CResultTitle", "CResultButton=UIImageButton,TweenAlpha,CResultButton",
				"CAppearSuperboss", "CCardStatusMng", "CHealingMng", "CTutorial",
			} } },
			{ "ColosseumScene", new[] { MenuBar, CardSelect, new[]
			{
				"CPvpMenu", "ColosseumManager", "CColoProgress", "CColosseumLabel", "CCouponCount=UILabel,CCouponCount",
				"CPvpRecordInfo", "CCreatePvpItem", "CPvpReward",
			} } },
			{ "FriendMngScnene", new[] { MenuBar, CardSelect, new[]
			{
				"FriendList=UIGrid,CMakeFriendList", "CMakeRequstList=UIGrid,CMakeRequstList", "CSearchFriend=TweenPosition,CSearchFriend",
				"CFriendDetail", "CHealingMng", "CActivityCard", "CInvenExtend=BoxCollider,UIEventListener,UISprite,CInvenExtend",
			} } },
			{ "QuestScene", new[] { MenuBar } },
			{ "ConfigScene", new[] { MenuBar, new[]
			{
				"CConfigMng", "CConfigSetting", "CCreaditText", "CEventMng",
			} } },
			{ "RouletteScene", new[] { MenuBar, new[]
			{
				"roulette",
			} } },
			{ "ShopScene", new[] { MenuBar } },
			{ "EventScene", new[] { MenuBar } },
			{ "EventScene2", new[] { MenuBar } },
		};

		/// Builds the named scene's objects (Engine.SceneLoader).
		public static void Build(string sceneName)
		{
			// The card pull popup is only in the gacha scene; elsewhere the menu bar finds none.
			Engine.AbsentNames.Add("PanelPopupPull");
			GameObject camera = Engine.AddSceneObject("Main Camera", typeof(Camera));
			camera.tag = "MainCamera";
			foreach (string entry in Common)
			{
				Type[] types = Resolve(entry, out string name);
				if (types.Length > 0 && UnityEngine.Object.FindObjectOfType(types[types.Length - 1]) == null)
				{
					Engine.AddSceneObject(name, types);
				}
			}
			string[][] lists;
			if (!Scenes.TryGetValue(sceneName, out lists))
			{
				return;
			}
			Dictionary<string, int> counts;
			Counts.TryGetValue(sceneName, out counts);
			foreach (KeyValuePair<string, int> count in counts ?? new Dictionary<string, int>())
			{
				Engine.ArrayCounts[count.Key] = count.Value;
			}
			var done = new HashSet<string>();
			foreach (string[] list in lists)
			{
				foreach (string entry in list)
				{
					if (!done.Add(entry))
					{
						continue;
					}
					Type[] types = Resolve(entry.TrimStart('!'), out string name);
					if (types.Length > 0)
					{
						Engine.AddSceneObject(name, !entry.StartsWith("!"), types);
					}
				}
			}
			foreach (KeyValuePair<string, Action> setup in Setups)
			{
				if (setup.Key == sceneName)
				{
					setup.Value();
				}
			}
			CPopMenu popMenu = Get<CPopMenu>();
			if (popMenu != null)
			{
				PopMenuButtons(popMenu);
				CMenuBotton menuButton = Get<CMenuBotton>();
				Message(menuButton, menuButton.gameObject, "OnClickMenu");
			}
			foreach (string key in (counts ?? new Dictionary<string, int>()).Keys)
			{
				Engine.ArrayCounts.Remove(key);
			}
		}

		// A scene may have several setups, run in order.
		class SetupList : List<KeyValuePair<string, Action>>
		{
			public void Add(string sceneName, Action setup)
			{
				Add(new KeyValuePair<string, Action>(sceneName, setup));
			}
		}

		// The menu bar's buttons, each named for its scene as CPopMenu reads them.
		static readonly string[] PopMenuButtonNames =
		{
			"MenuBtn", "DungeonBtn", "SettingBtn", "QuestBtn", "ColoseumBtn", "MngBtn", "PullBtn", "MixBtn", "InchantBtn",
			"SellBtn", "AlbumBtn", "FriendBtn", "ShopBtn", "ConfigBtn",
		};

		static void PopMenuButtons(CPopMenu popMenu)
		{
			foreach (string name in PopMenuButtonNames)
			{
				GameObject button = new GameObject(name);
				button.transform.SetParent(popMenu.Button.transform, false);
				button.AddComponent<BoxCollider>();
				button.AddComponent<UISprite>();
				UIImageButton image = button.AddComponent<UIImageButton>();
				image.normalSprite = image.hoverSprite = image.pressedSprite = name;
				button.AddComponent<UIEventListener>();
			}
		}

		/// The first component of that type in the scene, on an inactive object too.
		static T Get<T>() where T : Component
		{
			foreach (GameObject go in new List<GameObject>(Engine.Objects))
			{
				T[] components = go == null ? new T[0] : go.GetComponents<T>();
				if (components.Length > 0)
				{
					return components[0];
				}
			}
			return null;
		}

		// A popup that fades in from nothing and out to nothing.
		static void FadeIn(GameObject popup)
		{
			TweenAlpha alpha = popup.GetComponent<TweenAlpha>();
			alpha.from = 0f;
			alpha.to = 1f;
		}

		// The element counts of a scene's reference arrays, by field name, as the editor holds them.
		static readonly Dictionary<string, Dictionary<string, int>> Counts = new Dictionary<string, Dictionary<string, int>>
		{
			{ "CardCombatSetting", new Dictionary<string, int>
			{
				{ "ParentTransform", 3 }, { "CardPutEffects", 3 }, { "CardPutEffect", 9 }, { "CardFPutEffect", 9 }, { "PowerLabels", 5 },
				{ "DeckPanels", 3 }, { "buffLabels", 9 }, { "Tables", 9 }, { "uiDragPanels", 9 }, { "uiLabel", 9 }, { "uiSprite", 9 },
				{ "ImgIndexs", 3 }, { "uiLabels", 9 },
			} },
			{ "CardMixScene", new Dictionary<string, int> { { "BlankCard", 5 }, { "MixBackground", 5 } } },
			{ "PreBattleScene", new Dictionary<string, int> { { "uiLabels", 9 } } },
			{ "ResultScene", new Dictionary<string, int> { { "uiLabels", 9 } } },
			{ "CardInchantScene", new Dictionary<string, int> { { "preLabel", 4 }, { "newLabel", 4 } } },
			{ "BattleScene", new Dictionary<string, int>
			{
				{ "MyCards", 9 }, { "EnemyCards", 9 }, { "MonsterPlaces", 9 }, { "EnemyPlaces", 9 }, { "MyPlaces", 9 }, { "Shadows", 9 },
				{ "EnemyReadyCircles", 9 }, { "MonsterHp", 6 }, { "HpGageForeSprites", 6 }, { "HpGageBackSprites", 6 }, { "MonsterName", 6 },
				{ "MonsterNameBg", 6 }, { "MonsterStatus", 9 }, { "EnemySelects", 9 }, { "MySelects", 9 }, { "MonsterHps", 9 }, { "Tables", 9 },
				{ "uiDragPanels", 9 }, { "uiEventListener", 9 }, { "StatLabels", 9 }, { "StatBgs", 9 }, { "generateCards", 9 }, { "StatusButtons", 9 },
				{ "Statuses", 3 }, { "StatusCnt", 3 },
			} },
		};

		// The values the scenes' objects hold in the editor that the code relies on.
		static readonly SetupList Setups = new SetupList
		{
			{ "LoginScene", () =>
			{
				// The terms popup grows from half size; its close checks that it is back at half size.
				TweenScale scale = GameObject.Find("CProvisionProcess").GetComponent<TweenScale>();
				scale.from = Vector3.one * 0.5f;
				scale.to = Vector3.one;
				// Its agree button, shown once both terms are ticked.
				CProvisionProcess provision = scale.GetComponent<CProvisionProcess>();
				Message(provision.imageButton, provision.gameObject, "OnClickAgreement");
				// Its close puts the terms away without agreeing.
				Message(Engine.AddSceneObject("BtnClose"), provision.gameObject, "OnClickClose").transform.parent = provision.transform;
				// A touch on the tip shows the next one.
				CAdviceControl advice = UnityEngine.Object.FindObjectOfType<CAdviceControl>();
				Message(advice.AdviceLabel, advice.gameObject, "OnClickAdviceArea");
				// The recommender box shows its hint text, which the register check takes for an empty name.
				CRigisterProcess register = (CRigisterProcess)UnityEngine.Object.FindObjectOfType(typeof(CRigisterProcess));
				register.InputRecommandNickname.label = register.InputRecommandNickname.GetComponentInChildren<UILabel>();
				register.InputRecommandNickname.label.text = Localization.instance.Get("recommand_nickname");
				// The register panel's tutorial skip label (kept on the development build only) toggles the skip.
				register.SkipLabel.AddComponent<UILabel>().text = "Skip Off";
				register.SkipLabel.transform.parent = register.PanelRigister.transform;
				Message(register.SkipLabel, register.gameObject, "OnClickSkip");
				// The web view layers start closed; the event notice layer holds the "hide today" box.
				WebViewManager notices = UnityEngine.Object.FindObjectOfType<WebViewManager>();
				notices.m_WebViewLayer.gameObject.SetActive(false);
				notices.m_WebViewEndingPopupLayer.gameObject.SetActive(false);
				Engine.AddSceneObject("Checkbox", typeof(BoxCollider), typeof(UICheckbox)).transform.parent = notices.m_WebViewEventLayer;
			} },
			{ "MenuScene", () =>
			{
				MailBoxSetup();
				GameObject colosseum = GameObject.Find("CColosseum");
				Message(colosseum.transform, colosseum, "OnClickColosseumBtn");
			} },
			{ "OpenningScene", () =>
			{
				// The story's label takes the touches; the goddess, hidden until the third message, fades in and, after the last,
				// out to nothing, which shows the title.
				COpenningMsg story = Get<COpenningMsg>();
				story.SpeechLabel.gameObject.AddComponent<BoxCollider>();
				Message(story.SpeechLabel, story.gameObject, "OnClickOpenMsg");
				story.Goddess.from = 0f;
				story.Goddess.eventReceiver = story.gameObject;
				story.Goddess.callWhenFinished = "OnFinishTweenAlpha";
				story.Goddess.gameObject.SetActive(false);
				story.TitleAnimation.SetActive(false);
			} },
			{ "ColosseumScene", ColosseumSetup },
			// The card selection of the colosseum and of the friend list's sparring start.
			{ "ColosseumScene", CardSelectSetup },
			{ "FriendMngScnene", CardSelectSetup },
			{ "FriendMngScnene", ActivityCardSetup },
			{ "PreBattleScene", ActivityCardSetup },
			{ "MenuScene", () =>
			{
				// The popup holder CMenuBotton looks for, closed.
				Engine.AddSceneObject("PanelPopupPull").SetActive(false);
			} },
			{ "CardGachaScene", () =>
			{
				// The two draw popups sit under the UI root (NGUI's scale for a 720-high screen, which their moves in
				// world units rely on) and start closed, each with its card showcase; the button manager opens them.
				CGachaButtonMng buttons = (CGachaButtonMng)UnityEngine.Object.FindObjectOfType(typeof(CGachaButtonMng));
				GameObject root = Engine.AddSceneObject("UI Root", typeof(UIRoot));
				root.transform.localScale = Vector3.one * (2f / 720f);
				foreach (CPopUpCardPull popup in UnityEngine.Object.FindObjectsOfType<CPopUpCardPull>())
				{
					popup.transform.SetParent(root.transform, false);
					Engine.AddSceneObject("CDisplayCard", typeof(CDisplayCard)).transform.SetParent(popup.transform, false);
					popup.gameObject.SetActive(false);
					if (popup.name.Contains("Rare"))
					{
						buttons.rarePopup = popup.gameObject;
					}
					else
					{
						buttons.normalPopup = popup.gameObject;
					}
					// Its one and ten card draws, and its close button.
					Message(Engine.AddSceneObject("CardPullBtn"), popup.gameObject, "OnCardPullClick").transform.SetParent(popup.transform, false);
					Message(Engine.AddSceneObject("ManyCardPullBtn"), popup.gameObject, "OnManyCardPullClick").transform.SetParent(popup.transform, false);
					Message(popup.BackBtn, popup.gameObject, popup.name.Contains("Rare") ? "OnRareCloseClick" : "OnCloseClick");
					// A touch on the drawn card (the one showcase card, shown again for each draw) turns it.
					Message(popup.gachaCard, popup.gameObject, "OnCardClick");
				}
				Message(Engine.AddSceneObject("NormalGachaBtn"), buttons.gameObject, "OnClickNormalGacha").transform.parent = buttons.transform;
				Message(Engine.AddSceneObject("RareGachaBtn"), buttons.gameObject, "OnClickRareGacha").transform.parent = buttons.transform;
			} },
			{ "CardAlbumScene", () =>
			{
				// The album's tabs and its close button.
				CAlbumButtonMng album = Get<CAlbumButtonMng>();
				Message(album.AlbumBtn, album.gameObject, "OnClickAlbum");
				Message(album.CompleteBtn, album.gameObject, "OnClickComplete");
				Message(Engine.AddSceneObject("AllAlbumBtn"), album.gameObject, "OnClickAllAlbum").transform.parent = album.transform;
				Message(Engine.AddSceneObject("CloseBtn"), album.gameObject, "OnClickCloseButton").transform.parent = album.transform;
			} },
			{ "FriendMngScnene", () =>
			{
				CMakeFriendList friends = (CMakeFriendList)UnityEngine.Object.FindObjectOfType(typeof(CMakeFriendList));
				foreach (Transform child in new List<Transform>(Children(friends.transform)))
				{
					child.parent = null;
				}
				// The list sits in a clipped panel; rows know the friend list by its name "FriendList".
				friends.transform.parent = Engine.AddSceneObject("FriendPanel", typeof(UIPanel)).transform;
				Transform prefabs = FriendPrefabs(friends);
				CMakeRequstList requests = (CMakeRequstList)UnityEngine.Object.FindObjectOfType(typeof(CMakeRequstList));
				requests.FriendTemplate = FriendRow(prefabs);
				// The search window slides up from y -220 and is put away when it slides back there.
				TweenPosition slide = GameObject.Find("CSearchFriend").GetComponent<TweenPosition>();
				slide.from = new Vector3(0f, -220f, 0f);
				// Its find and close buttons; the search button, outside it, slides it up again once closed.
				Message(Engine.AddSceneObject("FindBtn"), slide.gameObject, "FindBtnClick").transform.parent = slide.transform;
				Message(Engine.AddSceneObject("CloseBtn"), slide.gameObject, "CloseBtnClick").transform.parent = slide.transform;
				UIEventListener.Get(Engine.AddSceneObject("SearchBtn")).onClick = go =>
				{
					slide.gameObject.SetActiveRecursively(true);
					slide.Play(true);
				};
			} },
			{ "MenuScene", () =>
			{
				// The quest panel and its popup fade in from 0; each closes once its fade-out is back at 0.
				CSuccessQuestMng quests = UnityEngine.Object.FindObjectOfType<CSuccessQuestMng>();
				foreach (MonoBehaviour popup in new MonoBehaviour[] { quests, CSuccessQuestPopUp.instance })
				{
					popup.GetComponent<TweenAlpha>().from = 0f;
				}
				// The quest panel's mail button opens the menu's mailbox.
				quests.mailBox = GameObject.Find("CMailBoxIcon").GetComponent<CMailBoxIcon>();
				Message(Engine.AddSceneObject("BtnMail"), quests.gameObject, "OnClickMail").transform.parent = quests.transform;
			} },
			{ "ResultScene", () =>
			{
				// The super boss alert's parts start hidden. Its button shows the boss at once; the detector's, shown with the boss,
				// starts its battle.
				CAppearSuperboss appear = Get<CAppearSuperboss>();
				foreach (Transform part in Children(appear.transform))
				{
					part.gameObject.SetActive(false);
				}
				Message(Engine.AddSceneObject("SBAppearBtn"), appear.gameObject, "OnClickSBAppear").transform.parent = appear.ResultAppear.transform;
				Message(Engine.AddSceneObject("StartSBattleBtn"), appear.gameObject, "OnClickStartSBattle").transform.parent = appear.SuperBossLabelBg.transform;
			} },
			{ "DungeonListScene", RaidSetup },
			{ "BattleScene", () =>
			{
				// The battle's super boss result is the scene's raid result panel.
				CBattleMng battle = UnityEngine.Object.FindObjectOfType<CBattleMng>();
				CSuperbossResult result = GameObject.Find("CSuperbossResult").GetComponent<CSuperbossResult>();
				battle.SuperBossResult = Replace(battle.SuperBossResult, result);
				RaidResultSetup(result);
				DeckInfoSetup();
				WireSceneComponents();
				// The curtains are a root of their own, put away when open.
				CMyDeckMng deck = UnityEngine.Object.FindObjectOfType<CMyDeckMng>();
				Transform curtain = new GameObject("BlackBg").transform;
				deck.BlackLeftBg.transform.parent = curtain;
				deck.BlackRightBg.transform.parent = curtain;
				// The scene leaves the deck's test effects unset.
				foreach (string effect in new[] { "bind2", "weakness2", "wind2" })
				{
					Wire(deck, effect, () => null);
				}
				// The fight sign fades in when the battle starts, then out, which starts the turns.
				GameObject fight = Get<CTweenFadeInOut>().gameObject;
				battle.FightImage = Replace(battle.FightImage, fight.GetComponent<UISprite>());
				TweenAlpha fade = fight.GetComponent<TweenAlpha>();
				fade.from = 0f;
				fade.eventReceiver = fight;
				fade.callWhenFinished = "OnFinishFightTween";
				// Each monster's HP bar carries its status icons: the interface, the HP control and the defeat manager share them.
				CMonsterInterface bars = UnityEngine.Object.FindObjectOfType<CMonsterInterface>();
				CHpControl hp = UnityEngine.Object.FindObjectOfType<CHpControl>();
				CDefeatMng defeat = UnityEngine.Object.FindObjectOfType<CDefeatMng>();
				foreach (Component blank in new List<Component>(hp.MonsterHps).Concat(bars.MonsterHp).Concat(defeat.MonsterStatus))
				{
					UnityEngine.Object.DestroyImmediate(blank.gameObject);
				}
				hp.MonsterHps = new UISlider[bars.MonsterHp.Length];
				defeat.MonsterStatus = new CMonsterStatus[bars.MonsterHp.Length];
				for (int i = 0; i < bars.MonsterHp.Length; i++)
				{
					GameObject bar = Engine.AddSceneObject("MonsterHp_" + i, typeof(UISlider), typeof(CMonsterStatus));
					bar.transform.parent = bars.transform;
					new GameObject("Gauge").AddComponent<UISprite>().transform.parent = bar.transform;
					hp.MonsterHps[i] = bars.MonsterHp[i] = bar.GetComponent<UISlider>();
					defeat.MonsterStatus[i] = bar.GetComponent<CMonsterStatus>();
				}
				// A skill's name slides in and out; its slide out ends the skill's show.
				CBattleCommon common = UnityEngine.Object.FindObjectOfType<CBattleCommon>();
				foreach (UILabel skillName in new[] { common.TopSkillName, common.BottomSkillName })
				{
					TweenPosition slide = skillName.gameObject.AddComponent<TweenPosition>();
					slide.eventReceiver = common.gameObject;
					slide.callWhenFinished = "OnFinishSkill";
					slide.enabled = false;
				}
				// The monsters' models (loaded by path, then copied) have a body that fades out when they fall.
				foreach (CGlobalvariable.MonsterData monster in CGlobalvariable.monster)
				{
					string model = CTables.monsTertables.ContainsKey(monster.monsterId) ? CTables.monsTertables[monster.monsterId].monster_resource_num : null;
					if (CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.SUPER_BOSS_MODE && CTables.superBossTables.ContainsKey(monster.monsterId))
					{
						model = CTables.superBossTables[monster.monsterId].monster_resource_num;
					}
					GameObject prefab = model == null ? null : Resources.Load("PacherData/Monster/" + model + "/" + model, typeof(GameObject)) as GameObject;
					if (prefab != null && prefab.GetComponentsInChildren<MeshRenderer>().Length == 0)
					{
						prefab.AddComponent<MeshRenderer>();
						prefab.AddComponent<Animation>();
					}
				}
				// The monster slots are empty until the monsters load.
				CMonsterDeckMng monsters = deck.GetComponent<CMonsterDeckMng>();
				for (int i = 0; i < monsters.monsterObject.Length; i++)
				{
					UnityEngine.Object.DestroyImmediate(monsters.monsterObject[i]);
					monsters.monsterObject[i] = null;
				}
				// The speed button.
				CSpeedUp speed = Get<CSpeedUp>();
				Message(Engine.AddSceneObject("SpeedUpBtn"), speed.gameObject, "OnClickSpeedUp").transform.parent = speed.transform;
				// The ready panel's start button; the result's next button, shown when the fight ends; the camera switch.
				Message(Engine.AddSceneObject("BtnStartBattle"), battle.gameObject, "OnClickStartBattle").transform.parent = battle.CompleteBatch.transform;
				Message(battle.BtnResultBattle, battle.gameObject, "OnClickNextBtn");
				battle.BtnResultBattle.gameObject.SetActive(false);
				CCameraType camera = Get<CCameraType>();
				Message(camera.CameraType, camera.gameObject, "OnClickCameraType");
			} },
			{ "BattleScene", ItemSetup },
			// The card selection that a raid's Retry opens.
			{ "BattleScene", CardSelectSetup },
			{ "RouletteScene", () =>
			{
				// The prize panel shows only when a spin ends.
				GameObject.Find("roulette/Roulettepanel").SetActive(false);
				roulette wheel = Get<roulette>();
				Message(wheel.StartBtn, wheel.gameObject, "OnclickStartButton");
				Message(wheel.ReturnBtn, wheel.gameObject, "OnClickReturnBtn");
				// The prize panel's close button.
				wheel.CloseBtn.transform.parent = wheel.Roulettepanel.transform;
				Message(wheel.CloseBtn, wheel.gameObject, "OnClickCloseBtn");
				// The message box's confirm and cancel answer the ticket purchase; the box is kept across scenes, so an
				// earlier visit's messages go first.
				CImagePopup box = CImagePopup.instance;
				foreach (UIButtonMessage old in box.GetComponentsInChildren<UIButtonMessage>(true))
				{
					UnityEngine.Object.DestroyImmediate(old);
				}
				Message(box.BtnConfirm, wheel.gameObject, "OnclickTearConfirm");
				Message(box.BtnCancel, wheel.gameObject, "OnclickCancel");
			} },
			{ "ConfigScene", () =>
			{
				// The credits roll is a texture under a clip under the credits object.
				CConfigMng config = Get<CConfigMng>();
				GameObject clip = new GameObject("CreditClip");
				clip.transform.SetParent(config.creditObj.transform, false);
				Transform credit = Get<CCreaditText>().transform;
				credit.SetParent(clip.transform, false);
				new GameObject("CreditTexture").AddComponent<UITexture>().transform.SetParent(credit, false);
				// The account data panel waits above the screen; under y 500 it counts as open.
				config.accountDataPanel.transform.localPosition = new Vector3(0f, 1000f, 0f);
				// Each checkbox sends its choice; the account data checkboxes sit in their panel.
				foreach (string[] box in new[] { new[] { "BgmOn", "BgmSoundOn" }, new[] { "BgmOff", "BgmSoundOff" }, new[] { "EffOn", "EffSoundOn" },
					new[] { "EffOff", "EffSoundOff" }, new[] { "PushOn", "PushMessageOn" }, new[] { "PushOff", "PushMessageOff" },
					new[] { "PvpPushOn", "PvpPushMessageOn" }, new[] { "PvpPushOff", "PvpPushMessageOff" },
					new[] { "accountDataCheckbox", "OnClickedAccountDataCheckbox" }, new[] { "currentAccountDataCheckbox", "OnClickedCurrentDataCheckbox" } })
				{
					UICheckbox checkbox = (UICheckbox)typeof(CConfigMng).GetField(box[0]).GetValue(config);
					checkbox.eventReceiver = config.gameObject;
					checkbox.functionName = box[1];
				}
				config.accountDataCheckbox.transform.parent = config.currentAccountDataCheckbox.transform.parent = config.accountDataPanel.transform;
				// The sign-in buttons; the notice and credits buttons, the credits' close; the support button shows the support popup.
				Message(config.facebookLoginButton, config.gameObject, "OnClickFacebookLogin");
				Message(config.facebookLogoutButton, config.gameObject, "OnClickFacebookLogout");
				Message(config.googlePlusSigninButton, config.gameObject, "OnClickGooglePlusSignin");
				Message(config.googlePlusSignoutButton, config.gameObject, "OnClickGooglePlusSignout");
				Message(Engine.AddSceneObject("NoticeBtn"), config.gameObject, "NoticeClick").transform.parent = config.transform;
				Message(Engine.AddSceneObject("CreditBtn"), config.gameObject, "OnClickCredit").transform.parent = config.transform;
				Message(Engine.AddSceneObject("CreditCloseBtn"), config.gameObject, "OnClickCreditClose").transform.parent = config.creditObj.transform;
				GameObject support = Engine.AddSceneObject("SupportCenterBtn");
				support.transform.parent = config.transform;
				UIEventListener.Get(support).onClick = go => config.popCenter.SetActiveRecursively(true);
				// The support popup's buttons and the account data panels' OK and close buttons; those panels start hidden.
				foreach (string handler in new[] { "OnClickSupport", "OnClickFAQ", "OnClickHompage", "OnClickEmail", "OnClickClose",
					"OnClickAccountDataPanelOk", "OnClickAccountDataPanelClose", "OnClickAccountDataConfirmPanelOk", "OnClickAccountDataConfirmPanelClose" })
				{
					GameObject panel = !handler.Contains("AccountData") ? config.popCenter : handler.Contains("Confirm") ? config.accountDataConfirmPanel : config.accountDataPanel;
					Message(Engine.AddSceneObject(handler.Substring(7) + "Btn"), config.gameObject, handler).transform.parent = panel.transform;
				}
				config.accountDataPanel.SetActive(false);
				config.accountDataConfirmPanel.SetActive(false);
				// The event code box's accept and close buttons.
				CEventMng code = Get<CEventMng>();
				Message(Engine.AddSceneObject("CodeAcceptBtn"), code.gameObject, "CheckCodeAccept").transform.parent = code.transform;
				Message(Engine.AddSceneObject("CodeCloseBtn"), code.gameObject, "OnCloseClick").transform.parent = code.transform;
			} },
			{ "MenuScene", () =>
			{
				CButtonLoad menu = Get<CButtonLoad>();
				CProfilePopup profile = Get<CProfilePopup>();
				CLeaderCard leader = Get<CLeaderCard>();
				// The greeting popup and the leader card panel are the objects the menu opens.
				UnityEngine.Object.DestroyImmediate(menu.PanelProfile);
				UnityEngine.Object.DestroyImmediate(menu.panelLeaderCard);
				UnityEngine.Object.DestroyImmediate(leader.panelLeaderCard);
				menu.PanelProfile = profile.PanelProfile.gameObject;
				menu.panelLeaderCard = leader.panelLeaderCard = leader.gameObject;
				// The leader panel holds the card list, and changes the menu's own card.
				UnityEngine.Object.DestroyImmediate(leader.generateCard.gameObject);
				leader.generateCard = menu.generateCard;
				leader.items = GameObject.Find("Items").GetComponent<CItemManager>();
				leader.GetComponent<CEraseNewIcon>().items = leader.items;
				leader.items.transform.SetParent(leader.transform, false);
				// The list of the menu has no enchant or mix selection.
				CCreateInvenCardMag list = leader.items.GetComponent<CCreateInvenCardMag>();
				UnityEngine.Object.DestroyImmediate(list.selectInchantCard.gameObject);
				UnityEngine.Object.DestroyImmediate(list.selectMixCard.gameObject);
				// Its children are the cards only: the templates lie beside it.
				while (leader.items.transform.childCount > 0)
				{
					leader.items.transform.GetChild(0).SetParent(leader.transform, false);
				}
				FadeIn(profile.PanelProfile.gameObject);
				// The profile (the player's labels) opens the greeting popup, which holds its OK and cancel.
				Message(profile.labelPanel, menu.gameObject, "OnProfileClick");
				profile.identifyBtn.transform.parent = profile.cancelBtn.transform.parent = profile.PanelProfile.transform;
				Message(profile.identifyBtn, profile.gameObject, "OnSubmitClicked");
				Message(profile.cancelBtn, profile.gameObject, "OnCancelClicked");
				FadeIn(Get<CUserLVUpPopup>().gameObject);
				StatusListSetup();
			} },
			{ "CardInventory", CardInventorySetup },
			{ "CardCombatSetting", CombatSetup },
			{ "CardMixScene", MixSetup },
			{ "CardInchantScene", InchantSetup },
			{ "CardSellScene", SellSetup },
			{ "DungeonListScene", () =>
			{
				CardSelectSetup();
				// The dungeon row prefab: a CGenerateDungeon whose time bar has its foreground sprite; its click is DungeonClick.
				CMakeDungeon list = (CMakeDungeon)UnityEngine.Object.FindObjectOfType(typeof(CMakeDungeon));
				CGenerateDungeon row = list.DungeonBase.GetComponent<CGenerateDungeon>();
				row.TimeBar.foreground = row.TimeBar.transform.Find("Foreground");
				Message(row.gameObject, row.gameObject, "DungeonClick");
				Message(list.NormalBtn, list.gameObject, "NormalDungeonClick");
				Message(list.EventDungeonBtn, list.gameObject, "EventDungeonClick");
				Message(list.superBossBtn, list.gameObject, "SuperBossDungeonClick");
				// A raid's row asks by a popup that grows from half size and is put away back there: its dungeon, raid and cancel.
				CDungeonSelect select = Get<CDungeonSelect>();
				select.GetComponent<TweenScale>().from = Vector3.one * 0.5f;
				Message(select.dungeonBtn, select.gameObject, "OnDungeonClick");
				Message(Engine.AddSceneObject("SuperBossEnterBtn"), select.gameObject, "OnSuperBossClick").transform.parent = select.transform;
				Message(Engine.AddSceneObject("CancleBtn"), select.gameObject, "OnCancleClick").transform.parent = select.transform;
			} },
			{ "PreBattleScene", () =>
			{
				CardSelectSetup();
				BuildList((CCardStatusMng)UnityEngine.Object.FindObjectOfType(typeof(CCardStatusMng)));
				// The walk works on the scene's own background and labels, not on blank stand-ins.
				CProgressDungeon walk = (CProgressDungeon)UnityEngine.Object.FindObjectOfType(typeof(CProgressDungeon));
				UnityEngine.Object.DestroyImmediate(walk.scrollBG.gameObject);
				walk.scrollBG = (CScrollBG)UnityEngine.Object.FindObjectOfType(typeof(CScrollBG));
				UnityEngine.Object.DestroyImmediate(walk.labelInit.gameObject);
				walk.labelInit = (CDungeonLabel)UnityEngine.Object.FindObjectOfType(typeof(CDungeonLabel));
				AddChildren(walk.scrollBG.gameObject, null, "BG_Object_1", "BG_Object_2", "BG_Object_3");
				AddChildren(((CDungeonBGChange)UnityEngine.Object.FindObjectOfType(typeof(CDungeonBGChange))).gameObject, typeof(UISprite),
					"_Wall_LeftTop", "_Wall_RightTop", "Wall_Bottom", "Wall_Left", "Wall_Right");
				// The give-up panel holds the popup layout and the rewards so far; it is hidden until a loss or a give-up.
				((CDungeonPopupType)UnityEngine.Object.FindObjectOfType(typeof(CDungeonPopupType))).transform.parent = walk.DungeonGiveUpPanel.transform;
				CDungeonGiveUpChest rewards = (CDungeonGiveUpChest)UnityEngine.Object.FindObjectOfType(typeof(CDungeonGiveUpChest));
				rewards.transform.parent = walk.DungeonGiveUpPanel.transform;
				// Its templates are prefabs, not rows of the list it clears (its first OnEnable cleared the blank ones).
				rewards.DungeonGiveUpPanel = walk.DungeonGiveUpPanel;
				rewards.cardTemplate = Prefab(rewards.cardTemplate, walk.transform);
				// The panel template's CBuffPanelInven is asked for now, while the scene's counts apply: it gets its nine labels.
				rewards.panelTemplate.GetComponent<CBuffPanelInven>();
				rewards.panelTemplate = Prefab(rewards.panelTemplate, walk.transform);
				rewards.resultTemp = Prefab(rewards.resultTemp, walk.transform);
				// The walk's pause, play, speed and give-up buttons; the give-up panel's leave and resume, its failure layout's
				// continue; the card view's healing button, and its flip button, which turns the view's card.
				Message(walk.PauseButton, walk.gameObject, "PauseGameClick");
				Message(walk.PlayButton, walk.gameObject, "PlayGameClick");
				Message(walk.FastButton, walk.gameObject, "FastGameClick");
				Message(Engine.AddSceneObject("GiveUpBtn"), walk.gameObject, "GiveUpDungeonClick").transform.parent = walk.transform;
				CDungeonPopupType popup = Get<CDungeonPopupType>();
				Message(Engine.AddSceneObject("LeaveBtn"), walk.gameObject, "LeaveDungeonClick").transform.parent = popup.transform;
				Message(Engine.AddSceneObject("ResumeBtn"), walk.gameObject, "GiveUpResumeDungeonClick").transform.parent = popup.GiveUpPanel.transform;
				CMakeBattleCard view = Get<CMakeBattleCard>();
				Message(view.healingBtn, walk.gameObject, "OnHealingClick");
				Wire(walk, "generateCard", () => view.generateCard);
				Wire(walk, "Flip_Button", () => view.rotateBtn.GetComponent<UIImageButton>());
				Message(view.rotateBtn, walk.gameObject, "OnClickCardFlip");
				Message(Engine.AddSceneObject("ContinueBtn"), walk.gameObject, "DungeonContinueClick").transform.parent = popup.FailPanel.transform;
				walk.DungeonGiveUpPanel.SetActiveRecursively(false);
				// The healing list builds its rows on enable: it is off until its row and card prefabs are in place, then on as in the
				// scene, where its manager hides it.
				FriendPrefabs(Get<CHealingFriendList>());
				Get<CHealingFriendList>().gameObject.SetActive(true);
				// The chest prefab's result box grows from nothing and shrinks back, which ends the chest contact.
				TweenScale box = walk.ChestObj.GetComponent<CDungeonChest>().ChestObj.AddComponent<TweenScale>();
				box.from = Vector3.zero;
				box.enabled = false;
				// A touched card's view fades in; its close lets the walk go on at alpha 0.
				FadeIn(view.CardInfoPanel);
			} },
			{ "MenuScene", MenuButtonsSetup },
			{ "CardCombatSetting", SortPanelSetup },
			{ "CardInventory", SortPanelSetup },
			{ "ResultScene", () =>
			{
				// The exit button, shown once the chests are open, sends its click to the chest list.
				CResultChest result = Get<CResultChest>();
				Wire(result, "Button", () => Message(Get<CResultButton>().gameObject, result.gameObject, "ButtonClick"));
				// The open-all button opens the chests one after another.
				Message(Engine.AddSceneObject("AllChestBtn"), result.gameObject, "OnClickAllChest");
				// Each card of the list (a copy of the template) opens the card view with itself. The view starts closed and fades
				// in; it holds its card, its BlackBg that closes it, and the buttons shown once it is in: healing, the flip, which
				// turns the view's card, and the stat button, which opens the status popup.
				CResultCard view = Get<CResultCard>();
				Message(view.cardTemplate, view.gameObject, "OnClickCard");
				// The template is a prefab, out of the list and of the touches.
				GameObject cards = new GameObject("ResultCardPrefabs");
				cards.SetActive(false);
				view.cardTemplate.transform.parent = cards.transform;
				Message(view.healingBtn, view.gameObject, "OnHealingClick");
				Wire(view, "rotateBtn", () => view.Flip_Button.gameObject);
				Message(view.Flip_Button, view.gameObject, "OnClickCardFlip");
				Message(view.StatPointBtn, view.gameObject, "OnClickStat");
				CCardStatusMng status = Get<CCardStatusMng>();
				Wire(view, "statusMng", () => status.gameObject);
				// The popup rebuilds the view's card after a confirm.
				Wire(status, "generateCard", () => view.generateCard);
				StatusPopupSetup(status);
				foreach (GameObject part in new[] { view.generateCard.gameObject, view.BlackBg, view.healingBtn, view.Flip_Button.gameObject, view.StatPointBtn })
				{
					part.transform.parent = view.CardInfoPanel.transform;
				}
				FadeIn(view.CardInfoPanel);
				view.CardInfoPanel.SetActive(false);
				// As on the walk, the panel template's CBuffPanelInven is asked for while the scene's counts apply.
				result.panelTemplate.GetComponent<CBuffPanelInven>();
				// The chest list's children are its chests only: its templates and effects are prefabs beside it.
				Transform chests = result.transform;
				Transform prefabs = new GameObject("ResultPrefabs").transform;
				while (chests.childCount > 0)
				{
					chests.GetChild(0).SetParent(prefabs, false);
				}
			} },
			{ "MenuScene", TutorialSetup },
			{ "CardCombatSetting", TutorialSetup },
			{ "DungeonListScene", TutorialSetup },
			{ "PreBattleScene", TutorialSetup },
			{ "BattleScene", TutorialSetup },
			{ "ResultScene", TutorialSetup },
			{ "CardInventory", TutorialSetup },
			{ "CardGachaScene", TutorialSetup },
		};

		// The colosseum: the list panels' row prefabs (each row's battle button calls its row), the reward tabs with their
		// five rows inside the reward view (shut until opened), and the menu's buttons, each sending its handler's message.
		static void ColosseumSetup()
		{
			GameObject menuObject = GameObject.Find("CPvpMenu");
			CPvpMenu menu = menuObject.GetComponent<CPvpMenu>();
			GameObject prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
			GameObject pvpItem = Prefab(prefabs, "PvpItem", typeof(CPvpItem));
			Message(pvpItem.GetComponent<CPvpItem>().PvpBattleBtn, pvpItem, "OnClickBattleBtn");
			GameObject rankingItem = Prefab(prefabs, "PvpRankingItem", typeof(CPvpRankingItem));
			GameObject preRankingItem = Prefab(prefabs, "PvpPreRankingItem", typeof(CPvpRankingItem));
			GameObject recordItem = Prefab(prefabs, "PvpRecordItem", typeof(CPvpRecordItem));
			foreach (CCreatePvpItem list in new[] { menu.createPvpItem, menu.createPvpRankItem, menu.createPvpPreRankItem, menu.createRecordItem })
			{
				foreach (GameObject blank in new[] { list.PvpItem, list.PvpRankingItem, list.PvpPreRankingItem, list.PvpRecordItem })
				{
					UnityEngine.Object.DestroyImmediate(blank);
				}
				list.PvpItem = pvpItem;
				list.PvpRankingItem = rankingItem;
				list.PvpPreRankingItem = preRankingItem;
				list.PvpRecordItem = recordItem;
			}
			CPvpReward reward = (CPvpReward)UnityEngine.Object.FindObjectOfType(typeof(CPvpReward));
			reward.transform.parent = menu.ColRewardAlpha.transform;
			menu.ColRewardAlpha.gameObject.SetActive(false);
			reward.RewardItems = new CPvpRewardItem[5];
			for (int i = 0; i < reward.RewardItems.Length; i++)
			{
				reward.RewardItems[i] = Engine.AddSceneObject("RewardItem" + i, typeof(CPvpRewardItem)).GetComponent<CPvpRewardItem>();
				reward.RewardItems[i].transform.parent = reward.transform;
			}
			Message(reward.BtnJoinReward, reward.gameObject, "OnClickJoin");
			Message(reward.BtnWinRateReward, reward.gameObject, "OnClickWinRate");
			Message(reward.BtnWinRateSilverReward, reward.gameObject, "OnClickWinRateSilver");
			foreach (string name in new[] { "PvpSilverBtn", "PvpGoldBtn", "PreRankingSilverBtn", "PreRankingGoldBtn", "RankingSilverBtn",
				"RankingGoldBtn", "RankingTodayBtn", "RankingAccrueBtn", "RankingYesterdayBtn", "RecordSilverBtn", "RecordGoldBtn" })
			{
				string tab = name == "RankingTodayBtn" || name == "RankingAccrueBtn" || name == "RankingYesterdayBtn" ? name.Substring(7) : name;
				Message(menuObject.transform.Find(name), menuObject, "Onclick" + tab);
			}
			foreach (string handler in new[] { "OnClickPvPMode", "OnClickRankingview", "OnClickPreRankingview", "OnClickRecordView",
				"OnClickMyRanking", "OnClickRewardView", "OnClickReward", "OnClickReturnPvpMenu", "OnClickCloseCollMenu", "OnClickRefresh" })
			{
				GameObject button = new GameObject(handler.Substring(7) + "Btn");
				button.transform.parent = menuObject.transform;
				Message(button.transform, menuObject, handler);
			}
		}

		// The raids of the dungeon list: the raid panel holds the boss's info and its damage list "_SBossDamageList"; the
		// reward panel holds its list.
		static void RaidSetup()
		{
			CSuperbossResult result = GameObject.Find("CSuperbossResult").GetComponent<CSuperbossResult>();
			result.SuperBossInfo = Replace(result.SuperBossInfo, GameObject.Find("CSbossInfo").GetComponent<CSbossInfo>());
			result.SuperBossInfo.transform.parent = result.SuperBossRaidPanel.transform;
			result.SBossDamageList = Replace(result.SBossDamageList, GameObject.Find("CCreateDamageList").GetComponent<CCreateDamageList>());
			result.SBossDamageList.name = "_SBossDamageList";
			result.SBossDamageList.transform.parent = result.SuperBossRaidPanel.transform;
			result.SBossRewardList = Replace(result.SBossRewardList, GameObject.Find("CCreateRewardList").GetComponent<CCreateRewardList>());
			result.SBossRewardList.transform.parent = result.RewardPanel.transform;
			// The menu bar keeps out of the way only while the raid panel shows.
			Wire(Get<CMenuBotton>(), "superBossRaid", () => result.SuperBossRaidPanel.gameObject);
			RaidResultSetup(result);
		}

		// The raid result panels (dungeon list and battle): the friend damage list holds its retreat/confirm and retry buttons;
		// the rows are prefabs apart, a reward row with six chests; the lists hold only their rows, which the panel finds by
		// rank, their other parts beside them; each button sends its handler's message.
		static void RaidResultSetup(CSuperbossResult result)
		{
			GameObject resultObject = result.gameObject;
			GameObject prefabs = new GameObject("RaidPrefabs");
			prefabs.SetActive(false);
			result.createDamageList.transform.parent = result.FriendDamageList.transform;
			GameObject row = Prefab(prefabs, "DLItem", typeof(CSbossDLItem));
			foreach (CCreateDamageList list in new[] { result.SBossDamageList, result.createDamageList })
			{
				UnityEngine.Object.DestroyImmediate(list.DLItem);
				list.DLItem = row;
			}
			CCreateRewardList rewards = result.SBossRewardList;
			UnityEngine.Object.DestroyImmediate(rewards.RewardItem);
			rewards.RewardItem = Prefab(prefabs, "RewardItem", typeof(CSbossRewardItem));
			foreach (CSbossRewardItem item in new[] { rewards.RewardItem.GetComponent<CSbossRewardItem>(), rewards.MyRewardItem, rewards.FinderRewardItem })
			{
				item.RewardBoxs = new UISprite[6];
				for (int i = 0; i < item.RewardBoxs.Length; i++)
				{
					item.RewardBoxs[i] = Engine.AddSceneObject("RewardBox" + i, typeof(UISprite)).GetComponent<UISprite>();
					item.RewardBoxs[i].transform.parent = item.transform;
				}
			}
			foreach (Component list in new Component[] { result.SBossDamageList, result.createDamageList, rewards })
			{
				foreach (Transform child in new List<Transform>(Children(list.transform)))
				{
					child.parent = list.transform.parent;
				}
			}
			result.SBossBtn.transform.parent = result.RetryBtn.transform.parent = result.FriendDamageList.transform;
			Message(result.SBossBtn, resultObject, "OnClickFDList");
			Message(result.RetryBtn, resultObject, "OnClickRetry");
			foreach (string handler in new[] { "OnClickSBossAttack", "OnClickCloseRaid", "OnClickReward" })
			{
				GameObject button = new GameObject(handler.Substring(7) + "Btn");
				button.transform.parent = (handler == "OnClickReward" ? result.RewardPanel : result.SuperBossRaidPanel).transform;
				Message(button.transform, resultObject, handler);
			}
			// The panels start hidden and faded out, as in the scene; the result shows each itself.
			foreach (UIPanel panel in new[] { result.FriendDamageList, result.RewardPanel, result.SuperBossRaidPanel })
			{
				panel.GetComponent<UIPanelAlpha>().alpha = 0f;
				panel.gameObject.SetActiveRecursively(false);
			}
		}

		// The menu's scene buttons, named as the tutorial finds them; the other menu's button, and its button panel that
		// holds the mail icon.
		static void MenuButtonsSetup()
		{
			CButtonLoad menu = Get<CButtonLoad>();
			foreach (string[] button in new[] { new[] { "dungeunButton", "BtnDungeun", "OnDungeunClick" },
				new[] { "cardMButton", "BtnCardManager", "OnCardManagerClick" }, new[] { "cardPullButton", "BtnCardPull", "OnCardPullClick" } })
			{
				Wire(menu, button[0], () => Message(GameObject.Find(button[1]), menu.gameObject, button[2]));
			}
			GameObject other = GameObject.Find("CNewCardMng");
			Message(GameObject.Find("_OtherPanel"), other, "OnClickOtherMenu").transform.parent = other.transform;
			GameObject.Find("ButtonPanel").transform.parent = other.transform;
			GameObject.Find("CMailBoxIcon").transform.parent = GameObject.Find("ButtonPanel").transform;
			// The leader card's change and its panel's OK and cancel; the roulette buttons of the menu and of the other menu; the
			// quest icons; the shop page and the deck editor.
			Message(Engine.AddSceneObject("BtnLeaderCard"), menu.gameObject, "OnLeaderCardChange").transform.parent = menu.transform;
			CLeaderCard leader = Get<CLeaderCard>();
			Message(leader.idenfityBtn, leader.gameObject, "OnClickOk");
			Message(leader.cancleBtn, leader.gameObject, "OnClickCancle");
			Message(menu.rouletteButton, menu.gameObject, "OnRouletteClick");
			Message(GameObject.Find("Roulett"), GameObject.Find("CRoulette"), "OnRouletteClick");
			CNewCardMng icons = other.GetComponent<CNewCardMng>();
			Message(icons.SussesQuestIcon, other, "OnClickQuestIcon");
			Message(icons.questIcon, menu.gameObject, "NewQuestClick");
			Message(menu.itemshopButton, menu.gameObject, "OnItemShopClick");
			Message(menu.cardSettingButton, menu.gameObject, "OnCardSettingClick");
		}

		// The sort list sits in its panel (the deck menu's, which hides it with the buff view), behind its collider; its label
		// shows the localized text of the choice.
		static void SortPanelSetup()
		{
			CCardCombatMenu combat = Get<CCardCombatMenu>();
			GameObject panel = combat != null ? combat.PanelSortList : Engine.AddSceneObject("PanelSortList");
			GameObject sort = GameObject.Find("SortList");
			sort.GetComponent<UIPopupList>().isLocalized = true;
			sort.AddComponent<BoxCollider>();
			sort.transform.parent = panel.transform;
		}

		// The tutorial: its message box moves it on and its end button ends it; it sits under the scene's Anchor. The
		// dungeon list's card selection popup carries a second one, which goes on with the messages once the popup opens.
		static void TutorialSetup()
		{
			CTutorial[] tutorials = UnityEngine.Object.FindObjectsOfType<CTutorial>();
			foreach (CTutorial tutorial in tutorials)
			{
				tutorial.transform.parent = tutorial == tutorials[0] ? new GameObject("Anchor").transform : Get<CSelectCard>().transform;
				tutorial.LabelBg.AddComponent<BoxCollider>();
				Message(tutorial.LabelBg.transform, tutorial.gameObject, "OnClickNext");
				Message(tutorial.EndTutorialBtn.transform, tutorial.gameObject, "OnClickEndTutorial");
			}
		}

		// The battle's two deck infos: the enemy's (its BtnInfo shows in PvP and sparring) and the player's, MyCardInfo. Both
		// read the decks' object; BtnInfo opens the panel DeckInfo, which starts closed and holds the title and the cards. The
		// player's panel holds the stat buttons, each showing its stat while held.
		static void DeckInfoSetup()
		{
			CDeckCardInfo enemy = Get<CDeckCardInfo>();
			CDeckCardInfo mine = Engine.AddSceneObject("MyCardInfo", typeof(CDeckCardInfo)).GetComponent<CDeckCardInfo>();
			foreach (UIEventListener blank in mine.StatusButtons)
			{
				UnityEngine.Object.DestroyImmediate(blank.gameObject);
			}
			mine.StatusButtons = new[] { "BtnAtk", "BtnDef", "BtnDex", "BtnCon", "BtnHp", "BtnZBuff" }
				.Select(name => Engine.AddSceneObject(name, typeof(UIEventListener)).GetComponent<UIEventListener>()).ToArray();
			foreach (CDeckCardInfo info in new[] { enemy, mine })
			{
				Wire(info, "DeckMng", () => GameObject.Find("/MyDeck"));
				Message(info.BtnInfo, info.gameObject, "OnClickDeckCardInfo");
				foreach (Component part in new Component[] { info.UserName }.Concat(info.generateCards).Concat(info == mine ? mine.StatusButtons : new Component[0]))
				{
					part.transform.parent = info.DeckInfo.transform;
				}
				info.DeckInfo.SetActive(false);
			}
		}

		// The friend card copy popup's confirm, cancel and close buttons.
		static void ActivityCardSetup()
		{
			CActivityCard copy = Get<CActivityCard>();
			Message(copy.IdenfityButton, copy.gameObject, "IdentifyButtonClick");
			Message(copy.CancleButton, copy.gameObject, "CancleButtonClick");
			Message(copy.CloseButton, copy.gameObject, "CloseDuplicationPopUp");
		}

		static GameObject Prefab(GameObject holder, string name, Type row)
		{
			GameObject prefab = Engine.AddSceneObject(name, typeof(UIPanel), row);
			prefab.transform.parent = holder.transform;
			return prefab;
		}

		// The mail box: the icon opens the window, which holds the rows' panel, and shows the mail popup; the row template
		// stands apart as its prefab does; each button sends its handler's message.
		static void MailBoxSetup()
		{
			GameObject icon = GameObject.Find("CMailBoxIcon"), window = GameObject.Find("MailBoxManager");
			GameObject rows = GameObject.Find("CCreateMailItem"), popup = GameObject.Find("CMailPopup");
			CMailBoxIcon mailBox = icon.GetComponent<CMailBoxIcon>();
			MailBoxManager manager = window.GetComponent<MailBoxManager>();
			CCreateMailItem list = rows.GetComponent<CCreateMailItem>();
			CMailPopup mailPopup = popup.GetComponent<CMailPopup>();
			rows.transform.parent = window.transform;
			mailBox.mailBoxPanel = Replace(mailBox.mailBoxPanel, window.GetComponent<UIPanel>());
			mailBox.mailBoxItemPanel = Replace(mailBox.mailBoxItemPanel, rows.GetComponent<UIPanel>());
			mailBox.mailPopup = Replace(mailBox.mailPopup, popup.GetComponent<UIPanel>());
			manager.createMailItem = Replace(manager.createMailItem, list);
			CSuccessQuestMng quest = (CSuccessQuestMng)UnityEngine.Object.FindObjectOfType(typeof(CSuccessQuestMng));
			if (quest != null)
			{
				quest.mailBox = Replace(quest.mailBox, mailBox);
			}
			Message(mailBox, icon, "OnClickOpenMailBox");
			Message(manager.mailListBtn, window, "OnClickMailList");
			Message(manager.alarmListBtn, window, "OnClickAlarmList");
			Message(manager.deleteAllAlarmsBtn, window, "OnClickDeleteAllAlarms");
			Message(manager.mailListCloseBtn, icon, "OnClickCloseMailBox");
			Message(manager.alarmListCloseBtn, icon, "OnClickCloseMailBox");
			Message(mailPopup.CenterCloseBtn, popup, "OnClickCenterClose");
			Message(mailPopup.LeftReceiptBtn, popup, "OnClickLeftReceipt");
			Message(mailPopup.RightCloseBtn, popup, "OnClickRightClose");
			Message(mailPopup.DeleteBtn, popup, "OnClickDelete");
			Message(mailPopup.DiscoveryBox, popup, "OnClickSBossBox");
			GameObject row = list.mailItem.gameObject;
			row.transform.parent = null;
			row.SetActive(false);
			Message(list.mailItem.boxCollider, row, "OnItemClick");
			window.SetActive(false);
		}

		static T Replace<T>(T placeholder, T used) where T : Component
		{
			UnityEngine.Object.DestroyImmediate(placeholder.gameObject);
			return used;
		}

		static void Message(Component button, GameObject target, string functionName)
		{
			UIButtonMessage message = button.gameObject.AddComponent<UIButtonMessage>();
			message.target = target;
			message.functionName = functionName;
		}

		// A friend list's row and card prefabs stay off the scene under an inactive Prefabs object, out of the lists that clear
		// their children.
		static Transform FriendPrefabs(Component list)
		{
			Transform prefabs = new GameObject("Prefabs").transform;
			prefabs.gameObject.SetActive(false);
			GameObject card = new GameObject("FriendCard");
			card.transform.parent = prefabs;
			Engine.AddSceneObject("CardTemplate", typeof(UIEventListener), typeof(CGenerateCard)).transform.parent = card.transform;
			Wire(list, "friendTemplate", () => FriendRow(prefabs));
			Wire(list, "friendCard", () => card);
			return prefabs;
		}

		static GameObject FriendRow(Transform prefabs)
		{
			GameObject row = Engine.AddSceneObject("FriendRow", typeof(UIDragPanelContents), typeof(UIEventListener), typeof(CGenerateFriend));
			row.transform.parent = prefabs;
			new GameObject("BG").transform.parent = row.transform;
			row.GetComponent<CGenerateFriend>().userLastLoginTimeLabel.name = "LastLoginTimeLabel";
			return row;
		}

		static IEnumerable<Transform> Children(Transform t)
		{
			for (int i = 0; i < t.childCount; i++)
			{
				yield return t.GetChild(i);
			}
		}

		// The card list "Items" refers to the scene's objects and to its item templates, which are prefabs outside the list.
		static void InventorySetup()
		{
			GameObject items = GameObject.Find("Items");
			ListSetup(items);
			GameObject menu = GameObject.Find("CCardMagMenu");
			foreach (string name in new[] { "BtnGacha", "BtnMix", "BtnInchant", "BtnBack", "BtnSell" })
			{
				Engine.AddSceneObject(name, typeof(UIEventListener)).transform.parent = menu.transform;
			}
			foreach (MonoBehaviour owner in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)))
			{
				foreach (FieldInfo field in owner.GetType().GetFields())
				{
					bool list = field.FieldType == typeof(CItemManager) || field.FieldType == typeof(CCreateInvenCardMag);
					if (owner.gameObject != items && (list || (field.Name == "Items" && field.FieldType == typeof(GameObject))) && field.GetValue(owner) != null)
					{
						Wire(owner, field.Name, () => list ? (object)items.GetComponent(field.FieldType) : items);
					}
				}
			}
		}

		static GameObject Prefab(GameObject blank, Transform parent)
		{
			GameObject prefab = (GameObject)UnityEngine.Object.Instantiate(blank);
			prefab.transform.parent = parent;
			return prefab;
		}

		static void AddChildren(GameObject parent, Type component, params string[] names)
		{
			foreach (string name in names)
			{
				GameObject child = new GameObject(name);
				child.transform.parent = parent.transform;
				if (component != null)
				{
					child.AddComponent(component);
				}
			}
		}

		static void ListSetup(GameObject items)
		{
			items.GetComponent<UITable>().repositionNow = true;
			CCreateInvenCardMag mag = items.GetComponent<CCreateInvenCardMag>();
			foreach (GameObject template in new[] { mag.CardTemplate, mag.BuffPanelTemplate, mag.InvenCard })
			{
				template.transform.parent = null;
			}
			Wire(mag, "SortList", () => null);
			Wire(mag, "OverCenterCard", () => GameObject.Find("OverCenterCard").GetComponent<UISprite>());
			Wire(mag, "selectInchantCard", () => UnityEngine.Object.FindObjectOfType(typeof(CSelectInchantCard)));
			Wire(mag, "selectMixCard", () => UnityEngine.Object.FindObjectOfType(typeof(CSelectMixCard)));
		}

		// The deck editor: its card prefab outside the scene, the menu's buttons.
		static void CombatSetup()
		{
			CardInventorySetup();
			CCardControl control = (CCardControl)UnityEngine.Object.FindObjectOfType(typeof(CCardControl));
			control.CardTemplate.GetComponent<CGenerateCard>();
			GameObject.Find("Items").GetComponent<CCreateInvenCardMag>().BuffPanelTemplate.GetComponent<CBuffPanelInven>();
			control.CardTemplate.transform.parent = null;
			// The drop marks stay on when the dragged card's buff list is switched off.
			control.DragCardBuff.PossibleArea.transform.parent = control.transform;
			control.DragCardBuff.ImpossibleArea.transform.parent = control.transform;
			// Each deck's slot marks sit where the editor takes a dragged card to be over the slot (20 left of and 45 below its hit place).
			foreach (CCardPutEffect marks in control.CardPutEffects)
			{
				for (int i = 0; i < CCardControl.DRAG_PANEL_POSITION.Length; i++)
				{
					marks.CardPutEffect[i].transform.localPosition = marks.CardFPutEffect[i].transform.localPosition = CCardControl.DRAG_PANEL_POSITION[i] + new Vector3(-20f, -45f, 0f);
				}
			}
			Message(Engine.AddSceneObject("BtnDeckCopy"), control.gameObject, "OnClickDeckCopy").transform.parent = control.transform;
			Message(Engine.AddSceneObject("BtnDeckInit"), control.gameObject, "OnClickDeckInitialize").transform.parent = control.transform;
			Wire(control, "DeckCopyPopup", () => UnityEngine.Object.FindObjectOfType(typeof(CDeckCopyPopup)));
			CDeckCopyPopup copy = control.DeckCopyPopup;
			Wire(control, "BuffPanelControl", () => UnityEngine.Object.FindObjectOfType(typeof(CBuffPanelControl)));
			Message(copy.Deck01.gameObject, copy.gameObject, "OnClickFirstDeck");
			Message(copy.Deck02.gameObject, copy.gameObject, "OnClickSecondDeck");
			Message(copy.Deck03.gameObject, copy.gameObject, "OnClickThirdDeck");
			Message(Engine.AddSceneObject("BtnCopyConfirm"), control.gameObject, "OnClickCopyConfirm").transform.parent = copy.transform;
			Message(Engine.AddSceneObject("BtnCopyCancel"), copy.gameObject, "OnClickCancelDeckCopy").transform.parent = copy.transform;
			copy.gameObject.SetActiveRecursively(false);

			// The deck menu's buttons, named as it matches them; the deck button starts on the card view.
			CCardCombatMenu combat = (CCardCombatMenu)UnityEngine.Object.FindObjectOfType(typeof(CCardCombatMenu));
			foreach (string name in new[] { "_BBFriend", "_BBtnMyCard", "_BtnSecond", "_BtnFirst", "_BtnThird", "_MBtnAutoSet", "_MBtnBuff", "_MBtnDeck", "_TBtnCombatPower" })
			{
				FieldInfo field = typeof(CCardCombatMenu).GetField(name);
				GameObject button = field != null ? ((Component)field.GetValue(combat)).gameObject : Engine.AddSceneObject(name);
				button.transform.parent = combat.transform;
				button.AddComponent<UIEventListener>();
			}
			combat._MBtnDeck.normalSprite = "action_bt_panel_off";
			Wire(combat, "PanelBuffView", () => ((Component)UnityEngine.Object.FindObjectOfType(typeof(CPanelBuffDraw))).gameObject);

			// The buff panel deletion: its side buttons named as it tells them apart, and its confirm and cancel buttons.
			CDeleteBuffPanel delete = (CDeleteBuffPanel)UnityEngine.Object.FindObjectOfType(typeof(CDeleteBuffPanel));
			delete.DeleteLeftBtn.name = "LeftStateBtn";
			delete.DeleteRightBtn.name = "RightStateBtn";
			foreach (GameObject side in new[] { delete.DeleteLeftBtn, delete.DeleteRightBtn })
			{
				GameObject background = Engine.AddSceneObject("Background", typeof(UISprite));
				background.transform.parent = side.transform;
				side.AddComponent<UIImageButton>().target = background.GetComponent<UISprite>();
			}
			Message(Engine.AddSceneObject("BtnDeleteOK"), delete.gameObject, "OnClickDeleteOK").transform.parent = delete.deleteBuffLabel.transform;
			Message(Engine.AddSceneObject("BtnDeleteCancel"), delete.gameObject, "OnClickDeleteCancel").transform.parent = delete.deleteBuffLabel.transform;
		}

		// The mix screen: its five slots are the cards the rotator spins, the mix button, the result card and its confirm button.
		static void MixSetup()
		{
			InventorySetup();
			CSelectMixCard mix = (CSelectMixCard)UnityEngine.Object.FindObjectOfType(typeof(CSelectMixCard));
			Wire(mix, "RotateMag", () => UnityEngine.Object.FindObjectOfType(typeof(CRotateManager)));
			string[] slots = { "_FirstMixCard", "_SecondMixCard", "_ThirdMixCard", "_FourthMixCard", "_FifthMixCard" };
			string[] spun = { "FirstCard", "SecondCard", "ThirdCard", "FourCard", "FifCard" };
			for (int i = 0; i < slots.Length; i++)
			{
				GameObject slot = (GameObject)typeof(CSelectMixCard).GetField(slots[i]).GetValue(mix);
				slot.GetComponent<CGenerateCard>();
				slot.GetComponent<CMovingMixCard>();
				Message(slot, mix.gameObject, "OnClickCard");
				Wire(mix.RotateMag, spun[i], () => slot);
			}
			Message(mix.RotateMag.BtnMix, mix.gameObject, "OnClickMixBtn");
			mix.ResultCard.name = "_ResultCard";
		}

		// The enchant screen: target and material slots named as it tells them apart, its success popup.
		static void InchantSetup()
		{
			InventorySetup();
			CSelectInchantCard inchant = (CSelectInchantCard)UnityEngine.Object.FindObjectOfType(typeof(CSelectInchantCard));
			Wire(inchant, "EnchantSuccessPopup", () => UnityEngine.Object.FindObjectOfType(typeof(CSuccessPopup)));
			Message(Engine.AddSceneObject("BtnSuccessConfirm"), inchant.EnchantSuccessPopup.gameObject, "OnConfirm").transform.parent = inchant.EnchantSuccessPopup.transform;
			inchant.DestInchantCard.name = "_DestInchantCard";
			inchant.MatInchantCard.name = "_MatInchantCard";
			foreach (GameObject slot in new[] { inchant.DestInchantCard, inchant.MatInchantCard })
			{
				slot.GetComponent<CGenerateCard>();
				slot.GetComponent<CMovingEnchantCard>();
				Message(slot, inchant.gameObject, "OnClickCard");
			}
		}

		// The sale list: its row and card prefabs (a row waits hidden until the list shows it), the list panel, the sell button and
		// the button that clears the picks.
		static void SellSetup()
		{
			CSellCardMng sell = (CSellCardMng)UnityEngine.Object.FindObjectOfType(typeof(CSellCardMng));
			Wire(sell, "SellList", () => UnityEngine.Object.FindObjectOfType(typeof(CSellCardCreate)));
			CSellCardCreate list = sell.SellList;
			Wire(sell, "SellListPanel", () => list.sellListPanel);
			list.sellListPanel.transform.parent = null;
			list.sellListPanel.GetComponent<UIPanel>();
			GameObject row = list.SellListObj;
			row.transform.parent = null;
			row.GetComponent<CGenerateSellCard>();
			Engine.AddSceneObject("BG").transform.parent = row.transform;
			row.SetActiveRecursively(false);
			GameObject card = list.SellListCard;
			card.transform.parent = null;
			Engine.AddSceneObject("CardTemplate", typeof(CGenerateCard)).transform.parent = card.transform;
			Message(Engine.AddSceneObject("BtnSellCard"), sell.gameObject, "CardSellClick").transform.parent = sell.transform;
			Message(Engine.AddSceneObject("BtnAllCancel"), sell.gameObject, "AllCancleClick").transform.parent = sell.transform;
		}

		// The inventory and deck scenes: the list's own buttons, the centre card and the status popup.
		static void CardInventorySetup()
		{
			InventorySetup();
			GameObject items = GameObject.Find("Items");
			UIPopupList sort = GameObject.Find("SortList").GetComponent<UIPopupList>();
			sort.eventReceiver = items;
			CCreateCardType cardType = (CCreateCardType)UnityEngine.Object.FindObjectOfType(typeof(CCreateCardType));
			Message(cardType.MyCardBtn.gameObject, cardType.gameObject, "OnClickMyCard");
			Message(cardType.FriendCardBtn.gameObject, cardType.gameObject, "OnClickFriendCard");

			// The centre card (the inventory's, not the deck editor's): its stat button opens the status popup, its back-face
			// button the others show their buttons by.
			CChangeInvenCard center = (CChangeInvenCard)UnityEngine.Object.FindObjectOfType(typeof(CChangeInvenCard));
			CStatReset statReset = (CStatReset)UnityEngine.Object.FindObjectOfType(typeof(CStatReset));
			Message(statReset.BtnStatReset.gameObject, statReset.gameObject, "OnClickStatReset");
			CCardStatusMng status = (CCardStatusMng)UnityEngine.Object.FindObjectOfType(typeof(CCardStatusMng));
			if (center != null)
			{
				Message(Engine.AddSceneObject("BtnStat"), center.gameObject, "OnClickStat").transform.parent = center.transform;
				// A touch on the card (at its editor scale, below one) enlarges it over CardBlackBg; a touch there puts it back.
				center.transform.localScale = CGlobalvariable.ROT_TRIC_ORIGIN_SCALE;
				Message(center.gameObject, center.gameObject, "OnClickCard");
				Message(center.CardBlackBg.gameObject, center.gameObject, "OnClickBlackBg");
				Wire(statReset, "BtnBackface", () => center.BtnBackface);
				Wire((CBuffReset)UnityEngine.Object.FindObjectOfType(typeof(CBuffReset)), "BtnBackface", () => center.BtnBackface);
				Wire(status, "generateCard", () => center.GetComponent<CGenerateCard>());
				Wire(status, "BackFaceBtn", () => center.BtnBackface);
			}

			StatusPopupSetup(status);
		}

		// The status popup: buttons named as it matches them, the build list, confirm, auto build and cancel.
		static void StatusPopupSetup(CCardStatusMng status)
		{
			BuildList(status);
			foreach (string stat in new[] { "ATK", "DEF", "DEX", "CON" })
			{
				foreach (string sign in new[] { "_P_", "_M_" })
				{
					UIImageButton button = (UIImageButton)typeof(CCardStatusMng).GetField(stat + sign + "BTN").GetValue(status);
					button.name = stat + sign + "Btn";
					button.gameObject.AddComponent<UIEventListener>();
				}
			}
			Message(Engine.AddSceneObject("BtnIdentify"), status.gameObject, "OnIdenfityClick").transform.parent = status.transform;
			Message(Engine.AddSceneObject("BtnAutoDivision"), status.gameObject, "OnClickAutoDivision").transform.parent = status.transform;
			Message(Engine.AddSceneObject("BtnStatCancel"), status.gameObject, "CancleClick").transform.parent = status.transform;
		}

		// The card status popup finds its build list by name.
		static void StatusListSetup()
		{
			Get<CCardStatusMng>().popupList.gameObject.name = "Popup List";
		}

		/// The status popup's list of auto builds, which reports a choice to the popup.
		static void BuildList(CCardStatusMng status)
		{
			GameObject list = Engine.AddSceneObject("Popup List", typeof(UIPopupList));
			list.transform.parent = status.transform;
			UIPopupList build = list.GetComponent<UIPopupList>();
			build.items.AddRange(status.POPUP_LIST_NAME);
			build.eventReceiver = status.gameObject;
			build.functionName = "AutoDivisionStat";
		}

		/// A button whose click sends the message to the target, as a UIButtonMessage set in the editor does.
		static GameObject Message(GameObject button, GameObject target, string functionName)
		{
			UIButtonMessage message = button.AddComponent<UIButtonMessage>();
			message.target = target;
			message.functionName = functionName;
			return button;
		}

		// The battle item bar: its six icons, the item button outside the bar that opens it, the skill text's own panel, and
		// the all-target buttons hidden.
		static void ItemSetup()
		{
			CUserItem bar = Get<CUserItem>();
			bar.UsingItemBtn.transform.parent = null;
			bar.UsingItemBtn.target.spriteName = "game_item_off";
			Message(bar.UsingItemBtn, bar.gameObject, "OnPressUsingItem");
			foreach (CItemSelectButton select in new[] { bar.MyCardSelected, bar.EnemySelected })
			{
				Wire(select, "UsingItemBtn", () => bar.UsingItemBtn);
				select.AllSelectBtn.gameObject.SetActive(false);
			}
			Transform explain = new GameObject("SkillExplainPanel").transform;
			explain.parent = bar.transform;
			bar.SkillExplainBg.transform.parent = bar.SkillExplain.transform.parent = explain;
			foreach (string name in new[] { "UserItem00_Healing01", "UserItem01_Healing02", "UserItem02_Healing03", "UserItem03_Strength", "UserItem04_Shield", "UserItem05_Haste" })
			{
				GameObject icon = Engine.AddSceneObject(name, typeof(UISprite), typeof(UIImageButton), typeof(UIEventListener), typeof(UIDragCamera));
				icon.transform.parent = bar.transform;
				icon.transform.localPosition = new Vector3(0f, -34f, 0f);
				UIImageButton button = icon.GetComponent<UIImageButton>();
				button.target = icon.GetComponent<UISprite>();
				button.target.spriteName = button.normalSprite = button.hoverSprite = button.pressedSprite = name;
			}
		}

		/// Each component's references to the game's own components that the scene holds at its top point at those, not at blanks.
		static void WireSceneComponents()
		{
			var scene = new Dictionary<Type, Component>();
			foreach (GameObject go in new List<GameObject>(Engine.Objects))
			{
				if (go != null && go.transform.parent == null)
				{
					foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>())
					{
						if (c.GetType().Assembly != typeof(UIWidget).Assembly && !scene.ContainsKey(c.GetType()))
						{
							scene[c.GetType()] = c;
						}
					}
				}
			}
			foreach (GameObject go in new List<GameObject>(Engine.Objects))
			{
				foreach (MonoBehaviour owner in go == null ? new MonoBehaviour[0] : go.GetComponents<MonoBehaviour>())
				{
					foreach (FieldInfo field in owner.GetType().GetFields())
					{
						Component used;
						Component blank = field.GetValue(owner) as Component;
						if (scene.TryGetValue(field.FieldType, out used) && used != owner && blank != null && blank != used && blank.transform.parent == owner.transform)
						{
							Wire(owner, field.Name, () => used);
						}
					}
				}
			}
		}

		/// Points a reference at another scene object, as the editor wires it, and drops the blank made for it.
		static void Wire(Component owner, string fieldName, Func<object> target)
		{
			FieldInfo field = owner.GetType().GetField(fieldName);
			object blank = field.GetValue(owner);
			GameObject blankObject = blank is Component ? ((Component)blank).gameObject : blank as GameObject;
			if (blankObject != null && blankObject.transform.parent == owner.transform)
			{
				UnityEngine.Object.DestroyImmediate(blankObject);
			}
			field.SetValue(owner, target());
		}

		// The card selection's start buttons (the dungeon's or the colosseum's, and the boss's), its back button, and its three
		// deck panels, named as the deck swipe reads them, with their tabs.
		static void CardSelectSetup()
		{
			CSelectCard select = Get<CSelectCard>();
			Message(select.LeftBtn, select.gameObject, "OnClickDungeonStart");
			Message(select.CenterBtn, select.gameObject, "OnClickBossBattleStart");
			Message(select.RightBtn, select.gameObject, "OnBackClick");
			// It opens from half size; its close checks that it is back at half size.
			select.GetComponent<TweenScale>().from = Vector3.one * 0.5f;
			CDragDeck drag = (CDragDeck)UnityEngine.Object.FindObjectOfType(typeof(CDragDeck));
			drag.DeckPanels = new GameObject[3];
			string[] names = { "__FirstDeckPanel", "__SecondDeckPanel", "__ThirdDeckPanel" };
			string[] tabs = { "OnClickFirst", "OnClickSecond", "OnClickThird" };
			for (int i = 0; i < names.Length; i++)
			{
				Message(select.button[i], select.gameObject, tabs[i]);
				drag.DeckPanels[i] = new GameObject(names[i]);
				drag.DeckPanels[i].transform.parent = drag.transform;
			}
		}

		/// The types of an entry found in the game's and the stand-ins' assemblies; one not in the build is left out.
		static Type[] Resolve(string entry, out string name)
		{
			int eq = entry.IndexOf('=');
			string[] typeNames = (eq < 0 ? entry : entry.Substring(eq + 1)).Split(',');
			name = eq < 0 ? entry : entry.Substring(0, eq);
			var types = new List<Type>();
			foreach (string typeName in typeNames)
			{
				Type type = FindType(typeName.Trim());
				if (type != null)
				{
					types.Add(type);
				}
			}
			// An object whose own component is missing is not built at all.
			if (types.Count == 0 || types[types.Count - 1].Name != typeNames[typeNames.Length - 1].Trim())
			{
				return new Type[0];
			}
			return types.ToArray();
		}

		static List<Assembly> assemblies;

		static Type FindType(string typeName)
		{
			if (assemblies == null)
			{
				assemblies = new List<Assembly>();
				try
				{
					assemblies.Add(Assembly.Load(new AssemblyName("Game")));
				}
				catch (Exception)
				{
				}
				assemblies.Add(typeof(GameObject).Assembly);
				assemblies.Add(typeof(SceneTable).Assembly);
			}
			foreach (Assembly assembly in assemblies)
			{
				Type type = assembly.GetType(typeName) ?? assembly.GetType("UnityEngine." + typeName);
				if (type != null && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
				{
					return type;
				}
			}
			return null;
		}
	}
}
