/*
 * Starts two endless yoyo tweens that move each cube 2 units left and 2 up from where it starts,
 * then back again. cubeA uses the shortcut form and cubeB uses the generic DOTween.To form.
 */
using UnityEngine;

using UnityEngine.UI;
using DG.Tweening;

public class Basics : MonoBehaviour {

	public Transform cubeA;
	public Transform cubeB;

	void Start () {
		DOTween.Init (false, true, LogBehaviour.ErrorsOnly);

		cubeA.DOMove (new Vector3(-2,2,0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);
		DOTween.To (()=> cubeB.position, x=> cubeB.position = x, new Vector3(-2,2,0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);

	}


}
