// Stand-in for the Blur camera image effect: nothing is drawn here, so it holds nothing.
using UnityEngine;

public class Blur : MonoBehaviour {}
