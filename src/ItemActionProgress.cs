/*
 * Runs a short progress display for decomposing or making an item. StartActionProgress sets the
 * label for the type, resets the bar, shows the object and starts TimerProgress. TimerProgress
 * fills the bar and, at 100 percent, calls the callback registered for that type and hides the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ItemActionProgress : MonoBehaviour {

	public delegate void OnEndDecomposition();
	public delegate void OnEndMake();
	public Text txt_description;
	public Image img_progress;
	public Text txt_progress;

	public Animator anim_progress;

	OnEndDecomposition onEndDecomposition;
	OnEndMake onEndMake;

	/// <summary>
	/// 0 means decomposition and 1 means making; any other value leaves the label unchanged and
	/// calls no callback.
	/// </summary>
	int type;

	public void SetOnEndDecomposition( OnEndDecomposition onEndDecomposition ){
		this.onEndDecomposition = onEndDecomposition;
	}

	public void SetOnEndMake( OnEndMake onEndMake ){
		this.onEndMake = onEndMake;
	}

	/// <summary>
	/// Starts the item action progress.
	/// </summary>
	/// <param name="type">Type.(0: item decomposition, 1:make item)</param>
	public void StartActionProgress( int type ){
		this.type = type;

		if( type == 0 ){
			txt_description.text = Localization.Instance.Get("myroom_item_decompose_progress");
		} else if( type == 1 ){
			txt_description.text = Localization.Instance.Get("myroom_item_make_progress");
		}

		img_progress.fillAmount = 0;
		txt_progress.text = "0";
		gameObject.SetActive(true);

		anim_progress.Play ("ani_item_make_decomposition", 0, 0f);

		StartCoroutine ("TimerProgress");
		SoundManager.ins.PlaySoundMyroom ("FX_UI_Cogwheel");
	}

	public IEnumerator TimerProgress(){
		float t = 0;

		while(true){
			// Adds half of each frame's time, so the bar fills in about two seconds.
			t += Time.deltaTime * 0.5f;
			img_progress.fillAmount = t;

			// Truncates, so a fill of 0.995 shows 99%.
			int percent = (int)(img_progress.fillAmount * 100);
			txt_progress.text = percent + "%";

			yield return new WaitForSeconds (0.01f);
			if( percent >= 100 ){
				txt_progress.text = 100 + "%";
				if( type == 0 ){
					// Must be set beforehand, since invoking a null delegate throws.
					onEndDecomposition ();
				} else if( type == 1 ){
					onEndMake ();
				}

				StopCoroutine( "TimerProgress" );
				gameObject.SetActive(false);
				SoundManager.ins.StopSoundMyroom ("FX_UI_Cogwheel");
				SoundManager.ins.PlaySoundMyroom ("FX_UI_Dismantle");
				break;
			}
		}
	}

}
