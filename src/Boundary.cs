using UnityEngine;
using System.Security.Cryptography;
using PathologicalGames;

public class Boundary : MonoBehaviour
{
	// Use this for initialization
	void Start () 
	{
		// 카메라에 의해 화면의 끝이 결정될 때까지 Update되지 않는문제를 해결
		Vector3 cameraVector = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, -Camera.main.transform.position.z));

		Transform trScrollOut = transform.FindChild("ScrollOut");
		Transform trLeft = transform.FindChild("Left");
		Transform trBottom = transform.FindChild("Bottom");

		trScrollOut.position = new Vector3(cameraVector.x - 2.3f, 0, 0);
		trLeft.position = new Vector3(cameraVector.x - 16, 0, 0);
		trBottom.position = new Vector3(0, cameraVector.y - 3, 0);
	}
}
