using UnityEngine;

/// <summary>
/// Destroys its object dieTime seconds after Start. The field is reused as an absolute time.
/// </summary>
public class CSelfDie : MonoBehaviour {

	public float dieTime = 2;
	// Use this for initialization
	void Start () 
	{
		dieTime = Time.time + dieTime;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Time.time > dieTime)
		{	
			DestroyImmediate(gameObject);
		}
	}
}
