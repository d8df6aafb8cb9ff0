/*
 * Plays a three-step rare-card effect. Each step spawns the shared rare particle plus one lighting
 * particle (yellow, then orange, then red), with steps about 0.5 s apart; the first step also
 * shakes any assigned cameras for 1.5 s. effectState starts at NONE, so nothing plays until other
 * code sets it to FIRST. Each step resets sumTime and advances the state, and the last step
 * returns it to NONE.
 */
using UnityEngine;

public class CRareEffect : MonoBehaviour 
{
    // Camera Shake : SRare Only
    public ShakeCamera shakeCamera01;
    public ShakeCamera shakeCamera02;

    public GameObject RareParticle;
    public GameObject LightingRarePatcleYello;
    public GameObject LightingRarePatcleOrange;
    public GameObject LightingRarePatcleRed;

    enum EFFECT_STATE
    {
        NONE = 0,
        FIRST,
        SECOND,
        THIRD,
    }

    EFFECT_STATE effectState;

    float sumTime = 0.0f;

    readonly float DELAY_TIME = 0.5f;

	// Update is called once per frame
	void Update () 
    {
        switch (effectState)
        {
            case EFFECT_STATE.FIRST:
                ShowFirstEffect();
                break;

            case EFFECT_STATE.SECOND:
                ShowSecondEffect();
                break;

            case EFFECT_STATE.THIRD:
                ShowThirdEffect();
                break;
        }
	}

    /// <summary>
    /// 0.0초
    /// </summary>
    void ShowFirstEffect()
    {
        // sumTime is exactly 0 only on a step's first frame, because every step resets it to 0
        // when it exits. Spawning therefore happens once per step.
        if (sumTime == 0.0f)
        {
            if (shakeCamera01 != null)
            {
                shakeCamera01.StartShake(1.5f);
            }

            if (shakeCamera02 != null)
            {
                shakeCamera02.StartShake(1.5f);
            }

            Instantiate(RareParticle);
            Instantiate(LightingRarePatcleYello);
        }

        sumTime += Time.deltaTime;

        // 0.0초 --> 0.5초
        if (sumTime > DELAY_TIME)
        {
            sumTime = 0.0f;
            // Incrementing the enum relies on FIRST, SECOND and THIRD being consecutive values.
            effectState++;
        }
    }

    void ShowSecondEffect()
    {
        if (sumTime == 0.0f)
        {
            Instantiate(RareParticle);
            Instantiate(LightingRarePatcleOrange);
        }

        sumTime += Time.deltaTime;

        if (sumTime > DELAY_TIME)
        {
            sumTime = 0.0f;
            effectState++;
        }
    }

    void ShowThirdEffect()
    {
        if (sumTime == 0.0f)
        {
            Instantiate(RareParticle);
            Instantiate(LightingRarePatcleRed);
        }

        sumTime += Time.deltaTime;

        // 1.0초 --> 1.5초
        if (sumTime > DELAY_TIME)
        {
            sumTime = 0.0f;
            // Returning to NONE stops Update from calling any step until the state is set again.
            effectState = EFFECT_STATE.NONE;
        }
    }
}
