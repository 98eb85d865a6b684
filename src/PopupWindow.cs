using UnityEngine;

/// <summary>
/// Dialog on the popup UIPanel: a text, a sprite, and the OK and Cancel buttons. The host wires
/// the buttons to OnClickOK and OnClickCancel.
/// </summary>
public class PopupWindow : MonoBehaviour {
	public delegate void DialogResult(bool bOK);

	public UILabel label;
	public UISprite sprite;
	public GameObject buttonOK;
	public GameObject buttonCancel;

	private DialogResult dialogResult;

	public void ShowDialog(string text) {
		ShowDialog(text, string.Empty);
	}

	public void ShowDialog(string text, string spriteName) {
		ShowDialog(text, spriteName, false, true, null);
	}

	/// <summary>
	/// bOKCancel: a question with OK and Cancel; bOKOnly: a notice with OK only.
	/// </summary>
	public void ShowDialog(string text, string spriteName, bool bOKCancel, bool bOKOnly, DialogResult result) {
		label.text = text;
		sprite.spriteName = spriteName;
		NGUITools.SetActive(buttonOK, bOKCancel || bOKOnly);
		NGUITools.SetActive(buttonCancel, bOKCancel);
		dialogResult = result;

		NGUITools.SetActive(gameObject, true);
		Global.isPopupWindowOpened = true;
	}

	public void OnClickOK() {
		Close(true);
	}

	public void OnClickCancel() {
		Close(false);
	}

	// Closed before the result is handed over, so the result may open another dialog.
	private void Close(bool bOK) {
		NGUITools.SetActive(gameObject, false);
		Global.isPopupWindowOpened = false;

		DialogResult result = dialogResult;
		dialogResult = null;
		if (result != null) {
			result(bOK);
		}
	}
}
