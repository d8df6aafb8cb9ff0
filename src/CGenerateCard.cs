using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The card widget on every card template: fills name, level, enchant, stars, picture and HP bar
/// from a card, and keeps the marks (lock, new, healing, status icons) the screens switch. Widgets
/// left unassigned are looked up among the children by their field names.
/// </summary>
public class CGenerateCard : MonoBehaviour
{
	public int uniqueID = 0;
	public int cardID = 0;
	public int nInchant = 0;
	public bool isInvisible = false;
	
	// fore face
	public GameObject	CardForeface;
	public GameObject	CardBackface;
	public UILabel		Name;
	public UILabel		Level;
	public UILabel		InchanValue;
	public UISprite		Stars;
	public UISprite		AttIcon;				// 속성(강화) 아이콘.
	public UISprite		LeaderIcon;				// 대표 카드 표시.
	public UISprite		Lock;
	public UISprite		NewCard;
	public UISprite		HealingIcon;
	public UISprite		StatusIcon;				// 스탯 포인트 남음 표시.
	public UISprite		Status_01;
	public UISprite		Status_02;
	public UISprite		Status_03;
	public UISprite		WhiteBlink;
	public UISprite		GreenOutLine;
	public UITexture	Picture;
	public UITexture	Reflect;
	public UITexture	WaveHp;
	public UISlider		SliderHp;
	
	// back face
	public GameObject	BF_NOSKILL;
	public UILabel		BF_SKILLINFO;
	public UILabel		BF_SKILLNAME;
	public UILabel		BF_BUFF;
	
	private bool isSingleCard = false;
	private CCardData cardData = null;
	private UISprite[] statuses;
	private List<CBuffStatusIcon> buffList = new List<CBuffStatusIcon>();
	
	private readonly Color INVISIBLE_COLOR = new Color(0.3f, 0.3f, 0.3f, 1f);
	
	void Awake()
	{
		FindWidgets();
	}
	
	/// <summary>
	/// A card shown alone: in the enchant list it has no partner of the same card and enchant.
	/// </summary>
	public bool IsSingleCard
	{
		get { return isSingleCard; }
		set { isSingleCard = value; }
	}
	
	/// <summary>
	/// True while the fore face is the side showing.
	/// </summary>
	public bool IsRotateForeFace
	{
		get { FindWidgets(); return CardForeface.active; }
	}
	
	/// <summary>
	/// Builds the card from the player's own or friend cards. Inventory items (isInven) leave the
	/// picture to CCardModifyTransform; isDetail loads the large picture instead of the thumbnail.
	/// </summary>
	public void GenerateCard(int uid, bool isInven, bool isDetail)
	{
		CCardData cd = null;
		if(CUserData.Instance.aryCardData.ContainsKey(uid))
			cd = CUserData.Instance.aryCardData[uid];
		else if(CUserData.Instance.aryFriendCardData.ContainsKey(uid))
			cd = CUserData.Instance.aryFriendCardData[uid];
		else if(CUserData.Instance.aryMyCardData.ContainsKey(uid))
			cd = CUserData.Instance.aryMyCardData[uid];
		
		if(cd == null)
			return;
		
		SettingCard(cd, !isInven, isDetail);
		Lock.enabled = cd.isLock;
		NewCard.enabled = cd.IsNew;
		SetStatusICon(cd.StatusPoint > 0);
	}
	
	/// <summary>
	/// Builds a card that is not in the player's lists (enemy, reward, friend leader).
	/// </summary>
	public void GenerateNonInvenCard(CCardData cd)
	{
		if(cd == null)
			return;
		
		SettingCard(cd, true, true);
		Lock.enabled = false;
		NewCard.enabled = false;
		SetStatusICon(false);
	}
	
	/// <summary>
	/// As GenerateNonInvenCard; an entry without a card (null or card id 0) shows its back face.
	/// </summary>
	public void GenerateNotExistCard(CCardData cd)
	{
		if(cd == null || cd.cardID == 0)
		{
			FindWidgets();
			uniqueID = 0;
			cardID = 0;
			cardData = null;
			CardForeface.SetActiveRecursively(false);
			CardBackface.SetActiveRecursively(true);
			return;
		}
		GenerateNonInvenCard(cd);
	}
	
	private void SettingCard(CCardData cd, bool isLoadPicture, bool isDetail)
	{
		FindWidgets();
		
		cardData = cd;
		uniqueID = cd.uniqueID;
		cardID = cd.cardID;
		nInchant = cd.Inchant;
		
		if(CTables.cardtables.ContainsKey(cd.cardID))
			Name.text = CTables.cardtables[cd.cardID].Name;
		else
			Name.text = string.Empty;
		Level.text = cd.Level.ToString();
		
		if(cd.MaxHp > 0)
			SliderHp.sliderValue = cd.Hp / cd.MaxHp;
		else
			SliderHp.sliderValue = 0f;
		HealingIcon.enabled = cd.MaxHp > 0 && cd.Hp < cd.MaxHp;
		
		ChangeAttIcon(cd);
		RefreshStars();
		RefreashBuffLabel();
		
		if(isLoadPicture)
		{
			Texture tex = LoadPicture(cd, isDetail);
			Picture.mainTexture = tex;
			Reflect.mainTexture = tex;
		}
	}
	
	/// <summary>
	/// Large pictures are "PacherData/Cards/C{id:D4}{enchant}", thumbnails the same under CardsThum.
	/// </summary>
	private Texture LoadPicture(CCardData cd, bool isDetail)
	{
		string folder = isDetail ? "PacherData/Cards/C" : "PacherData/CardsThum/C";
		string path = folder + string.Format("{0:D4}{1}", cd.cardID, cd.Inchant);
		string key = CUtil.GetAssetBundleFileName(path);
		CResLoader loader = CResLoader.Instance;
		
		// 로더가 없는 씬은 Resources 에서 바로 읽는다.
		if(loader == null)
			return Resources.Load(path, typeof(Texture)) as Texture;
		
		if(CGlobalvariable.isReleaseVersion)
		{
			// 번들이 없으면 그림 없이 둔다.
			if(isDetail && !loader.cardsAssetBundles.ContainsKey(key) && !loader.collectionBundles.ContainsKey(key))
				return null;
			if(!isDetail && !loader.collectionCardThum.ContainsKey(key))
				return null;
		}
		
		return loader.ResourcesLoad(path, isDetail ? CResLoader.RES_LOAD_TYPE.CARDS : CResLoader.RES_LOAD_TYPE.CARDS_THUM) as Texture;
	}
	
	/// <summary>
	/// Greys the card out (true) or shows it normally.
	/// </summary>
	public void SetInvisibleCard(bool isSet)
	{
		FindWidgets();
		isInvisible = isSet;
		Picture.color = isSet ? INVISIBLE_COLOR : Color.white;
		Name.color = isSet ? INVISIBLE_COLOR : Color.white;
	}
	
	/// <summary>
	/// Turns the card over.
	/// </summary>
	public void RotateCard()
	{
		FindWidgets();
		bool isFore = CardForeface.active;
		CardForeface.SetActiveRecursively(!isFore);
		CardBackface.SetActiveRecursively(isFore);
		if(isFore)
			RefreashBuffLabel();
	}
	
	/// <summary>
	/// Shows the fore face again.
	/// </summary>
	public void OriginRotateCard()
	{
		FindWidgets();
		if(CardForeface.active && !CardBackface.active)
			return;
		CardBackface.SetActiveRecursively(false);
		CardForeface.SetActiveRecursively(true);
	}
	
	/// <summary>
	/// One star sprite per grade, "card_star_{grade}".
	/// </summary>
	public void RefreshStars()
	{
		FindWidgets();
		if(cardData == null)
			return;
		Stars.spriteName = string.Format("card_star_{0}", cardData.grade);
	}
	
	/// <summary>
	/// The back face: the skill's name and comment, or the no-skill mark, and one line per buff.
	/// </summary>
	public void RefreashBuffLabel()
	{
		FindWidgets();
		if(cardData == null)
			return;
		
		if(cardData.skill != 0 && CTables.skillTables.ContainsKey(cardData.skill))
		{
			BF_SKILLNAME.text = CTables.skillTables[cardData.skill].name;
			BF_SKILLINFO.text = CTables.skillTables[cardData.skill].comment;
		}
		else
		{
			BF_SKILLNAME.text = string.Empty;
			BF_SKILLINFO.text = string.Empty;
		}
		BF_NOSKILL.active = cardData.skill == 0;
		
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		for(int i = 0; i < cardData.buff.Length; i++)
		{
			int buffId = cardData.buff[i];
			if(buffId > 0 && CTables.buffTables.ContainsKey(buffId))
			{
				if(builder.Length > 0)
					builder.Append('\n');
				builder.Append(CTables.buffTables[buffId].Name);
			}
		}
		BF_BUFF.text = builder.ToString();
	}
	
	/// <summary>
	/// Re-reads the enchant and leader marks of the card uid after it changed.
	/// </summary>
	public void ChangeAttIcon(int uid)
	{
		if(CUserData.Instance.aryCardData.ContainsKey(uid))
			ChangeAttIcon(CUserData.Instance.aryCardData[uid]);
	}
	
	private void ChangeAttIcon(CCardData cd)
	{
		FindWidgets();
		nInchant = cd.Inchant;
		InchanValue.text = cd.Inchant.ToString();
		AttIcon.spriteName = string.Format("card_att_{0}", cd.Inchant);
		LeaderIcon.enabled = cd.uniqueID != 0 && cd.uniqueID == CUserData.Instance.readCardId;
		Lock.spriteName = CStatSetting.CARD_LOCK;
	}
	
	/// <summary>
	/// The mark that says the card has status points to divide.
	/// </summary>
	public void SetStatusICon(bool isShow)
	{
		FindWidgets();
		StatusIcon.enabled = isShow;
	}
	
	public void SetWhiteBlink(bool isShow)
	{
		FindWidgets();
		WhiteBlink.enabled = isShow;
	}
	
	public void SetGreenOutLineVisible(bool isShow)
	{
		FindWidgets();
		GreenOutLine.enabled = isShow;
	}
	
	/// <summary>
	/// Adds a battle buff or debuff icon for the turns CBattleCommon.remainBuffCnt gives; the three
	/// slots show the longest-lasting effects first.
	/// </summary>
	public void PushStatusIcon(CBattleMng.EFFECT_TYPE effectType, int effValue)
	{
		FindWidgets();
		string iconType = string.Empty;
		switch(effectType)
		{
		case CBattleMng.EFFECT_TYPE.ATT:
			iconType = effValue > 0 ? "strength" : "weakness";
			break;
		case CBattleMng.EFFECT_TYPE.DEF:
			iconType = effValue > 0 ? "shied" : "cavse";
			break;
		case CBattleMng.EFFECT_TYPE.DEX:
			iconType = effValue > 0 ? "huste" : "bind";
			break;
		case CBattleMng.EFFECT_TYPE.SKILL_CHANCE:
		case CBattleMng.EFFECT_TYPE.CRI_CHANCE:
		case CBattleMng.EFFECT_TYPE.HEAL:
			iconType = effValue > 0 ? "sharpen" : "brake";
			break;
		case CBattleMng.EFFECT_TYPE.TURN_SKIP:
			iconType = "sleep";
			break;
		default:
			return;
		}
		
		CBuffStatusIcon buff = new CBuffStatusIcon();
		buff.remainTurn = CBattleCommon.remainBuffCnt;
		buff.spriteName = iconType;
		buffList.Add(buff);
		buffList.Sort((CBuffStatusIcon c1, CBuffStatusIcon c2) => c2.remainTurn.CompareTo(c1.remainTurn));
		
		for(int i = 0; i < statuses.Length; i++)
		{
			if(i < buffList.Count)
			{
				statuses[i].spriteName = buffList[i].spriteName;
				if(buffList[i] == buff)
					ShowStatus(i);
			}
		}
	}
	
	/// <summary>
	/// Takes off the icons whose effect ends this turn and closes the gaps.
	/// </summary>
	public void PopStatusIcon()
	{
		FindWidgets();
		int removed = buffList.RemoveAll((CBuffStatusIcon b) => b.remainTurn == CBattleCommon.totalTurnCnt);
		if(removed == 0)
			return;
		
		for(int i = 0; i < statuses.Length; i++)
		{
			if(i < buffList.Count)
			{
				statuses[i].spriteName = buffList[i].spriteName;
				statuses[i].gameObject.active = true;
			}
			else if(statuses[i].gameObject.active)
			{
				CScaleModify scale = statuses[i].GetComponent<CScaleModify>();
				if(scale != null)
					scale.DisappearSprite(i);
				else
					statuses[i].gameObject.active = false;
			}
		}
	}
	
	private void ShowStatus(int index)
	{
		CScaleModify scale = statuses[index].GetComponent<CScaleModify>();
		if(scale != null)
			scale.StartScaleDownToOrigin();
		else
			statuses[index].gameObject.active = true;
	}
	
	//==========================
	// 위젯 찾기 (자식 이름 = 필드 이름)
	//==========================
	private void FindWidgets()
	{
		if(CardForeface == null) CardForeface = FindObject("CardForeface");
		if(CardBackface == null) CardBackface = FindObject("CardBackface");
		if(BF_NOSKILL == null) BF_NOSKILL = FindObject("BF_NOSKILL");
		if(Name == null) Name = FindWidget<UILabel>("Name");
		if(Level == null) Level = FindWidget<UILabel>("Level");
		if(InchanValue == null) InchanValue = FindWidget<UILabel>("InchanValue");
		if(BF_SKILLINFO == null) BF_SKILLINFO = FindWidget<UILabel>("BF_SKILLINFO");
		if(BF_SKILLNAME == null) BF_SKILLNAME = FindWidget<UILabel>("BF_SKILLNAME");
		if(BF_BUFF == null) BF_BUFF = FindWidget<UILabel>("BF_BUFF");
		if(Stars == null) Stars = FindWidget<UISprite>("Stars");
		if(AttIcon == null) AttIcon = FindWidget<UISprite>("AttIcon");
		if(LeaderIcon == null) LeaderIcon = FindWidget<UISprite>("LeaderIcon");
		if(Lock == null) Lock = FindWidget<UISprite>("Lock");
		if(NewCard == null) NewCard = FindWidget<UISprite>("NewCard");
		if(HealingIcon == null) HealingIcon = FindWidget<UISprite>("HealingIcon");
		if(StatusIcon == null) StatusIcon = FindWidget<UISprite>("StatusIcon");
		if(Status_01 == null) Status_01 = FindWidget<UISprite>("Status_01");
		if(Status_02 == null) Status_02 = FindWidget<UISprite>("Status_02");
		if(Status_03 == null) Status_03 = FindWidget<UISprite>("Status_03");
		if(WhiteBlink == null) WhiteBlink = FindWidget<UISprite>("WhiteBlink");
		if(GreenOutLine == null) GreenOutLine = FindWidget<UISprite>("GreenOutLine");
		if(Picture == null) Picture = FindWidget<UITexture>("Picture");
		if(Reflect == null) Reflect = FindWidget<UITexture>("Reflect");
		if(WaveHp == null) WaveHp = FindWidget<UITexture>("WaveHp");
		if(SliderHp == null) SliderHp = FindWidget<UISlider>("SliderHp");
		
		statuses = new UISprite[] { Status_01, Status_02, Status_03 };
	}
	
	/// <summary>
	/// A child at any depth; when there is none, a direct child of that name if the template
	/// answers for it.
	/// </summary>
	private GameObject FindObject(string childName)
	{
		GameObject go = CUtil.FindChild(gameObject, childName);
		if(go == null)
		{
			Transform t = transform.Find(childName);
			if(t != null)
				go = t.gameObject;
		}
		return go;
	}
	
	private T FindWidget<T>(string childName) where T : Component
	{
		GameObject go = FindObject(childName);
		if(go == null)
			return null;
		return go.GetComponent<T>();
	}
}
