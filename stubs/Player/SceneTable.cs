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
			{ "MenuScene", LeaderSetup },
			{ "CardInventory", CardInventorySetup },
			{ "CardCombatSetting", CardInventorySetup },
			{ "CardMixScene", InventorySetup },
			{ "CardInchantScene", InventorySetup },
		};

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
				FieldInfo field = owner.GetType().GetField("Items");
				if (owner.gameObject != items && field != null && field.GetValue(owner) != null)
				{
					Wire(owner, "Items", () => field.FieldType == typeof(GameObject) ? (object)items : items.GetComponent(field.FieldType));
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

		// The menu's leader panel, hidden until its button, with its own card list and confirm button.
		static void LeaderSetup()
		{
			CLeaderCard leader = (CLeaderCard)UnityEngine.Object.FindObjectOfType(typeof(CLeaderCard));
			CButtonLoad load = (CButtonLoad)UnityEngine.Object.FindObjectOfType(typeof(CButtonLoad));
			GameObject panel = leader.gameObject;
			Wire(load, "panelLeaderCard", () => panel);
			Wire(leader, "panelLeaderCard", () => panel);
			Engine.AddSceneObject("SortList", typeof(UIPopupList)).transform.parent = panel.transform;
			Engine.AddSceneObject("SubCamera", typeof(UIDraggableCamera)).transform.parent = panel.transform;
			GameObject items = Engine.AddSceneObject("Items", typeof(UITable), typeof(CItemManager), typeof(CCreateInvenCardMag));
			items.transform.parent = panel.transform;
			ListSetup(items);
			Wire(leader, "items", () => items.GetComponent<CItemManager>());
			Message(leader.idenfityBtn, panel, "OnClickOk");
			panel.SetActiveRecursively(false);
			leader.MenuButton.SetActiveRecursively(true);
			CLeaderCard.isVisible = false;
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

			// The centre card: its stat button opens the status popup, its back-face button the others show their buttons by.
			CChangeInvenCard center = (CChangeInvenCard)UnityEngine.Object.FindObjectOfType(typeof(CChangeInvenCard));
			Message(Engine.AddSceneObject("BtnStat"), center.gameObject, "OnClickStat").transform.parent = center.transform;
			CStatReset statReset = (CStatReset)UnityEngine.Object.FindObjectOfType(typeof(CStatReset));
			Wire(statReset, "BtnBackface", () => center.BtnBackface);
			Message(statReset.BtnStatReset.gameObject, statReset.gameObject, "OnClickStatReset");
			CBuffReset buffReset = (CBuffReset)UnityEngine.Object.FindObjectOfType(typeof(CBuffReset));
			Wire(buffReset, "BtnBackface", () => center.BtnBackface);

			// The status popup: buttons named as it matches them, the build list, confirm and auto build.
			CCardStatusMng status = (CCardStatusMng)UnityEngine.Object.FindObjectOfType(typeof(CCardStatusMng));
			GameObject list = Engine.AddSceneObject("Popup List", typeof(UIPopupList));
			list.transform.parent = status.transform;
			UIPopupList build = list.GetComponent<UIPopupList>();
			build.items.AddRange(status.POPUP_LIST_NAME);
			build.eventReceiver = status.gameObject;
			build.functionName = "AutoDivisionStat";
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
			Wire(status, "generateCard", () => center.GetComponent<CGenerateCard>());
			Wire(status, "BackFaceBtn", () => center.BtnBackface);
		}

		/// A button whose click sends the message to the target, as a UIButtonMessage set in the editor does.
		static GameObject Message(GameObject button, GameObject target, string functionName)
		{
			UIButtonMessage message = button.AddComponent<UIButtonMessage>();
			message.target = target;
			message.functionName = functionName;
			return button;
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
