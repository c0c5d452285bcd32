/*
 * Disables this object's Animator when EndAnim is called, which stops the animation.
 */
using UnityEngine;

public class CollectItemAni : MonoBehaviour {

	public CollectItemAni ()
	{
	}

	public void EndAnim ()
	{
		transform.GetComponent< Animator >().enabled = false;
	}
}
