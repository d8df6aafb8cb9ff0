/*
 * Shows a floating combat label for recovery, damage, evade, buff, debuff or sleep. SetNumberData
 * must be called first: it picks a color prefix and text from the type and data, hides the sprites
 * that don't apply, and sets the target rise and scale. It ends by setting isShowLabel. From then
 * on, Update animates the label for 0.7 seconds, counting damage or heal numbers up from zero. It
 * then fades the label and its sprites and destroys the object.
 */
using UnityEngine;

public class CNumberLabel : MonoBehaviour {
	public enum NUMBER_TYPE { RECOVERY, N_DMG, C_DMG, EVADE, BUFF, DEBUFF, SLEEP }		
    public UILabel uiLabel;
    public UISprite CriticalSprite;
    public UISprite MissSprite;

    private bool isShowLabel;
	
	private int resultNumber;

    /// <summary>
    /// Recovery and damage never set this, so it stays 0 and those numbers count up from 0. Buff
    /// and debuff set it equal to destNumber, which skips counting.
    /// </summary>
    private float sourceNumber;
    private float destNumber;

    private float sumTime;

    private Vector3 fromPos;
    private readonly Vector3 DEST_CRI_SCALE = new Vector3(237, 111, 1);
	 
	
	private string destString = "";
	private string destEndString = "";
	private string colorMask = "";
	private Vector3 targetPos = Vector3.zero;
	private Vector3 destLabelScale = Vector3.zero;

	void Update () {
		if(!this.isShowLabel) return;

        this.sumTime += Time.deltaTime;
		if(this.sumTime < 0.7f) {
            // Vector3.Lerp clamps t to 0..1. The sine peaks near 0.31 s (30 units up) and turns
            // negative after about 0.63 s, so the label rises and then snaps back to its start
            // position.
            this.transform.localPosition = Vector3.Lerp(this.fromPos, this.targetPos, Mathf.Sin(sumTime * 5));
            // Scales reach full size at 0.2 s, when sumTime*5 reaches 1.
            this.transform.localScale = Vector3.Lerp(Vector3.zero, this.destLabelScale, this.sumTime * 5);
            CriticalSprite.transform.localScale = Vector3.Lerp(Vector3.zero, DEST_CRI_SCALE, this.sumTime * 5);

			// Evade (destNumber 0) and buff/debuff (source equals dest) keep the text they already
			// have.
			if(this.destNumber != 0 && this.sourceNumber != this.destNumber) {
                // The count finishes by about 0.33 s; for example, a target of 1200 shows 360 at
                // 0.1 s.
                this.resultNumber = (int)Mathf.Lerp(this.sourceNumber, this.destNumber, this.sumTime * 3);
				this.uiLabel.text = string.Format("{0}{1}{2}{3}", this.colorMask, this.destString, this.resultNumber, this.destEndString);
			}
        } else {
            // Chained assignment: the label alpha drops by 1.5 per second, and both sprites copy
            // it, so the fade from 1 takes about 0.67 s.
            this.MissSprite.alpha = this.CriticalSprite.alpha = this.uiLabel.alpha -= Time.deltaTime * 1.5f;
			if(this.uiLabel.alpha <= 0) {
				GameObject destroyObj = this.gameObject;
				Destroy(destroyObj);
				destroyObj = null;
			}
        }
	}
	
	/// <summary>
	/// 이펙트 레이블의 타입 정보
	/// </summary>
	/// <param name="data">회복, 피해 : 숫자, 버프/디버프 : 속성,변화량, 버프타입 ex)ATK,100,D</param>
	public void SetNumberData(NUMBER_TYPE type, string data) {
		// The critical sprite stays visible only for C_DMG, and the miss sprite only for EVADE.
		if(type != NUMBER_TYPE.C_DMG) this.CriticalSprite.gameObject.active = false;
		if(type != NUMBER_TYPE.EVADE) this.MissSprite.gameObject.active = false;

		this.fromPos = this.transform.localPosition;
		this.targetPos = this.transform.localPosition + Vector3.up * 30;
		this.destLabelScale = Vector3.one * 1f;

		string stringDest = string.Empty;
		
		switch(type) {
			case NUMBER_TYPE.RECOVERY:
				this.colorMask = "[00FF00]+";
				// int.Parse throws if data is not an integer.
				this.destNumber = int.Parse(data);
				break;
			case NUMBER_TYPE.N_DMG:
				this.colorMask = "[FF4600]-";
				this.destNumber = int.Parse(data);
				break;
			case NUMBER_TYPE.C_DMG:
				this.colorMask = "[FF4600]";
				this.destNumber = int.Parse(data);
				this.destLabelScale = Vector3.one;
				break;
			case NUMBER_TYPE.EVADE:
				// Evade leaves the color and text untouched; only the miss sprite is shown.
				this.destNumber = 0;
				break;
			case NUMBER_TYPE.BUFF:
				this.colorMask = "[00FF00]";
				// Data is split on commas as name, amount, suffix. "ATK,100,D" gives "ATK ", 100
				// and "D", shown as "ATK " and then "+100D" two lines below.
				this.destString = string.Format("{0} ", data.Split(',')[0]);
				stringDest = data.Split(',')[1];
                this.sourceNumber = this.destNumber = int.Parse(stringDest);
				this.destEndString = data.Split(',')[2];

				this.uiLabel.text = string.Format("{0}{1}\n\n+{2}{3}", this.colorMask, this.destString, this.destNumber, this.destEndString);
				this.destLabelScale = Vector3.one * 0.8f;
				break;
			case NUMBER_TYPE.DEBUFF:
				this.colorMask = "[F01600]";
				this.destString = string.Format("{0} ", data.Split(',')[0]);
                stringDest = data.Split(',')[1];
                this.sourceNumber = this.destNumber = int.Parse(stringDest);
                this.destEndString = data.Split(',')[2];
				
				this.uiLabel.text = string.Format("{0}{1}\n\n-{2}{3}", this.colorMask, this.destString, this.destNumber, this.destEndString);
				this.destLabelScale = Vector3.one * 0.8f;
				break;
            case NUMBER_TYPE.SLEEP:
                this.colorMask = "[4229C2]";
                // Sleep uses only the first comma field.
                this.destString = string.Format("{0} ", data.Split(',')[0]);
                
                this.uiLabel.text = string.Format("{0}{1}", this.colorMask, this.destString);
                this.destLabelScale = Vector3.one * 0.8f;
                break;
		}
        this.isShowLabel = true;
    }
}
