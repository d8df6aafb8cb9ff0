/*
 * One row of the card sell list: it fills its card template from the user's card data, prices the
 * card, and toggles whether it is marked for sale. Marking and unmarking keep the shared
 * CSellCardMng running total and its uniqueId storage list in step. GenerateSellList must run
 * before BackfaceRefresh does anything, since it is what sets generateCard.
 */
using UnityEngine;

public class CGenerateSellCard : MonoBehaviour
{
	private CGenerateCard generateCard;
	
	public GameObject generateCardObject = null;
	public int uniqueId = 0;
	public int SellPrice = 0;
	
	public UILabel uiLabel;
	public UITexture uiTexture;
	public UISprite CheckSprite;

	public bool CheckSell;
	
	void Start()
	{
		// UIPanel 삭제
		UIPanel el = (UIPanel)transform.GetComponent<UIPanel>();	
		Destroy(el);		
	}
	
	public void GenerateSellList(int _uniqueID, bool init)
	{
		if(generateCardObject == null)
			return;
		
		generateCard = generateCardObject.GetComponent<CGenerateCard>();
		
		uniqueId = _uniqueID;
		
		//카드 생성
		generateCard.GenerateCard(uniqueId, false, true);
		
		// 카드 활성화
		generateCard.gameObject.SetActiveRecursively(true);
		
		// A fresh row starts unchecked; when init is false, the check and grey overlay keep their
		// current state.
		if(init)
		{
			//Check 비활성화
			uiTexture.enabled = false;
			CheckSprite.enabled = false;
		}		
		
		Debug.Log("--- GenerateSellList : " + CheckSprite.enabled );
		
		BackfaceRefresh();
		
		// 판매가격 = 카드 등급 판매가격 * 강화 배수
		int InchantValue = 0;
		// Each enchant level doubles the price: 0→1, 1→2, 2→4, 3→8. Any other value leaves the
		// multiplier at 0, so the price becomes 0. Example: a grade price of 100 at level 2 gives
		// 400.
		switch(CUserData.Instance.aryCardData[uniqueId].Inchant)
		{
		case 0: InchantValue = 1; break;
		case 1: InchantValue = 2; break;
		case 2: InchantValue = 4; break;
		case 3: InchantValue = 8; break;
		}		
		SellPrice = CTables.cardGradTables[CUserData.Instance.aryCardData[uniqueId].grade].price * InchantValue;
		
		uiLabel.text = SellPrice.ToString();
	}
	
	
	//==========================
	// Back face
	//==========================
	public void BackfaceRefresh()
	{
		if(generateCard == null)
			return;

		generateCard.RefreashBuffLabel();
		
		int SkillKey = CUserData.Instance.aryCardData[uniqueId].skill;
		// A skill key of 0 means the card has no skill, so the no-skill marker is shown instead of
		// the skill name and info.
		if(SkillKey != 0)
		{
			generateCard.BF_NOSKILL.active = false;	
			generateCard.BF_SKILLINFO.enabled = true;
			generateCard.BF_SKILLNAME.enabled = true;
		}
		else
		{
			generateCard.BF_NOSKILL.active = true;	
			generateCard.BF_SKILLINFO.enabled = false;
			generateCard.BF_SKILLNAME.enabled = false;
		}
	}	
	
	//==========================
	// Click 판매 카드
	//==========================
	void OnClick()
	{
		// The toggle follows membership in the shared storage list, not the CheckSell flag.
		if(!CSellCardMng.instance.SellUniqueIDStorage.Contains(uniqueId))
			SellCheckEnabel();
		else 
			SellCheckDisable(true);
	}
	
	public void SellCheckEnabel()
	{
		// 체크 Sprite
		CheckSprite.enabled = true;
		// 회색 이미지 Texture	
		uiTexture.enabled = true;
		
		CheckSell = true;
		
		CSellCardMng.instance.SellCardCalculation(SellPrice);
		
		CSellCardMng.instance.SellUniqueIDStorage.Add(uniqueId);
	}
	
	/// <summary>
	/// With isSell false, only the visuals and flag are reset; the total and storage stay
	/// untouched.
	/// </summary>
	public void SellCheckDisable(bool isSell)
	{
		Debug.Log("--- SellCheckDisable : " + isSell);
		
		// 체크 Sprite
		CheckSprite.enabled = false;
		// 회색 이미지 Texture	
		uiTexture.enabled = false;
		
		CheckSell = false;
		
		if(isSell)
		{
			CSellCardMng.instance.SellCardCalculation(-SellPrice);	
			CSellCardMng.instance.SellUniqueIDStorage.Remove(uniqueId);	
		}
	}
}
