using UnityEngine;

/// <summary>
/// The fish book's collection reward popup, a scene object the book holds a reference to; no
/// script drives it.
/// </summary>
public class CollectionRewardPopup : MonoBehaviour
{
}
