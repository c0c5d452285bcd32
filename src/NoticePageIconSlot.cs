/*
 * Holds the background and selection objects of one notice page icon, assigned in the Inspector.
 */
using UnityEngine;

public class NoticePageIconSlot : MonoBehaviour {

	public GameObject iconBg;
	public GameObject iconSelect;
}
