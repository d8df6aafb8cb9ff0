/*
 * Holds one owned card's record: ids, grade, skill, nine buff slots, level and experience, status
 * points, flags and combat stats. ATK, DEF, DEX, CON, Hp and MaxHp are each stored with their own
 * key through CUtil. The public constructor sets them through those setters, so each pair matches
 * from the start. Buff slots are read by index with GetBuffValue and counted with
 * GetExistBuffCount.
 */
using UnityEngine;

public class CCardData {
    /// <summary>
    /// Numbering starts at 1, so PHY_ATK is 1 and MAG_DEF is 4.
    /// </summary>
    public enum SkillType { PHY_ATK = 1, PHY_DEF, MAG_ATK, MAG_DEF }

    private int atkKey;
    private int defKey;
    private int dexKey;
    private int conKey;
    private int hpKey;
    private int maxhpKey;

    public int uniqueID;
    public int cardID;
    public int grade;
    public int skill;
    /// <summary>
    /// Fixed at nine slots, filled in order by the constructor and by SetBuffValue.
    /// </summary>
    public int[] buff = new int[9];

    public int Level;
    public int MaxLevel;
    public int Inchant;
    public int Exp;
    public int MaxExp;

    private int atk;
    private int def;
    private int dex;
    private int con;

    private float hp;
    private int maxhp;

    public int StatusPoint;
    public bool isCompleteHQ;
    public bool isLock;

    bool isNew;
    bool isBattleCard;

    /// <summary>
    /// Private, so outside code can only build a card through the full constructor.
    /// </summary>
    private CCardData() {}
    public CCardData(int _uniqueID, int _cardID, int _grade, int _skill, int _buff1, int _buff2, int _buff3,
                int _buff4, int _buff5, int _buff6, int _buff7, int _buff8, int _buff9,
                int _ATK, int _DEF, int _DEX, int _CON, int _Level, int _MaxLevel, int _Inchant, int _Exp, int _MaxExp,
                int _Hp, int _MaxHp, int _StatusPoint, bool _isComplteHQ, bool _isLock)
    {
        uniqueID = _uniqueID;
        cardID = _cardID;
        grade = _grade;
        skill = _skill;

        buff[0] = _buff1;
        buff[1] = _buff2;
        buff[2] = _buff3;
        buff[3] = _buff4;
        buff[4] = _buff5;
        buff[5] = _buff6;
        buff[6] = _buff7;
        buff[7] = _buff8;
        buff[8] = _buff9;

        ATK = _ATK;
        DEF = _DEF;
        DEX = _DEX;
        CON = _CON;
        Level = _Level;
        MaxLevel = _MaxLevel;
        Inchant = _Inchant;
        Exp = _Exp;
        MaxExp = _MaxExp;
        StatusPoint = _StatusPoint;
        Hp = _Hp;
        MaxHp = _MaxHp;
        isCompleteHQ = _isComplteHQ;
        isLock = _isLock;
    }

    public void SetBuffValue(int _buff1, int _buff2, int _buff3, int _buff4, int _buff5, int _buff6, int _buff7, int _buff8, int _buff9)
    {       
        buff[0] = _buff1;
        buff[1] = _buff2;
        buff[2] = _buff3;
        buff[3] = _buff4;
        buff[4] = _buff5;
        buff[5] = _buff6;
        buff[6] = _buff7;
        buff[7] = _buff8;
        buff[8] = _buff9;
    }

    /// <summary>
    /// Any pos outside 0 to 8 falls through the switch and returns 0 instead of throwing, the same
    /// result as a slot that holds 0.
    /// </summary>
    public int GetBuffValue(int pos) {
        int data = 0;

        switch (pos) {            
            case 0:
                data = buff[0];
                break;

            case 1:
                data = buff[1];
                break;

            case 2:
                data = buff[2];
                break;

            case 3:
                data = buff[3];
                break;

            case 4:
                data = buff[4];
                break;

            case 5:
                data = buff[5];
                break;

            case 6:
                data = buff[6];
                break;

            case 7:
                data = buff[7];
                break;

            case 8:
                data = buff[8];
                break;
        }

        return data;
    }

    /// <summary>
    /// Counts only slots above zero: {5, 0, -1, 3, 0, 0, 0, 0, 0} gives 2.
    /// </summary>
    public int GetExistBuffCount()
    {
        int count = 0;

        for (int i = 0; i < buff.Length; i++)
        {
            if (buff[i] > 0) count++;
        }

        return count;
    }


    #region property
    public int ATK {
        get { return CUtil.GetDecryptValue(atkKey, atk); }
        set { atk = CUtil.GetEncryptValue(ref atkKey, value); }
    }

    public int DEF {
        get { return CUtil.GetDecryptValue(defKey, def); }
        set { def = CUtil.GetEncryptValue(ref defKey, value); }
    }

    public int DEX {
        get { return CUtil.GetDecryptValue(dexKey, dex); }
        set { dex = CUtil.GetEncryptValue(ref dexKey, value); }
    }

    public int CON {
        get { return CUtil.GetDecryptValue(conKey, con); }
        set { con = CUtil.GetEncryptValue(ref conKey, value); }
    }

    /// <summary>
    /// Float outside but passed through an int cast on both sides, so setting 12.8 keeps 12; the
    /// other stats are int throughout.
    /// </summary>
    public float Hp {
        get { return CUtil.GetDecryptValue(hpKey, (int)hp); }
        set { hp = CUtil.GetEncryptValue(ref hpKey, (int)value); }
    }

    public int MaxHp {
        get { return CUtil.GetDecryptValue(maxhpKey, maxhp); }
        set { maxhp = CUtil.GetEncryptValue(ref maxhpKey, value); }
    }

    /// <summary>
    /// isNew and isBattleCard are not set by the constructor, so they start false until assigned.
    /// </summary>
    public bool IsNew {
        get { return isNew; }
        set { isNew = value; }
    }

    public bool IsBattleCard {
        get { return isBattleCard; }
        set { isBattleCard = value; }
    }
    #endregion
}
