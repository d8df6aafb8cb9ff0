// Stand-in for the grayscale camera image effect; it draws nothing, only its enabled flag is kept.
using UnityEngine;

public class GrayscaleEffect : MonoBehaviour
{
}
