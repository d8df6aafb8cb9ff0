// Stands in for NGUI's UIButtonSound: would play a sound on a click; silent here.
using UnityEngine;

public class UIButtonSound : MonoBehaviour
{
}
