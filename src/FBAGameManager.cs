using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using renrira;

/// <summary>
/// The three defending fish of a fishery attack. Only one of them is on the line at a time; it is
/// swapped for the next living one every changeTime seconds (sooner under the "target change time"
/// debuff), at once under the 30% hp debuff, and when it is beaten. The bars show each fish's hp.
/// The attack is won when all three are beaten.
/// </summary>
public class FBAGameManager : MonoBehaviour
{
	[HideInInspector]
	public Fish[] fBAFish = new Fish[3];
	[HideInInspector]
	public bool isChangeTimerPause;

	// One bar per fish, in the fish order.
	public Image[] img_fishIcon;
	public Image[] img_fishHp;
	public GameObject[] go_dead;
	public Image img_changeTimer;

	public float changeTime = 10f;

	GameManager gm;
	int currentIndex;

	/// <summary>
	/// Takes the battle fish GameManager built (same order as the seqs) and keeps them under this
	/// object; the seqs give each bar its fish picture.
	/// </summary>
	public void SetFBAFish(GameManager gm, string fishSeq0, string fishSeq1, string fishSeq2)
	{
		this.gm = gm;
		string[] seqs = new string[] { fishSeq0, fishSeq1, fishSeq2 };
		for (int i = 0; i < fBAFish.Length; i++)
		{
			fBAFish[i] = gm.fBAFishList[i];
			fBAFish[i].isDead = false;
			fBAFish[i].transform.parent = transform;
			img_fishIcon[i].sprite = ItemDatabase.Instance.GetAllBattleFishDictionary()[seqs[i]].GetFishImage();
			SetBar(i, 1f, false);
		}
		currentIndex = 0;
		isChangeTimerPause = false;
	}

	public int GetCurrentFBAFishIndex()
	{
		return currentIndex;
	}

	public int GetDeadFishCount()
	{
		int count = 0;
		for (int i = 0; i < fBAFish.Length; i++)
		{
			if (fBAFish[i] != null && fBAFish[i].isDead)
				count++;
		}
		return count;
	}

	/// <summary>
	/// The hp bar of the fish on the line, as a ratio of its starting hp.
	/// </summary>
	public void FBADmg(float hpRatio)
	{
		FBADmg(hpRatio, currentIndex);
	}

	public void FBADmg(float hpRatio, int index)
	{
		SetBar(index, hpRatio > 0f ? hpRatio : 0f, fBAFish[index].isDead);
	}

	/// <summary>
	/// The fish on the line is beaten. Returns true when it was the last one; otherwise the next
	/// living fish takes the line and the fight goes on.
	/// </summary>
	public bool SetFishDead()
	{
		fBAFish[currentIndex].isDead = true;
		SetBar(currentIndex, 0f, true);

		if (GetDeadFishCount() >= fBAFish.Length)
			return true;

		ChangeFish();
		return false;
	}

	/// <summary>
	/// The "changes below 30% hp" debuff: the next living fish takes the line now.
	/// </summary>
	public void SetNextFishDebuff()
	{
		ChangeFish();
	}

	/// <summary>
	/// Starts the swap timer once the fight is on.
	/// </summary>
	public void StartFBAFighting()
	{
		StopCoroutine("IEnum_ChangeTimer");
		StartCoroutine("IEnum_ChangeTimer");
	}

	IEnumerator IEnum_ChangeTimer()
	{
		float t = 0f;
		while (gm.state == GameManager.State.Fighting)
		{
			if (!isChangeTimerPause)
				t += Time.deltaTime;

			// The change-time debuff (type 2) brings the swap forward by 30%.
			float time = changeTime;
			if (gm.poManager.dicDeBuff.ContainsKey(2) && gm.poManager.dicDeBuff[2].isDeBuff)
				time *= 0.7f;

			img_changeTimer.fillAmount = 1f - t / time;
			if (t >= time)
			{
				t = 0f;
				ChangeFish();
			}
			yield return null;
		}
	}

	void SetBar(int index, float hpRatio, bool isDead)
	{
		img_fishHp[index].fillAmount = hpRatio;
		go_dead[index].SetActive(isDead);
	}

	// The next living fish after the current one takes the line where the current one was.
	void ChangeFish()
	{
		for (int step = 1; step <= fBAFish.Length; step++)
		{
			int next = (currentIndex + step) % fBAFish.Length;
			if (fBAFish[next].isDead)
				continue;
			if (next == currentIndex)
				return;

			currentIndex = next;
			Fish fish = fBAFish[next];
			gm.fishSwapHelper.SwapActiveFish(fish);
			gm.fish = fish;
			gm.fishOption = FishOptionManager.Instance.GetFBAFishOptionList[next];
			gm.poManager.fish = fish;
			gm.poManager.fishMaxHP = fish.hpInit;
			return;
		}
	}
}
