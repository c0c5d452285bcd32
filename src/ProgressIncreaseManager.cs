/*
 * Animates UI Image fill amounts over time, either as one span from start to end or as a chain of
 * spans that also bumps a level number shown in a Text. Both public methods start a coroutine on
 * the found or created singleton and return at once, so several animations on the same Image can
 * overlap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProgressIncreaseManager : MonoBehaviour
{
	//singleton
	private static ProgressIncreaseManager instance;
	public static ProgressIncreaseManager Instance
	{
		get
		{
			if (!instance)
			{
				instance = FindObjectOfType(typeof (ProgressIncreaseManager)) as ProgressIncreaseManager;
				if (!instance)
				{
					GameObject gobj = new GameObject ();
					gobj.name = "ProgressIncreaseManager";
					instance = gobj.AddComponent<ProgressIncreaseManager> () as ProgressIncreaseManager;
				}
			}
			return instance;
		}
	}

	public void SetImageProgressIncrease(Image image, float start, float end, float duration = 1)
	{
		StartCoroutine(Increase(image, start, end, duration));
	}
	
	/// <summary>
	/// Duration is clamped to 0.3–1 s, so 2 becomes 1 and 0.1 becomes 0.3. t is normalized time,
	/// and the final assignment lands exactly on end even when the last frame overshoots.
	/// </summary>
	IEnumerator Increase(Image image, float start ,float end, float duration)
	{
		float t = 0;

		if(duration > 1)
		{
			duration = 1;
		}
		
		if(duration < 0.3)
		{
			duration = 0.3f;
		}
		
		while (true)
		{
			t += Time.deltaTime / duration;
			// Once the normalized time passes 1 the loop ends and the fill is set to end.
			if(t > 1)
			{
				break;
			}
			image.fillAmount = Mathf.Lerp(start, end, t);
			yield return null;
		}
		image.fillAmount = end;
		yield return null;
	}

	
	public void SetImageAndTextProgressIncrease(Image image, Text text ,int level , float start, List<float> end, float duration = 1)
	{
		
		StartCoroutine(IncreaseImageAndText(image, text, level, start, end, duration));
	}
	
	/// <summary>
	/// Each entry of end is both a fill target and that segment's duration in seconds. An entry of
	/// 1 raises level before its fill; an entry of 0 raises level, empties the bar and stops.
	/// Segments after the first start from 0. For example, level 3, start 0.4 and end [1, 0.5] fill
	/// 0.4→1 over 1 s showing 4, then 0→0.5 over 0.5 s.
	/// </summary>
	IEnumerator IncreaseImageAndText(Image image, Text text, int level, float start, List<float> end, float duration)
	{
		float t = 0;
		
		for(int i=0; i<end.Count; i++)
		{
			if(end[i] == 0)
			{
				level++;
				text.text = (level).ToString();
				image.fillAmount = 0;
				break;
			}
			if(end[i] == 1)
			{
				level++;
			}
			t = 0;
			
			if(i > 0)
			{
				start = 0;
			}
			
			while (true)
			{
				t += Time.deltaTime / end[i];
				if(t > 1)
				{
					break;
				}
				image.fillAmount = Mathf.Lerp(start, end[i], t);
				yield return null;
			}
			image.fillAmount = end[i];
			text.text = (level).ToString();
		}
		yield return null;
		
	}
}
