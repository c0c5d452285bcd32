/*
 * MonoBehaviour holding a list of Button references, empty when created. Start does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialButtonEvent : MonoBehaviour
{
    List<Button> buttonList = new List<Button>();
	void Start ()
    {
        
	}
}
