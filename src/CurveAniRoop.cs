/*
 * Replays the first NcCurveAnimation found under this object endlessly: it resets it at start,
 * then counts elapsed time and resets again whenever m_fDurationTime is reached.
 */
using UnityEngine;

public class CurveAniRoop : MonoBehaviour
{
    private NcCurveAnimation ncCurveAni;

    private float reset_time = 0.0f;

    private void Start()
    {
        ncCurveAni = GetComponentInChildren<NcCurveAnimation>();
        ncCurveAni.ResetAnimation();
    }

    private void Update()
    {
        OnParticleReset();
    }

    private void OnParticleReset()
    {
        reset_time += Time.deltaTime;

        if (reset_time >= ncCurveAni.m_fDurationTime)
        {
            ncCurveAni.ResetAnimation();
            reset_time = 0.0f;
        }
    }
}
