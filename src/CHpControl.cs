/*
 * Runs every frame once the battle starts: it fades out and destroys defeated monsters, checks for
 * a win or loss every 0.1 seconds, and, until the battle is decided, updates the monster HP bars
 * and writes the player's card HP back into the card data. A monster at zero HP is first grayed
 * out by ChangeMonsterShader, which flags it in isFadeOutMonsters. CheckFadeOutMonster then lowers
 * its alpha each frame until the monster is destroyed. Outside PvP, CheckGameResult only declares
 * a win once every monster object is gone. In boss modes the fade waits one second, shakes the
 * second camera and lasts about three seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class CHpControl : MonoBehaviour {
	public Camera camera3D;
	public ShakeCamera shakeCamera;
	public CBattleCommon BattleMngCommon;
	public CBattleMng BattleMng;
	public CMyDeckMng MyDeckMng;
	public CMonsterDeckMng MonsterDeckMng;
	public ShakeSecondCamera ShakeSeCamera;
	public CMonsterInterface MonsterInterface;
	public UISlider[] MonsterHps;
	
	private float checkTime = 0f;
	/// <summary>
	/// One flag per monster slot, set once that monster is grayed out and never cleared here;
	/// CheckFadeOutMonster indexes monsterObject with all six slots, so that array needs at least
	/// six entries.
	/// </summary>
	private bool[] isFadeOutMonsters = new bool[6];
	/// <summary>
	/// Boss fade delay timer; it is shared by all slots and never reset in this class.
	/// </summary>
	private float sumTime = 0;
	private readonly float BOSS_DISAPPEAR_LTIME = 3f;
	private bool isCameraSetting = false;
	
	void Start() {
	}
	
	void Update() {
		if (!BattleMng.IsBattleStart) {
			return;
		}
		
		CheckFadeOutMonster();
		CheckGameResult();
		
		if (BattleMngCommon.IsWinner || BattleMngCommon.IsLose) {
			return;
		}
		
		MonsterHpbarControl();
		MyCardHpbarControl();		
	}
	
	/// <summary>
	/// Converts battle HP back to the card's own scale: realHp = HP * card MaxHp / battle MAXHP, so
	/// 50 of 200 battle HP on a card with MaxHp 80 gives 20. The stored Hp and the slider are only
	/// written when this value changes. Cards found in neither the user's nor the friend card data
	/// are skipped.
	/// </summary>
	private void MyCardHpbarControl() {
		foreach (KeyValuePair<int, CBattleStat> value in MyDeckMng.myBattleStat) {
			if (CUserData.Instance.aryCardData.ContainsKey(value.Value.CardUniqueId)) {
				float realHp = value.Value.HP *
						 CUserData.Instance.aryCardData[value.Value.CardUniqueId].MaxHp /
							value.Value.MAXHP;
				
				if (CUserData.Instance.aryCardData[value.Value.CardUniqueId].Hp == realHp) {
					continue;
				}
				
				CUserData.Instance.aryCardData[value.Value.CardUniqueId].Hp = realHp;
				
				MyDeckMng.MyCards[value.Key].GetComponent<CGenerateCard>().SliderHp.sliderValue = value.Value.HP / value.Value.MAXHP;
			} else if (CUserData.Instance.aryFriendCardData.ContainsKey(value.Value.CardUniqueId)) {
				float realHp = value.Value.HP *
						 CUserData.Instance.aryFriendCardData[value.Value.CardUniqueId].MaxHp /
							value.Value.MAXHP;
				
				if (CUserData.Instance.aryFriendCardData[value.Value.CardUniqueId].Hp == realHp) {
					continue;
				}
				
				CUserData.Instance.aryFriendCardData[value.Value.CardUniqueId].Hp = realHp;
				
				MyDeckMng.MyCards[value.Key].GetComponent<CGenerateCard>().SliderHp.sliderValue = value.Value.HP / value.Value.MAXHP;
			}
		}	
	}
	
	/// <summary>
	/// Outside PvP, a dead monster that is not yet flagged has its bar set to zero, is grayed out
	/// and has its shadow hidden. Other monsters' bars glide toward HP/MAXHP. In PvP or sparring,
	/// the enemy card sliders are set directly.
	/// </summary>
	private void MonsterHpbarControl() {
		if (!CUtil.IsPvpOrSparingMode()) {
			for (int i = 0; i < MonsterDeckMng.monsterObject.Length; ++i) {
				if (MonsterDeckMng.monsterObject[i] == null) {
					continue;
				}
			
				if (MonsterDeckMng.monsterBattleStat[i].HP == 0 && !isFadeOutMonsters[i]) {
					MonsterHps[i].sliderValue = 0;
					ChangeMonsterShader(i);
					
					if (MonsterDeckMng.Shadows[i] != null) {
						MonsterDeckMng.Shadows[i].gameObject.active = false;
					}
				} else {
					float value = MonsterDeckMng.monsterBattleStat[i].HP / MonsterDeckMng.monsterBattleStat[i].MAXHP;
					
					if (MonsterHps[i].sliderValue != value) {
						// MoveTowards caps each step at half a unit per second of game time, so at
						// 60 fps a bar moves at most about 0.0083 per frame and a full bar takes
						// two seconds to empty.
						MonsterHps[i].sliderValue = Mathf.MoveTowards(MonsterHps[i].sliderValue, value, Time.deltaTime * 0.5f);
					}
				}
			}
		} else {
			foreach (KeyValuePair<int, CBattleStat> value in MonsterDeckMng.monsterBattleStat) {
				if (MonsterDeckMng.EnemyCards[value.Key].SliderHp.sliderValue != value.Value.HP / value.Value.MAXHP) {
					MonsterDeckMng.EnemyCards[value.Key].SliderHp.sliderValue = value.Value.HP / value.Value.MAXHP;
				}
			}
		}
	}
	
	/// <summary>
	/// Sums each side's HP as integers. The monster side is checked first, so if both sides are at
	/// zero the result counts toward a win, and a loss is then never set.
	/// </summary>
	private void CheckGameResult() {
		checkTime += Time.deltaTime;
		
		if (checkTime < 0.1f) {
			return;
		}
		
		checkTime = 0;
		
		if (BattleMngCommon.IsWinner || BattleMngCommon.IsLose) {
			return;
		}
		
		int myStatHP = 0;
		int monsterStatHp = 0;
		
		foreach (KeyValuePair<int, CBattleStat> value in MyDeckMng.myBattleStat) {
			myStatHP += (int)value.Value.HP;
		}
		
		foreach (KeyValuePair<int, CBattleStat> value in MonsterDeckMng.monsterBattleStat) {
			monsterStatHp += (int)value.Value.HP;
		}
		
		if (monsterStatHp <= 0) {
			if (!CUtil.IsPvpOrSparingMode()) {
				// Outside PvP, the end process is flagged right away, but the win waits until
				// CheckFadeOutMonster has destroyed every monster object.
				if (!BattleMngCommon.IsEndProcess) {
					BattleMngCommon.IsEndProcess = true;
				}
				for (int i = 0; i < MonsterDeckMng.monsterObject.Length; ++i) {
					if (MonsterDeckMng.monsterObject[i] != null) {
						return;
					}
				}
			}
			
			BattleMngCommon.IsWinner = true;
		} else if (myStatHP <= 0) {
			BattleMngCommon.IsLose = true;
		}
	}
	
	/// <summary>
	/// Stops the monster's animation, switches every renderer to the "Unlit/GrayScale" shader,
	/// stops its particle emitters and fades its ready circle, then flags the slot for fade-out.
	/// </summary>
	private void ChangeMonsterShader(int idx) {
		MonsterDeckMng.monsterObject[idx].GetComponentInChildren<Animation>().enabled = false;
		SkinnedMeshRenderer[] skinned = MonsterDeckMng.monsterObject[idx].GetComponentsInChildren<SkinnedMeshRenderer>();
		
		
		for (int i = 0; i < skinned.Length; ++i) {
			skinned[i].material.shader = Shader.Find("Unlit/GrayScale");
		}
		
		MeshRenderer[] mesh = MonsterDeckMng.monsterObject[idx].GetComponentsInChildren<MeshRenderer>();
		
		for (int i = 0; i < mesh.Length; ++i) {
			mesh[i].material.shader = Shader.Find("Unlit/GrayScale");
		}
		
		ParticleEmitter[] particle = MonsterDeckMng.monsterObject[idx].GetComponentsInChildren<ParticleEmitter>();
		
		for (int i = 0; i < particle.Length; ++i) {
			particle[i].emit = false;
		}
		
		MonsterDeckMng.EnemyReadyCircles[idx].GetComponent<CRotateCircle>().isFadeIn = false;	
		isFadeOutMonsters[idx] = true;
		
		// Invoke runs on scaled time, so the boss death sound is delayed while the game is paused.
		Invoke("DelayPlaySound", 0.5f);
	}
	
	private void DelayPlaySound() {
		if (CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.BOSS_MODE ||
		    CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.SUPER_BOSS_MODE) {
			CSoundManager.Instance.PlayOneShot("boss_die");
		}
	}
	
	/// <summary>
	/// In boss modes, the first flagged monster returns from the whole method until sumTime, scaled
	/// back by BATTLE_SPEED, reaches one second; after that the camera shake starts once.
	/// </summary>
	private void CheckFadeOutMonster() {	
		for (int i = 0; i < isFadeOutMonsters.Length; ++i) {
			if (isFadeOutMonsters[i] && MonsterDeckMng.monsterObject[i] != null) {
				if (CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.BOSS_MODE ||
				    CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.SUPER_BOSS_MODE) {
					
					sumTime += Time.deltaTime / CGlobalvariable.BATTLE_SPEED;
					
					if (sumTime < 1.0f) {
						return;
					}
					
					if (!isCameraSetting) {
						ShakeSeCamera.SetOption(0.05f, 10f);
						ShakeSeCamera.StartShake(BOSS_DISAPPEAR_LTIME);
						isCameraSetting = true;
					}
				}
				
				int skinMeshLength = 0;
				SkinnedMeshRenderer[] sk = MonsterDeckMng.monsterObject[i].GetComponentsInChildren<SkinnedMeshRenderer>();
				
				skinMeshLength = sk.Length;
				
				int meshLength = 0;
				MeshRenderer[] me = MonsterDeckMng.monsterObject[i].GetComponentsInChildren<MeshRenderer>();
				
				meshLength = me.Length;
				
				// Whichever renderer kind is more numerous decides whether the skinned or the
				// plain mesh color drives the HP bar, shadow and status icons; a tie uses the
				// plain mesh color.
				bool isSkinned = skinMeshLength > meshLength ? true : false;
				int length = skinMeshLength > meshLength ? skinMeshLength : meshLength;
				
				for (int j = 0; j < length; ++j) {
					Color sColor = Color.white;
					Color mColor = Color.white;
					
					// Indexes past the end of either array keep white at full alpha, and only
					// renderers that exist at that index are read and written.
					if (sk.Length > 0 && j < sk.Length) {;
						sColor = sk[j].material.color;
					}
					
					if (me.Length > 0 && j < me.Length) {
						mColor = me[j].material.color;
					}

					if (CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.BOSS_MODE ||
					    CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.SUPER_BOSS_MODE) {
						// Each renderer loses deltaTime/3 of alpha divided by BATTLE_SPEED, so at
						// BATTLE_SPEED 1 an opaque renderer fades in three seconds. The boss
						// sprite fade and the downward sink are applied once per renderer in this
						// loop. Outside boss modes, alpha drops by 1 per second.
						sColor.a -= (Time.deltaTime * (1 / BOSS_DISAPPEAR_LTIME)) / CGlobalvariable.BATTLE_SPEED;
						mColor.a -= (Time.deltaTime * (1 / BOSS_DISAPPEAR_LTIME)) / CGlobalvariable.BATTLE_SPEED;;
						MonsterInterface.BossTypeSprite.alpha -= (Time.deltaTime * (1 / BOSS_DISAPPEAR_LTIME)) / CGlobalvariable.BATTLE_SPEED;
						MonsterDeckMng.monsterObject[i].transform.localPosition += Vector3.down * Time.deltaTime / CGlobalvariable.BATTLE_SPEED * 0.05f;
					} else {
						sColor.a -= Time.deltaTime;
						mColor.a -= Time.deltaTime;
					}

					if (sk.Length > 0 && j < sk.Length) {
						sk[j].material.color = sColor;
					}
				
					if (me.Length > 0 && j < me.Length) {
						me[j].material.color = mColor;
					}

					// Each of the three status icon and count pairs takes the chosen color so they
					// fade with the model; the CMonsterStatus arrays need at least three entries.
					for (int statusIndex = 0; statusIndex < 3; ++statusIndex) {
						if (isSkinned) {
							MonsterHps[i].GetComponent<CMonsterStatus>().Statuses[statusIndex].color = sColor;
							MonsterHps[i].GetComponent<CMonsterStatus>().StatusCnt[statusIndex].color = sColor;
						} else {
							MonsterHps[i].GetComponent<CMonsterStatus>().Statuses[statusIndex].color = mColor;
							MonsterHps[i].GetComponent<CMonsterStatus>().StatusCnt[statusIndex].color = mColor;
						}
					}
					
					if (isSkinned) {
						if (MonsterDeckMng.Shadows[i] != null) {
							MonsterDeckMng.Shadows[i].color = sColor;
						}
						MonsterHps[i].GetComponentInChildren<UISprite>().color = sColor;
					} else {
						if (MonsterDeckMng.Shadows[i] != null) {
							MonsterDeckMng.Shadows[i].color = mColor;
						}
						MonsterHps[i].GetComponentInChildren<UISprite>().color = mColor;
					}
					
					// As soon as any renderer reaches zero alpha, the shake stops in boss modes
					// and the monster object is destroyed, along with any turn-skip marker for its
					// slot; tutorial users also get the kill recorded.
					if (sColor.a <= 0 || mColor.a <= 0) {
						if (CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.BOSS_MODE ||
						    CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.SUPER_BOSS_MODE) {
							ShakeSeCamera.StopCameraShake();
						}
						DestroyObject(MonsterDeckMng.monsterObject[i]);
						
						if (CGlobalvariable.isTutorialUser) {
							CTutorial.isKillMonster = true;
						}
						
						if (BattleMngCommon.enemyTurnSkip.ContainsKey(i)) {
							DestroyObject(BattleMngCommon.enemyTurnSkip[i]);
							BattleMngCommon.enemyTurnSkip.Remove(i);
						}
					}
				}
			}
		}
	}
}
