// Stand-in for the UiEffect package's GradientColor (UI/Effects/Gradient Color): a mesh effect that would tint a
// UI graphic with a gradient. The game only holds references to it, and nothing is drawn, so it is plain.
using UnityEngine.UI;

namespace UiEffect
{
	public class GradientColor : BaseMeshEffect
	{
	}
}
