// Stand-in for the Mecanim Locomotion starter kit's Locomotion helper: hands the wanted speed and turning
// direction to the character's Animator as its "Speed" and "Direction" parameters.
using UnityEngine;

public class Locomotion
{
	readonly Animator animator;

	public Locomotion(Animator animator)
	{
		this.animator = animator;
	}

	public void Do(float speed, float direction)
	{
		animator.SetFloat("Speed", speed);
		animator.SetFloat("Direction", direction);
	}
}
