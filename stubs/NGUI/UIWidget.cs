// Stand-in for NGUI's UIRect, UIWidget, UILabel, UISprite and UIPanel: holders of alpha, anchors, text and sprite name.
using UnityEngine;

public class UIRect : MonoBehaviour {
	public class AnchorPoint {
		public Transform target;
		public int absolute;
	}

	public float alpha = 1f;
	public AnchorPoint topAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
}

public class UIWidget : UIRect { }

public class UILabel : UIWidget {
	public string text = "";
}

public class UISprite : UIWidget {
	public string spriteName;
}

public class UIPanel : UIRect { }
