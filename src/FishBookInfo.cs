using UnityEngine;

/// <summary>
/// An older fish book entry component. The fish book's item delegate and the tournament screen
/// still name it, but nothing reads from it.
/// </summary>
public class FishBookInfo : MonoBehaviour
{
}
