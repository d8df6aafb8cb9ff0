/*
 * Scrolls a broadcast message leftward and destroys its own object when the message reaches its
 * end point. Until GenerateMessage fills the label and sets the target, isCreate stays false and
 * Update does nothing. A message type outside the three handled cases leaves the object unmoved.
 */
using UnityEngine;

public class CBroadCastMessage : MonoBehaviour
{
    UILabel uiLabel;
    Vector3 vec;
    public bool isCreate = false;
    int textLength = 0;
    /// <summary>
    /// Speed in local units per second, because Update scales it by Time.deltaTime.
    /// </summary>
    readonly int MOVE_TIME = 100;
	void Start ()
    {

	}
	
    // Update is called once per frame
    void Update ()
    {
        if (!isCreate)
        {
            return;
        }
        transform.localPosition = Vector3.MoveTowards(transform.localPosition, vec, Time.deltaTime * MOVE_TIME);
        // MoveTowards puts the object exactly on the target in its last step, so this equality
        // test does match.
        if (transform.localPosition == vec)
        {
            isCreate = false;
            DestroyObject(gameObject);
        }
	}
    /// <summary>
    /// The end point is set left of the origin by the text length times the label's x scale,
    /// truncated to an int. For example, 20 characters at scale 24.7 give -(20*24) = -480. The
    /// character count includes any color tags in the text, such as those from GetGradeStirng.
    /// </summary>
    public void GenerateMessage(CGlobalvariable.BroadCasting message)
    {
        uiLabel = GetComponentInChildren<UILabel>();
        switch (message.type)
        {
            case CGlobalvariable.MESSAGE_TYPE.SUPERBOSS_TYPE:
                // The localized format receives the user id and the name from the super boss table
                // looked up by targetID.
                uiLabel.text = string.Format(Localization.instance.Get("broad_casting_superboss_message"), message.userID, CTables.superBossTables[message.targetID].Name);
                textLength = uiLabel.text.Length * (int)uiLabel.transform.localScale.x;
                vec = new Vector3(-textLength, transform.localPosition.y, transform.localPosition.z);
                isCreate = true;
                break;
            case CGlobalvariable.MESSAGE_TYPE.GETCARD_TYPE:
                string grade = GetGradeStirng(CTables.cardtables[message.targetID].grade_id);
                // The card name and the tagged grade label come from the card table entry at
                // targetID.
                uiLabel.text = string.Format(Localization.instance.Get("broad_casting_getcard_message"), message.userID, CTables.cardtables[message.targetID].Name, grade);
                textLength = uiLabel.text.Length * (int)uiLabel.transform.localScale.x;
                vec = new Vector3(-textLength, transform.localPosition.y, transform.localPosition.z);
                isCreate = true;
                break;
            case CGlobalvariable.MESSAGE_TYPE.OTHER_MESSAGE:
                uiLabel.text = message.Message;
                textLength = uiLabel.text.Length * (int)uiLabel.transform.localScale.x;
                vec = new Vector3(-textLength, transform.localPosition.y, transform.localPosition.z);
                isCreate = true;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Maps a grade id to its abbreviation wrapped in color tags. Ids outside the six listed grades
    /// return an empty string.
    /// </summary>
    string GetGradeStirng(int gradeId)
    {
        string result = string.Empty;
        switch ((CGlobalvariable.CARD_GRADE)gradeId)
        {
            case CGlobalvariable.CARD_GRADE.NORMAL:
                result = "[00DFFF]([FF9600]N[00DFFF])";
                break;
            case CGlobalvariable.CARD_GRADE.SUPER_NORMAL:
                result = "[00DFFF]([FF9600]SN[00DFFF])";
                break;
            case CGlobalvariable.CARD_GRADE.ELITE:
                result = "[00DFFF]([FF9600]E[00DFFF])";
                break;
            case CGlobalvariable.CARD_GRADE.SUPER_ELITE:
                result = "[00DFFF]([FF9600]SE[00DFFF])";
                break;
            case CGlobalvariable.CARD_GRADE.MASTER:
                result = "[00DFFF]([FF9600]M[00DFFF])";
                break;
            case CGlobalvariable.CARD_GRADE.SUPER_MASTER:
                result = "[00DFFF]([FF9600]SM[00DFFF])";
                break;
        }
        return result;
    }
}
