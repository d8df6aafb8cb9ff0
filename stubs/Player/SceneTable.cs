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
			} } },
			{ "MenuScene", new[] { MenuBar, new[]
			{
				"CButtonLoad", "OtherMenuMng", "CNewCardMng=UIPanelAlpha,CNewCardMng", "CMailBoxIcon=UIImageButton,CMailBoxIcon",
				"CMailPopup", "MailBoxManager", "CCreateMailItem=UIPanel,SpringPanel,CCreateMailItem",
				"CSuccessQuestMng=TweenAlpha,TweenScale,CSuccessQuestMng", "CSuccessQuestPopUp=TweenAlpha,TweenScale,CSuccessQuestPopUp",
				"CMakeSuccessQuest", "CHiddendQuestPopUp", "CUserLVUpPopup=TweenAlpha,TweenScale,CUserLVUpPopup", "CProfilePopup",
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
				"CInvenExtend=BoxCollider,UIEventListener,UISprite,CInvenExtend", "CTutorial",
			} } },
			{ "CardAlbumScene", new[] { MenuBar, new[]
			{
				"CAlbumButtonMng",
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
				"CMakeFriendList=UIGrid,CMakeFriendList", "CMakeRequstList=UIGrid,CMakeRequstList", "CSearchFriend",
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
			Action setup;
			if (Setups.TryGetValue(sceneName, out setup))
			{
				setup();
			}
		}

		// The values the scenes' objects hold in the editor that the code relies on.
		static readonly Dictionary<string, Action> Setups = new Dictionary<string, Action>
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
			{ "DungeonListScene", () =>
			{
				CardSelectSetup();
				// The dungeon row prefab: a CGenerateDungeon whose time bar has its foreground sprite.
				CMakeDungeon list = (CMakeDungeon)UnityEngine.Object.FindObjectOfType(typeof(CMakeDungeon));
				CGenerateDungeon row = list.DungeonBase.GetComponent<CGenerateDungeon>();
				row.TimeBar.foreground = row.TimeBar.transform.Find("Foreground");
			} },
			{ "PreBattleScene", () =>
			{
				CardSelectSetup();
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
				rewards.panelTemplate = Prefab(rewards.panelTemplate, walk.transform);
				rewards.resultTemp = Prefab(rewards.resultTemp, walk.transform);
				walk.DungeonGiveUpPanel.SetActiveRecursively(false);
				// The chest prefab's result box grows from nothing and shrinks back, which ends the chest contact.
				TweenScale box = walk.ChestObj.GetComponent<CDungeonChest>().ChestObj.AddComponent<TweenScale>();
				box.from = Vector3.zero;
				box.enabled = false;
			} },
		};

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

		// The card selection's three deck panels, named as the deck swipe reads them.
		static void CardSelectSetup()
		{
			CDragDeck drag = (CDragDeck)UnityEngine.Object.FindObjectOfType(typeof(CDragDeck));
			drag.DeckPanels = new GameObject[3];
			string[] names = { "__FirstDeckPanel", "__SecondDeckPanel", "__ThirdDeckPanel" };
			for (int i = 0; i < names.Length; i++)
			{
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
				Type type = assembly.GetType(typeName);
				if (type != null && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
				{
					return type;
				}
			}
			return null;
		}
	}
}
