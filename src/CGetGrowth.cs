/*
 * Shows the user's increasePower as a label that pops in, shrinks, then floats up and is
 * destroyed. Start sets a tiny scale and hides the label. The first Update starts the scale tween,
 * shows the label, plays the sound if effects are on and spawns the particle. Once the tween
 * pushes scale x to 0.003 or more, Update shrinks x and y at 0.001 per second down to 0.0023, then
 * moves up after 0.5 s and starts the colour tweens.
 */
using UnityEngine;

public class CGetGrowth : MonoBehaviour
{
private float move;
private Vector3 moveVector;
private float delay;
private float scale;
private float mStartTime;

private UILabel uiLabel;
private TweenColor[] tweenColor;

public GameObject growthParticcle;

private bool checkScale;
private bool checkMove;

private TweenScale tweenScale;

private bool b_check;
private bool colorCheck;

private AudioSource audioSource;

private Vector3 scaleVector = Vector3.zero;

private readonly Vector3 SCALE_VEC = new Vector3 (0.0023f, 0.0023f, 0.0023f);
private readonly Vector3 SCALE_FIRST_VEC = new Vector3 (0.0001f, 0.0001f, 0.0001f);
private readonly float DELAY_TIME = 0.5f;

void Start ()
{
uiLabel = GetComponentInChildren<UILabel>();
tweenScale = GetComponent<TweenScale> ();

uiLabel.text = CUserData.Instance.increasePower.ToString();

tweenColor = gameObject.GetComponentsInChildren<TweenColor>();

audioSource = GetComponentInChildren<AudioSource>();

transform.localScale = SCALE_FIRST_VEC;

uiLabel.enabled = false;
}


void Update ()
{
if (!b_check)
{
tweenScale.enabled = true;
tweenScale.Play (true);
uiLabel.enabled = true;

if (CSoundManager.isEFFPlay)
audioSource.Play();
		
Instantiate (growthParticcle);

b_check = true;
}

if (transform.localScale.x >= 0.003f)
{
scaleVector = transform.localScale;
checkScale = true;

}

if (checkScale)
{
if (transform.localScale.x <= SCALE_VEC.x)
{
	checkMove = true;
	checkScale = false;
}

else
{
scale = Time.deltaTime * 0.001f;
scaleVector.x -= scale;
scaleVector.y -= scale;

transform.localScale = scaleVector;
}
}

if (checkMove)
{		
move = Time.deltaTime * 1f;
moveVector.y = move;
		
delay += Time.deltaTime;

// Rising at 1 unit per second, the object is destroyed once its local y reaches 1.125.
if (transform.localPosition.y >= 1.125f)
Destroy (gameObject);

else if (delay >= DELAY_TIME)
{
transform.Translate(moveVector);
			
if (!colorCheck)
{
for (int ii = 0; ii <= tweenColor.Length - 1; ii++)
{
tweenColor[ii].enabled = true;
}

colorCheck = true;
}
}
}
}
}
