// Stand-in for the FXMaker NcCurveAnimation effect component; it draws nothing.
using UnityEngine;

public class NcCurveAnimation : MonoBehaviour
{
	public float m_fDurationTime = 1f;

	public void ResetAnimation()
	{
	}
}
