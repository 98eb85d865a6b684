// A button of the host's scenes, wired as the scene wires it: `click NAME` calls its action.
using System;
using UnityEngine;

public class Button : MonoBehaviour
{
	public Action onClick;
}
