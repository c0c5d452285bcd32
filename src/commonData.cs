/*
 * Declares an empty class whose only member is a public constructor that does nothing.
 */
using UnityEngine;

public class commonData
{
	public commonData()
	{
	}
}
