using UnityEngine;

/// <summary>
/// Holds the shadow at a fixed world height outside PvP and sparring.
/// </summary>
public class CMonsterShadow : MonoBehaviour {
	// 그림자 Height 일단 하드코딩. 인스펙터에서 값 변경시 아래 값도 변경해줘야함... ㅡ,.ㅡ
	private readonly float SHADOWN_HEIGHT = -0.51f;

	Vector3 tmpShadowPos = Vector3.zero;
	void Update () {
		if( CUtil.IsPvpOrSparingMode () ) {
			return;
		}
		
		tmpShadowPos = transform.position;
		if (tmpShadowPos.y != SHADOWN_HEIGHT) {
			tmpShadowPos.y = SHADOWN_HEIGHT;
			transform.position = tmpShadowPos;
		}
	}
}
