/*
 * Scrolls the dungeon background while the player walks. Start gathers the three BG_Object
 * children, picks the background colour and gradient by the selected dungeon's concept, and
 * records the monster's start position. Each frame, while CProgressDungeon.Player_Start and
 * isCardClick are both true, MoveDisplayBG moves the objects, wraps them back, shakes the camera
 * and slides the monster toward its target.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CScrollBG : MonoBehaviour {
	
	/// <summary>
	/// Static, so turning the walking shake off affects every instance.
	/// </summary>
	public static bool Walking_Check = true;

	
	private float MoveObject = 0;

    public int speed = 10;

    public bool isMonster = false;

    public GameObject MonsterObj = null;

    public GameObject ShadowsObj = null;

    public Camera BGcamera;

    public UISprite gradetion = null;

    public UIAnchor uiAnchor;

    private CCameraWalking cmeraWalking = null;

    List<GameObject> MoveBgObject = new List<GameObject>();

    Vector3 MoveObjectVec = Vector3.zero;

    Vector3 MonsterStartPos = Vector3.zero;

    readonly Vector3 MONSTER_TARGET_POS = new Vector3(0f, 130f, -98f);

    Vector3 FIRST_VEC = new Vector3(0f, 0f, 1594f);

	private readonly Vector3 desertVector = new Vector3(1500f, 800f, 1f);

	private readonly Vector3 gradetionVector = new Vector3(1000f, 700f, 1f);

    private float sumTime = 0f;

	// Use this for initialization
	void Start () {
		MoveObject = 0;
				
		MoveBgObject.Add(transform.Find("BG_Object_1").gameObject);
		MoveBgObject.Add(transform.Find("BG_Object_2").gameObject);
		MoveBgObject.Add(transform.Find("BG_Object_3").gameObject);

        cmeraWalking = uiAnchor.GetComponentInChildren<CCameraWalking>();

		if (gradetion != null && BGcamera != null)
        {
			// Concept 2 gets a white camera and the larger White gradient; any other concept gets
			// a black one.
			if(Convert.ToInt32(CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].concept) == 2){
				BGcamera.backgroundColor = Color.white;
		        gradetion.spriteName = "White";
		        gradetion.transform.localScale = desertVector;
			}else{
		        BGcamera.backgroundColor = Color.black;
		        gradetion.spriteName = "Black";
		        gradetion.transform.localScale = gradetionVector;
			}
	    }

        MonsterStartPos = MonsterObj.transform.localPosition;
	}

	// Update is called once per frame
	void Update () {
	    MoveDisplayBG();
	}
	
	void MoveDisplayBG()
	{
		
        if (CProgressDungeon.Player_Start && CProgressDungeon.isCardClick)
		{
            // sumTime drives the monster Lerp, which clamps at 1. With speed 10 it grows 6.8 per
            // second and reaches the target in about 0.15 s.
            sumTime += Time.deltaTime * 0.68f * speed;
            for (int i = 0; i < MoveBgObject.Count; ++i)
			{
				// With speed 10 each object moves 3.2 units per second toward local -z.
				MoveObject = Time.deltaTime * (-0.32f * speed);
			
				MoveObjectVec.z = MoveObject;
			
				MoveBgObject[i].transform.Translate(MoveObjectVec);
				


                
                // The shake and monster update sit inside the loop, so they run once per
                // background object each frame.
                if (Walking_Check)
                {
                    cmeraWalking.StartShake(1.0f / speed);
                }
                
                


                if (isMonster)
                {
                    Transform tempTran = ShadowsObj.transform;
                    Vector3 tempVec = Vector3.Lerp(MonsterStartPos, MONSTER_TARGET_POS, sumTime);

                    MonsterObj.transform.localPosition = tempVec;

                    tempTran.localPosition = tempVec;
                }
                else
                {
                    sumTime = 0;
                }
			
			
				Vector3 vecMoveBg = MoveBgObject[i].transform.localPosition;
			
				// An object that reaches -800 jumps back to FIRST_VEC, which keeps the three
				// cycling.
				if(vecMoveBg.z <= -800)
				{
					MoveBgObject[i].transform.localPosition = FIRST_VEC;	
				}
					
			}		
		}
	}

}
