/*
 * Moves the object down at speed units per second and destroys it once y reaches -2.1.
 */
using UnityEngine;

public class CDownFall : MonoBehaviour
{
	public float speed;

	void Update()
	{
		transform.position+=Vector3.down*Time.deltaTime*speed;

		if(transform.position.y<=-2.1f)
			Destroy(gameObject);
	}
}
