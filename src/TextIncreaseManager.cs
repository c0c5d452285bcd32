/*
 * Animates a Text counting up to a number over a given duration. SetTextIncrease counts from
 * startValue to target as whole numbers. SetTextIncreaseDot counts from 0 to target divided by
 * 10^dot and shows two decimals. Each public method records its format options in the shared
 * fields below and starts a coroutine; nothing cancels an earlier animation on the same Text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextIncreaseManager : MonoBehaviour
{
	//singleton
	private static TextIncreaseManager instance;
	/// <summary>
	/// Finds or creates the component. A created GameObject is not kept across scene loads, so a
	/// scene change ends its running coroutines.
	/// </summary>
	public static TextIncreaseManager Instance
	{
		get
		{
			if (!instance)
			{
				instance = FindObjectOfType(typeof (TextIncreaseManager)) as TextIncreaseManager;
				if (!instance)
				{
					GameObject gobj = new GameObject ();
					gobj.name = "TextIncreaseManager";
					instance = gobj.AddComponent<TextIncreaseManager> () as TextIncreaseManager;
				}
			}
			return instance;
		}
	}

	/// <summary>
	/// These fields hold the settings of the latest call; each animation copies them when it
	/// starts, so a later call does not change the format of one already counting.
	/// </summary>
	private bool isFishResult;
	private bool isFormat;
	private string format;

	/// <summary>
	/// A non-empty format is passed to string.Format and receives the N0 number as {0}. For
	/// example, "x{0}" with 1200 shows "x1,200" in a culture that groups with ','. An empty format
	/// shows the bare number.
	/// </summary>
	public void SetTextIncrease(Text text, float startValue=0, float target=0, float duration=1, bool isScaleAnim = false, string format="")
	{
		if(format.Length>0)
		{
			isFormat = true;
			this.format = format;
		}
		else
		{
			isFormat = false;
		}
		StartCoroutine(Increase(text, startValue, target, duration, isScaleAnim));
	}
	
	IEnumerator Increase(Text text, float startValue, float target, float duration, bool isScaleAnim = false)
	{
		bool isFormat = this.isFormat;
		string format = this.format;
		float t = 0;
		float scaleT = 0;
		while (true)
		{
			// t is normalized time: with duration 2 it reaches 1 after two seconds. A duration of
			// 0 with a nonzero frame time makes t infinite on the first frame, so the text jumps
			// straight to target.
			t += Time.deltaTime / duration;
			if(t > 1)
			{
				break;
			}


			if(isFormat)
            {
                text.text = string.Format(format, Mathf.Lerp(startValue, target, t).ToString("N0"));
            }
            else
            {
                text.text = Mathf.Lerp(startValue, target, t).ToString("N0");
            }

			// The pulse switches between fixed scales rather than easing. Lerp(1, 1.2, 0.1) is
			// 1.02 while scaleT is below 0.1; then Lerp(1.2, 1, 0.1) is 1.18 until scaleT passes
			// 0.2 and restarts. Each phase lasts about a tenth of duration.
			if(isScaleAnim)
			{
				float scale = 0;
				scaleT += Time.deltaTime / duration;
				if(scaleT < 0.1f)
				{
					scale = Mathf.Lerp(1, 1.2f, 0.1f);
				}
				else
				{
					scale = Mathf.Lerp(1.2f, 1, 0.1f);
					if(scaleT > 0.2f)
					{
						scaleT = 0;
					}
				}
				text.gameObject.transform.localScale = new Vector3(scale, scale, scale);
			}
			yield return null;
		}
		
		// Writes the exact target after the loop, since the last interpolated frame stops short of
		// t = 1, and returns the scale to one.
		if(isFormat)
        {
            text.text = string.Format(format, target.ToString("N0"));
        }
        else
        {
            text.text = target.ToString("N0");
        }
		if(isScaleAnim)
		{
			text.gameObject.transform.localScale = Vector3.one;
		}
		yield return null;
	}
	
	/// <summary>
	/// Shows target / 10^dot with two decimals, so target 12345 with dot 2 counts up to "123.45";
	/// counting always starts at 0. With isFishResult, the format receives the whole part as {0}
	/// and the decimals as {1}. lastScale sets the final x and y scale.
	/// </summary>
	public void SetTextIncreaseDot(Text text, float target , int dot = 0, float duration=1, string format="", bool isFishResult = false, float lastScale = 1)
	{
		if(format.Length>0)
		{
			isFormat = true;
			this.format = format;
		}
		else
		{
			isFormat = false;
		}
		
		this.isFishResult = isFishResult;
		
		StartCoroutine(IncreaseDot(text, target, dot, duration, lastScale));
	}
	
	

    IEnumerator IncreaseDot(Text text, float target, int dot, float duration, float lastScale, bool isScaleAnim = false)
    {
        bool isFormat = this.isFormat;
        string format = this.format;
        bool isFishResult = this.isFishResult;
        float t = 0;
        // A dot of 0 gives a divisor of 1, so the value is shown unscaled.
        float dotValue = Mathf.Pow(10, dot);
        float scaleT = 0;

        while (true)
        {
            t += Time.deltaTime / duration;
            if (t > 1)
            {
                break;
            }

            if (isFormat)
            {
                if (isFishResult)
                {
                    // Splits the N2 text at '.'. For example, 1234.5 formats as "1,234.50" in a
                    // culture with ',' grouping and '.' decimals, giving "1,234" and "50".
                    string val = (Mathf.Lerp(0, target, t) / dotValue).ToString("N2");
                    string[] valArr = val.Split('.');

                    text.text = string.Format(format, valArr[0], valArr[1]);
                }
                else
                {
                    text.text = string.Format(format, (Mathf.Lerp(0, target, t) / dotValue).ToString("N2"));
                }
            }
            else
            {
                text.text = (Mathf.Lerp(0, target, t) / dotValue).ToString("N2");
            }

            if (isScaleAnim)
            {
                float scale = 0;
                scaleT += Time.deltaTime / duration;
                if (scaleT < 0.1f)
                {
                    scale = Mathf.Lerp(1, 1.2f, 0.1f);
                }
                else
                {
                    scale = Mathf.Lerp(1.2f, 1, 0.1f);
                    if (scaleT > 0.2f)
                    {
                        scaleT = 0;
                    }
                }
                text.gameObject.transform.localScale = new Vector3(scale, scale, scale);
            }

            yield return null;
        }


        if (isFormat)
        {
            if (isFishResult)
            {
                string val = (target / dotValue).ToString("N2");
                string[] valArr = val.Split('.');

                text.text = string.Format(format, valArr[0], valArr[1]);
            }
            else
            {
                text.text = string.Format(format, (target / dotValue).ToString("N2"));
            }
        }
        else
        {
            text.text = (target / dotValue).ToString("N2");
        }

        // A lastScale of 1 restores a uniform scale of one; any other value scales x and y only
        // and leaves z at 1.
        if (lastScale == 1)
        {
            text.gameObject.transform.localScale = Vector3.one;
        }
        else
        {
            text.gameObject.transform.localScale = new Vector3(lastScale, lastScale, 1);
        }
        yield return null;
    }
}
