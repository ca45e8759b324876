/*
 * Destroys this object the first frame it has no children.
 */
using UnityEngine;

public class CFX_AutodestructWhenNoChildren : MonoBehaviour {

	void Update () {
		if(this.transform.childCount == 0)
			GameObject.Destroy(gameObject);
	}
}
