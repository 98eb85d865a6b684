using UnityEngine;

/// <summary>
/// The flag on every tenth platform; its child UILabel shows the step number.
/// </summary>
public class FlagTenth : MonoBehaviour {
	private int _stepNum = 0;

	public int stepNum {
		get { return _stepNum; }
		set {
			_stepNum = value;
			GetComponentInChildren<UILabel>().text = value.ToString();
		}
	}
}
