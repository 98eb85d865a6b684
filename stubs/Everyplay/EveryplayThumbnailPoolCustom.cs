// Stand-in for Everyplay's thumbnail pool component: a plain component that the game only enables and disables.
using UnityEngine;

public class EveryplayThumbnailPoolCustom : MonoBehaviour { }
