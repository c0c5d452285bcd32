using UnityEngine;

/// <summary>
/// A fish book entry component, named by the fish book's item delegate and the tournament screen;
/// it holds no data of its own.
/// </summary>
public class FishBookInfo : MonoBehaviour
{
}
