using UnityEngine;

public class CShakeMonster : MonoBehaviour {
    private float durationTime;
    private bool isShake = false;
    private Vector3 originPos = Vector3.zero;
    private Vector3 destPos = Vector3.zero;
	private Vector3 tmpPos;
	private Vector3 fromPos;
    private float sumTime; // 나온 시간 계산.
    private bool isFlip = false;
    private float speed = 20.0f;

    void Update()
    {
        if (isShake == false)
        {
            return;
        }

        durationTime -= Time.deltaTime;
        if (durationTime <= 0.0f)
        {
            // When time runs out, the transform snaps back to where it was when the shake started.
            isShake = false;
            durationTime = 0.0f;
            transform.localPosition = originPos;

            return;
        }

        // Steps scale with speed, so flips come every 0.02/speed seconds. At speed 20 with a 0.016
        // s frame, this adds 0.32 and the position flips every frame.
        sumTime += Time.deltaTime * speed;

        if (sumTime >= 0.02f)
        {
            if (isFlip == false)
            {
                transform.localPosition = destPos;
                isFlip = true;
            }
            else
            {
                transform.localPosition = fromPos;
                isFlip = false;
            }

            sumTime = 0.0f;
        }
    }

    /// <summary>
    /// 흔들리는 쉐이킹. 또다시 호출되면, 시간을 다시 처음 설정. (연타등의 처리하고 싶으면...)
    /// </summary>
    /// <param name="durationTime"></param>
    /// <param name="speed"></param>
    /// <param name="offset"></param>
    public void StartShake(float durationTime, float speed, float offset)
    {
        this.durationTime = durationTime;
        this.speed = speed;
        // A repeat call keeps the origin of the running shake and restarts the countdown.
        if (isShake == false)
        {
            originPos = transform.localPosition;
        }

		// The offset is diagonal. With offset 0.1 at (0,0,0), this gives (-0.1,-0.1,0) and
		// (0.1,0.1,0).
		tmpPos = originPos;
		tmpPos.x -= offset;
		tmpPos.y -= offset;
		fromPos = tmpPos;

		tmpPos = originPos;
		tmpPos.x += offset;
		tmpPos.y += offset;
		destPos = tmpPos;

		isShake = true;
    }

}
