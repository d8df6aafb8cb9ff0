// Stands in for the game's Unity scenes: for each scene name the code loads, the game's components that scene runs.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Player
{
	public static class SceneTable
	{
		// An entry is "Type" (one object named after the type) or "Name=TypeA,TypeB" (one object carrying
		// the types in order; a component's own GetComponent targets come before it).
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
			"CChangeInvenCard=CGenerateCard,CChangeInvenCard", "OverCenterCard=UISprite", "Finger=UISprite", "CFingerState",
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
				"CAdviceControl",
			} } },
			{ "MenuScene", new[] { MenuBar, new[]
			{
				"CButtonLoad", "OtherMenuMng", "CNewCardMng=UIPanelAlpha,CNewCardMng", "CMailBoxIcon=UIImageButton,BoxCollider,CMailBoxIcon",
				"CMailPopup=UIPanel,CMailPopup", "MailBoxManager=UIPanel,TweenAlpha,TweenScale,MailBoxManager",
				"CCreateMailItem=UIPanel,SpringPanel,CCreateMailItem",
				"CSuccessQuestMng=TweenAlpha,TweenScale,CMakeSuccessQuest,CSuccessQuestMng",
				"CSuccessQuestPopUp=TweenAlpha,TweenScale,CSuccessQuestPopUp", "CHiddendQuestPopUp", "CUserLVUpPopup=TweenAlpha,TweenScale,CUserLVUpPopup", "CProfilePopup",
				"CLeaderCard", "CInvenExtend=BoxCollider,UIEventListener,UISprite,CInvenExtend", "CCardStatusMng",
				"CDeleteFriendCard", "CFridCardTimeMng", "CRoulette", "Roulett=UISprite,Roulett", "CColosseum", "CTutorial",
			} } },
			{ "CardInventory", new[] { MenuBar, Inventory, new[]
			{
				"CCreateCardType", "CDeleteFriendCard", "CCardStatusMng", "CStatReset", "CBuffReset", "CPanelBuffDraw",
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
				"CSelectMixCard", "CRotateManager",
			} } },
			{ "CardInchantScene", new[] { MenuBar, Inventory, new[]
			{
				"CSelectInchantCard", "CSuccessPopup=UIPanelAlpha,CSuccessPopup",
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
			} } },
			{ "PreBattleScene", new[] { CardSelect, new[]
			{
				"CParseTable", "CProgressDungeon", "CDungeonLabel", "DDungeonLabel", "CScrollBG", "CCameraWalking=UIAnchor,CCameraWalking",
				"CDungeonChest", "CDungeonGiveUpChest=UIGrid,CDungeonGiveUpChest", "CDungeonPopupType", "CDungeonBGChange",
				"CMakeBattleCard=UIGrid,CMakeBattleCard", "CActivityCard", "CHealingFriendList=UIGrid,CHealingFriendList",
				"CHealingMng", "CFriendDetail", "CCardStatusMng", "CTutorial",
			} } },
			{ "BattleScene", new[] { new[]
			{
				"CParseTable", "CBattleMng", "BattleCommon=CBattleCommon,CDefeatMng", "MyDeck=CMyDeckMng", "CMonsterDeckMng",
				"CMonsterInterface=UIPanel,CMonsterInterface", "CBattleCameraControl", "CBattleTxtInfo", "CCameraType", "CHpControl",
				"CSpeedUp", "CUserItem", "CUserStartBuff", "CDeckCardInfo", "CStatLabelMng", "CBuffPanelControl",
				"CTweenFadeInOut=TweenAlpha,CTweenFadeInOut", "CSuperbossResult", "ShakeCamera=UIAnchor,ShakeCamera",
				"ShakeSecondCamera=UIAnchor,ShakeSecondCamera", "CTutorial",
			} } },
			{ "ResultScene", new[] { new[]
			{
				"CParseTable", "CResultChest=UIGrid,CResultChest", "CResultCard=UIGrid,CResultCard", "CResultLabelInit",
				"CResultText=UILabel,CResultText", "CResultTitle=UISprite,CResultTitle", "CResultButton=UIImageButton,CResultButton",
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
			var done = new HashSet<string>();
			foreach (string[] list in lists)
			{
				foreach (string entry in list)
				{
					if (!done.Add(entry))
					{
						continue;
					}
					Type[] types = Resolve(entry, out string name);
					if (types.Length > 0)
					{
						Engine.AddSceneObject(name, types);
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
		}

		// A scene may have several setups, run in order.
		class SetupList : List<KeyValuePair<string, Action>>
		{
			public void Add(string sceneName, Action setup)
			{
				Add(new KeyValuePair<string, Action>(sceneName, setup));
			}
		}

		// The values the scenes' objects hold in the editor that the code relies on.
		static readonly SetupList Setups = new SetupList
		{
			{ "LoginScene", () =>
			{
				// The terms popup grows from half size; its close checks that it is back at half size.
				TweenScale scale = GameObject.Find("CProvisionProcess").GetComponent<TweenScale>();
				scale.from = Vector3.one * 0.5f;
				scale.to = Vector3.one;
				// The recommender box shows its hint text, which the register check takes for an empty name.
				CRigisterProcess register = (CRigisterProcess)UnityEngine.Object.FindObjectOfType(typeof(CRigisterProcess));
				register.InputRecommandNickname.text = Localization.instance.Get("recommand_nickname");
			} },
			{ "MenuScene", () =>
			{
				MailBoxSetup();
				GameObject colosseum = GameObject.Find("CColosseum");
				Message(colosseum.transform, colosseum, "OnClickColosseumBtn");
			} },
			{ "ColosseumScene", ColosseumSetup },
			{ "MenuScene", () =>
			{
				// The pop menu's album button, with its sprite.
				CPopMenu menu = (CPopMenu)UnityEngine.Object.FindObjectOfType(typeof(CPopMenu));
				GameObject album = Engine.AddSceneObject("AlbumBtn", typeof(UIImageButton), typeof(BoxCollider), typeof(UIEventListener));
				album.transform.parent = menu.Button.transform;
				album.GetComponent<UIImageButton>().normalSprite = "m_card collection";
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
				}
			} },
			{ "FriendMngScnene", () =>
			{
				// The row and card prefabs stay off the scene, out of the lists that clear their children.
				Transform prefabs = new GameObject("Prefabs").transform;
				prefabs.gameObject.SetActive(false);
				CMakeFriendList friends = (CMakeFriendList)UnityEngine.Object.FindObjectOfType(typeof(CMakeFriendList));
				foreach (Transform child in new List<Transform>(Children(friends.transform)))
				{
					child.parent = null;
				}
				// The list sits in a clipped panel; rows know the friend list by its name "FriendList".
				friends.transform.parent = Engine.AddSceneObject("FriendPanel", typeof(UIPanel)).transform;
				friends.friendTemplate = FriendRow(prefabs);
				friends.friendCard = new GameObject("FriendCard");
				friends.friendCard.transform.parent = prefabs;
				Engine.AddSceneObject("CardTemplate", typeof(UIEventListener), typeof(CGenerateCard)).transform.parent = friends.friendCard.transform;
				CMakeRequstList requests = (CMakeRequstList)UnityEngine.Object.FindObjectOfType(typeof(CMakeRequstList));
				requests.FriendTemplate = FriendRow(prefabs);
				// The search window slides up from y -220 and is put away when it slides back there.
				TweenPosition slide = GameObject.Find("CSearchFriend").GetComponent<TweenPosition>();
				slide.from = new Vector3(0f, -220f, 0f);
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
			} },
			{ "RouletteScene", () =>
			{
				// The prize panel shows only when a spin ends.
				GameObject.Find("roulette/Roulettepanel").SetActive(false);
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

		// The tutorial: its message box moves it on and its end button ends it; it sits under a parent. The pop
		// menu's buttons its steps point at, each with its sprite, where the menu does not have them yet.
		static void TutorialSetup()
		{
			CTutorial tutorial = UnityEngine.Object.FindObjectOfType<CTutorial>();
			if (tutorial != null)
			{
				tutorial.transform.parent = new GameObject("Tutorial").transform;
				tutorial.LabelBg.AddComponent<BoxCollider>();
				Message(tutorial.LabelBg.transform, tutorial.gameObject, "OnClickNext");
				Message(tutorial.EndTutorialBtn.transform, tutorial.gameObject, "OnClickEndTutorial");
			}
			CPopMenu menu = UnityEngine.Object.FindObjectOfType<CPopMenu>();
			if (menu == null)
			{
				return;
			}
			foreach (string[] button in new[] { new[] { "MenuBtn", "m_main menu" }, new[] { "SettingBtn", "m_strategy set" } })
			{
				bool found = false;
				foreach (Transform child in Children(menu.Button.transform))
				{
					found |= child.name == button[0];
				}
				if (!found)
				{
					GameObject go = Engine.AddSceneObject(button[0], typeof(UIImageButton), typeof(BoxCollider), typeof(UIEventListener));
					go.transform.parent = menu.Button.transform;
					go.GetComponent<UIImageButton>().normalSprite = button[1];
				}
			}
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
