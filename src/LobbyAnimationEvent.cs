/*
 * Plays the lobby camera select clip forward for type 1 or backward from its end otherwise. A
 * coroutine waits the clip's length, then starts the matching lobby clip and clears the busy flag.
 */
using UnityEngine;
using System.Collections;

public class LobbyAnimationEvent : MonoBehaviour {
	public LobbyController lobbyController;
	public Animation animation;

	bool isPlay = false;

	public bool OnClickCharacter(int type)
	{
		// Returns false and starts nothing while the select clip is still playing from an earlier
		// accepted call.
		if(animation.GetComponent<Animation> ().IsPlaying ("fc_cam_lobby_select") && isPlay)
		{
			return false;
		}

		isPlay = true;
		
		if(type == 1)
		{
			animation.GetComponent<Animation> ()["fc_cam_lobby_select"].speed = 1;
		}
		else
		{
			// Starting at normalized time 1 with speed -1 runs the clip from its end back to its
			// start.
			animation.GetComponent<Animation> ()["fc_cam_lobby_select"].normalizedTime = 1;
			animation.GetComponent<Animation> ()["fc_cam_lobby_select"].speed = -1;
		}
		StartCoroutine (PlayAnimation ("fc_cam_lobby_select", type));
		return true;
	}

	IEnumerator PlayAnimation(string animationName, int type)
	{
		animation.GetComponent<Animation>().Play ( animationName );

		yield return new WaitForSeconds(animation.GetComponent<Animation>().GetClip (animationName).length);

		AnimationEnd (type);
	}
	
	public void AnimationEnd(int type)
	{
		if(type == 1)
		{
			animation.GetComponent<Animation> ().Play ("fc_cam_lobby2");
		}
		else
		{
			animation.GetComponent<Animation> ().Play ("fc_cam_lobby");
		}

		print ("CharacterInfo gender change : " + UserInfo.Instance ().selectCharacter);

		isPlay = false;
	}
}
