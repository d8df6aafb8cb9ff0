/// <summary>
/// Bobs a UI anchor up and down as a fading sine wave during each walking step, then snaps it back
/// and plays a footstep sound. Start caches the UIAnchor, and StartShake needs it because it saves
/// the anchor's resting offset, records the start time and sets the shared CScrollBG.Walking_Check
/// flag to false. FixedUpdate calls CameraShake on every physics step while
/// CProgressDungeon.Player_Start is true. When the decay time runs out, CameraShake restores the
/// saved offset, clears its own offset and sets Walking_Check back to true.
/// </summary>
public class CCameraWalking : UnityEngine.MonoBehaviour {
    private float Decaytime;
    private UnityEngine.Vector3 position;
    private float startTime;
    private float phase;
    private bool Walk_Swith;
    private bool shakeFinished = true;
    private UIAnchor uiAnchor;
    private UnityEngine.Vector3 offset = new UnityEngine.Vector3(0, 0, 0);
    private float amp = 0.015f;
    private float freq = 0.8f;
	void Start () {
        uiAnchor = GetComponent<UIAnchor>();
	}
    public void StartShake(float decay) {
        startTime = UnityEngine.Time.time;
        // Elapsed time in CameraShake is fixedTime now minus this Time.time start, so the gap
        // between the two clocks is added in and the shake lasts decay seconds of fixed time. With
        // decay 0.5, fixedTime 10.00 and time 10.01, Decaytime is 0.49 and elapsed starts at
        // -0.01.
        Decaytime = decay + UnityEngine.Time.fixedTime - startTime;
        // The resting offset is saved so the end of the shake can put the anchor back exactly.
        position = uiAnchor.relativeOffset;
        shakeFinished = false;
        CScrollBG.Walking_Check = false;
    }
    public void FixedUpdate() {
        if (CProgressDungeon.Player_Start)
            CameraShake();
    }
    public void SetOption(float _amp, float _freq) {
        amp = _amp;
        freq = _freq;
    }
    public void CameraShake() {
        float elapsed = UnityEngine.Time.fixedTime - startTime;
        if (elapsed < Decaytime) {
            UnityEngine.Vector3 pP = (UnityEngine.Vector3)uiAnchor.relativeOffset;
            // The previous step's offset is taken off before the new one is added, so the bob
            // never builds up drift and other changes to relativeOffset are kept.
            pP -= offset;
            // The amplitude falls linearly to zero over Decaytime. With amp 0.015, freq 0.8,
            // Decaytime 0.5, elapsed 0.25 and phase 0, this gives sin(1.257) × 0.015 × 0.5 ≈
            // 0.0071.
            offset.y = UnityEngine.Mathf.Sin(6.28318f * (elapsed * freq) + phase) * amp * (Decaytime - elapsed) / Decaytime;
            pP += offset;
            uiAnchor.relativeOffset = pP;
        } else if (!shakeFinished) {
            shakeFinished = true;
            if (Walk_Swith)
                CSoundManager.Instance.PlayOneShot("Walk_1");
            else
                CSoundManager.Instance.PlayOneShot("Walk_2");
            // Runs once after the decay ends, until StartShake is called again.
            CScrollBG.Walking_Check = true;
            // Restoring the saved offset and zeroing offset lets the next StartShake begin from a
            // clean base.
            uiAnchor.relativeOffset = position;
            offset = new UnityEngine.Vector3(0, 0, 0);
        }
    }
}
