/*
 * Fills the profile labels from CUserData on Awake, then keeps the star and gold labels in step
 * with preStar and preGold every frame.
 */
using UnityEngine;

public class CLabelInit : MonoBehaviour
{
    public UILabel starPoint;
    public UILabel greatingMsg;
    public UILabel idLabel;
    public UILabel level;
    public UILabel goldPoint;

    public void initLabel()
    {
        starPoint.text = CUserData.Instance.star.ToString();
        idLabel.text = CUserData.Instance.nickname;
        level.text = CUserData.Instance.userLv.ToString();
        goldPoint.text = CUserData.Instance.gold.ToString();
    }

    public void initGreatingMsg(string message)
    {
        greatingMsg.text = message;
    }

    void Awake()
    {
        initLabel();
        initGreatingMsg(CUserData.Instance.profile);
    }

    void Update()
    {
        // After Awake these labels show preStar and preGold rather than star and gold; the text is
        // rewritten only when the string differs.
        if (!starPoint.text.Equals(CUserData.Instance.preStar.ToString()))
        {
            starPoint.text = CUserData.Instance.preStar.ToString();
        }
        if (!goldPoint.text.Equals(CUserData.Instance.preGold.ToString()))
        {
            goldPoint.text = CUserData.Instance.preGold.ToString();
        }
    }
}
