using UnityEngine;

/// <summary>
/// The making result popup that the making screen holds; the result itself is shown by
/// ItemActionProgress and a message.
/// </summary>
public class MakeItemResultPopup : MonoBehaviour
{
}
