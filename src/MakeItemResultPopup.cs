using UnityEngine;

/// <summary>
/// The making result popup the making screen keeps a reference to; the result is now shown by
/// ItemActionProgress and a message, so no script drives it.
/// </summary>
public class MakeItemResultPopup : MonoBehaviour
{
}
