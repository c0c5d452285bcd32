using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// Empty component with no fields and no behaviour; result rows are built by ResultInfoSlot.
/// </summary>
public class ResultInfo : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
