/*
 * Spins its object about the vertical axis at rotateSpeed degrees per second, wrapping the angle
 * to zero after each full turn.
 */
using UnityEngine;

public class CRotateCard : MonoBehaviour
{
    private float angle = 0.0f;
    public float rotateSpeed;

    private void Start()
    {

    }

    private void Update()
    {
        angle -= Time.deltaTime * rotateSpeed;

        if (angle < -360f)
        {
            angle = 0f;
        }

        transform.localRotation = Quaternion.AngleAxis(angle, Vector3.down);
    }
}
