using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using renrira;

/// <summary>
/// Runs the fight once a fish is hooked: the line tension and the fish's run, the player's damage,
/// the timed targets (dummies) on the tension gauge with the buffs, debuffs, combo and special
/// attacks they give, the fish's own skills (FishEvent*), the fever and the jump mini-game, and how
/// the fight ends.
///
/// The line: holding the reel (GameManager.polePullFactorTarget above 0) raises the tension by
/// tensionUpValue and reels the fish in by deltaZUpValue, per second; letting go lowers the tension
/// by tensionDownValue and lets the fish run by deltaZDownValue. A fish skill in progress changes
/// these for one frame by adding its own values to tensions_onPull/onRelease and
/// deltaZs_onPull/onRelease; the values of a frame are averaged. The line snaps after a second at
/// full tension, the fish gets away after two seconds of slack line or when it runs past the line
/// length, and a fish whose hp is gone is landed once it is reeled in to the boat.
///
/// The counts (combo, targets, buffs, debuffs, fight time) end up in GameManager's result data and
/// in the fishing update sent to the server.
/// </summary>
public class PoGameManager : MonoBehaviour
{
	[HideInInspector]
	public GameManager m;
	[HideInInspector]
	public Fish fish;
	[HideInInspector]
	public float fishMaxHP;

	// Line: per-second values worked out from the fish against the player.
	[HideInInspector]
	public float tensionUpValue;
	[HideInInspector]
	public float tensionDownValue;
	[HideInInspector]
	public float deltaZUpValue;
	[HideInInspector]
	public float deltaZDownValue;
	[HideInInspector]
	public List<float> tensions_onPull = new List<float>();
	[HideInInspector]
	public List<float> tensions_onRelease = new List<float>();
	[HideInInspector]
	public List<float> deltaZs_onPull = new List<float>();
	[HideInInspector]
	public List<float> deltaZs_onRelease = new List<float>();

	// The line length in metres, and how much of it the fish may take (lowered by the flee
	// debuff); startValue and targetValue are the two ends of the shown change.
	[HideInInspector]
	public float lineLength;
	[HideInInspector]
	public int targetLineLength;
	[HideInInspector]
	public int startValue;
	[HideInInspector]
	public int targetValue;
	[HideInInspector]
	public bool isFlee;

	// Damage of the next hit, read by GameManager when a hit leaves the rod.
	[HideInInspector]
	public float dmg;
	[HideInInspector]
	public bool isCri;
	[HideInInspector]
	public float attackInterval = 0.35f;
	[HideInInspector]
	public float lightningDmg;

	[HideInInspector]
	public int currentCombo;
	[HideInInspector]
	public float maxCombo;

	[HideInInspector]
	public bool isFeverReady;
	[HideInInspector]
	public bool isFightingEnd;
	[HideInInspector]
	public bool isTugAnim;

	[HideInInspector]
	public Dictionary<int, GameBuff> dicBuff = new Dictionary<int, GameBuff>();
	[HideInInspector]
	public Dictionary<int, GameDeBuff> dicDeBuff = new Dictionary<int, GameDeBuff>();
	public Transform tr_gridBuff;

	// Fish skills in progress.
	[HideInInspector]
	public List<FishEvent> eventList = new List<FishEvent>();

	// Skill banners: fish skills on the left, the player's rod skills on the right.
	public Transform skillRoot;
	public Transform fishSkillRoot;
	public Transform goodSkillRoot;
	public SkillEffectManager[] fishSkillEffectManagers = new SkillEffectManager[0];
	public SkillEffectManager[] goodSkillEffectManagers = new SkillEffectManager[0];
	public Animator anim_goodSkillMsg;
	public Text txt_goodSkillMsg;

	const float TENSION_BREAK_TIME = 1f;
	const float SLACK_ESCAPE_TIME = 2f;
	const float TENSION_HIGH = 0.85f;
	const float TENSION_LOW = 0.15f;
	const float FEVER_TIME = 5f;
	// Tension distance from a target's mark for a perfect, good and ok hit.
	const float DUMMY_PERFECT = 0.04f;
	const float DUMMY_GOOD = 0.08f;
	const float DUMMY_OK = 0.13f;
	// Size of the shrinking smite circle, from its start to where the chance is gone.
	const float SMITE_CIRCLE_START = 600f;
	const float SMITE_CIRCLE_END = 100f;
	const float SMITE_TIME = 1.2f;

	float[] dummyTension = new float[0];
	bool isDummyPause;
	float attackT;
	float tornadoDmg;
	float feverDmg;
	float eventGauge;
	float eventGaugeMax = 1f;
	bool isJumpHp1Done;
	bool isJumpHp2Done;
	bool isSmiteDone;
	bool isDangerLine;
	SpecialBuff smiteBuff;

	/// <summary>
	/// Called once per scene: keeps the manager and makes the buff and debuff marks, eight buffs and
	/// seven debuffs in a fishery attack, six and two otherwise. Buff 5 is the tornado.
	/// </summary>
	public void SetGameManager(GameManager gm)
	{
		m = gm;
		bool isFBA = m.isBattleMode;
		int buffTypes = isFBA ? 8 : 6;
		int debuffTypes = isFBA ? 7 : 2;

		dicBuff.Clear();
		for (int i = 0; i < buffTypes; i++)
		{
			GameBuff buff = MakeMark<GameBuff>("GameBuffDeBuff/GameBuff");
			buff.SetBuffType(i, this, isFBA);
			dicBuff.Add(i, buff);
		}

		dicDeBuff.Clear();
		for (int i = 0; i < debuffTypes; i++)
		{
			GameDeBuff deBuff = MakeMark<GameDeBuff>("GameBuffDeBuff/GameDeBuff");
			deBuff.SetDeBuffType(i, this, isFBA);
			dicDeBuff.Add(i, deBuff);
		}

		dummyTension = new float[m.ui.dummy.Length];
	}

	// One mark from its Resources prefab, kept beside the buff grid until it is shown.
	T MakeMark<T>(string path) where T : Component
	{
		GameObject go = Instantiate(Resources.Load<GameObject>(path));
		go.transform.SetParent(tr_gridBuff.parent);
		return go.GetComponent<T>();
	}

	/// <summary>
	/// Readies a new fight with the current fish: no combo, no fever, the full line, and the line
	/// values for this fish.
	/// </summary>
	public void PoGMStart()
	{
		currentCombo = 0;
		maxCombo = 0;
		isFeverReady = false;
		isFightingEnd = false;
		isTugAnim = false;
		isFlee = false;
		isDummyPause = false;
		isJumpHp1Done = false;
		isJumpHp2Done = false;
		isDangerLine = false;
		lightningDmg = 0f;
		dmg = 0f;
		isCri = false;
		attackT = 0f;
		eventGauge = 0f;
		tensions_onPull.Clear();
		tensions_onRelease.Clear();
		deltaZs_onPull.Clear();
		deltaZs_onRelease.Clear();
		eventList.Clear();

		SetLine();
		if (fish != null)
			SetLineValues();
	}

	/// <summary>
	/// Refreshes the player's side after equipment may have changed: line length and hit speed.
	/// </summary>
	public void SetInFo()
	{
		SetLine();
		attackInterval = GetAttackInterval();
		if (fish != null)
			SetLineValues();
	}

	/// <summary>
	/// The fever: every hit of the fever adds 2% of the fish's hp; the exciting gauge fills when
	/// the hits add up to 30% of it.
	/// </summary>
	public void SetFeverDmg()
	{
		feverDmg = fishMaxHP * 0.02f;
		eventGaugeMax = fishMaxHP * 0.3f;
		if (eventGaugeMax <= 0f)
			eventGaugeMax = 1f;
		eventGauge = 0f;
		m.ui.img_excitingSlide.fillAmount = 0f;
	}

	void SetLine()
	{
		// Like the gauge, a missing line counts as 70 m.
		lineLength = UserInfo.Instance().getFishingLineLength();
		if (lineLength <= 0)
			lineLength = 70;
		targetLineLength = (int)lineLength;
		startValue = targetLineLength;
		targetValue = targetLineLength;
	}

	// The stronger the fish against the player's strength, the faster the tension climbs and the
	// slower the reel wins line; a fast fish runs harder when the reel is let go.
	void SetLineValues()
	{
		float str = UserInfo.Instance().getStr();
		if (str < 1f)
			str = 1f;
		float power = fish.power < 1f ? 1f : fish.power;
		float ratio = power / (power + str);

		tensionUpValue = 0.15f + 0.35f * ratio;
		tensionDownValue = 0.25f + 0.2f * (1f - ratio);
		deltaZUpValue = (2f + 4f * (1f - ratio)) * (1f + UserInfo.Instance().getReelSpeed() / 100f) * (1f + UserInfo.Instance().GetPull() / 100f);
		deltaZDownValue = 1.5f + fish.speed * 0.05f;

		if (m.bossUI.isBossFleeUp || m.isBigFishFleeUp)
			deltaZDownValue *= 1.3f;
	}

	float GetAttackInterval()
	{
		float interval = 0.35f / (1f + UserInfo.Instance().getReelSpeed() / 100f);
		// An active reel-speed rod skill leaves this fraction of the wait.
		if (m.poleSkillManager.reelSpinPercent > 0f)
			interval *= m.poleSkillManager.reelSpinPercent;
		return interval;
	}

	/// <summary>
	/// The fight itself; GameManager waits for it to end.
	/// </summary>
	public IEnumerator IEnum_updateFighting()
	{
		FishingControl fishing = m.fishing;
		float breakT = 0f;
		float slackT = 0f;
		float eventT = 0f;
		float nextEventT = Random.Range(6f, 12f);
		bool wasPull = false;
		Stage stage = FindObjectOfType<Stage>();

		isFightingEnd = false;
		UpdateAttack(true);

		while (true)
		{
			if (m.state != GameManager.State.Fighting)
				yield break;

			float dt = Time.deltaTime;
			bool isPull = m.polePullFactorTarget > 0f;

			m.poleSkillManager.OnFishing();
			m.poleSkillManager.OnHpAttakUp();
			m.poleSkillManager.OnFlee();
			if (isPull)
				m.RealTouchVibration(true);
			m.isOnTouchFever = m.isOnFever && isPull;
			if (isPull && !wasPull)
				attackT = attackInterval;
			wasPull = isPull;
			UpdateAttack(false);

			// The line holds still while a jump, a smite or a tornado has the fish.
			if (m.isOnJumpEvent || m.isOnExtreme || m.isTornadoStart)
			{
				fishing.deltaDistZ = 0f;
				ClearLineLists();
				yield return null;
				continue;
			}

			UpdateLine(fishing, isPull, dt);
			UpdateTensionUI(fishing);
			UpdateDummyMarks(fishing);
			CheckTutorial(fishing);

			if (fishing.tension >= 1f)
				breakT += dt;
			else
				breakT = 0f;
			if (fishing.tension <= 0f)
				slackT += dt;
			else
				slackT = 0f;

			float dist = GetDistance();
			if (breakT >= TENSION_BREAK_TIME || slackT >= SLACK_ESCAPE_TIME || dist > targetLineLength)
			{
				yield return StartCoroutine(FishingFail());
				yield break;
			}
			if (m.isFishGroggy && (m.stageInfo.isBoss || dist <= GetGoalDistance()))
			{
				yield return StartCoroutine(FishingSuccess());
				yield break;
			}

			if (!m.isFishGroggy && !Statics.IsTutorial())
			{
				// A fish skill every 6 to 12 seconds, one at a time.
				if (!m.isOnFishEvent && eventList.Count == 0)
				{
					eventT += dt;
					if (eventT >= nextEventT)
					{
						eventT = 0f;
						nextEventT = Random.Range(6f, 12f);
						CastFishEvent(stage);
					}
				}
				// The jump mini-game comes when the fish drops below 2/3 and again below 1/3 of
				// its hp; not for bosses.
				if (!m.stageInfo.isBoss && fishMaxHP > 0f)
				{
					float hp = fish.hp / fishMaxHP;
					if (!isJumpHp1Done && hp < 0.66f)
					{
						isJumpHp1Done = true;
						StartJumpEvent();
					}
					else if (!isJumpHp2Done && hp < 0.33f)
					{
						isJumpHp2Done = true;
						StartJumpEvent();
					}
				}
			}
			if (!m.isOnFishEvent)
				m.ui.go_caution.SetActive(false);

			yield return null;
		}
	}

	void UpdateLine(FishingControl fishing, bool isPull, float dt)
	{
		float tensionDelta;
		float zDelta;
		if (isPull)
		{
			if (tensions_onPull.Count == 0)
				tensions_onPull.Add(tensionUpValue);
			if (deltaZs_onPull.Count == 0)
				deltaZs_onPull.Add(deltaZUpValue);
			tensionDelta = Average(tensions_onPull);
			zDelta = -Average(deltaZs_onPull);
		}
		else
		{
			if (tensions_onRelease.Count == 0)
				tensions_onRelease.Add(tensionDownValue);
			if (deltaZs_onRelease.Count == 0)
				deltaZs_onRelease.Add(deltaZDownValue);
			tensionDelta = -Average(tensions_onRelease);
			zDelta = Average(deltaZs_onRelease);
		}
		ClearLineLists();

		// A stunned fish does not run.
		if (!isPull && m.poleSkillManager.isMess)
			zDelta = 0f;
		// In the fever the reel wins line twice as fast without raising the tension.
		if (m.isOnFever && isPull)
		{
			tensionDelta = 0f;
			zDelta = -deltaZUpValue * 2f;
		}
		// A beaten fish no longer fights: the tension settles to the middle and the reel brings
		// it in.
		if (m.isFishGroggy)
		{
			tensionDelta = 0.5f - fishing.tension;
			zDelta = isPull ? -deltaZUpValue * 1.5f : 0f;
		}
		// A fish with hp left will not come right up to the boat.
		else if (zDelta < 0f && GetDistance() <= GetGoalDistance() + 1f)
		{
			zDelta = 0f;
		}

		fishing.tension = Mathf.Clamp(fishing.tension + tensionDelta * dt, 0f, 1f);
		fishing.deltaDistZ = zDelta;
	}

	void ClearLineLists()
	{
		tensions_onPull.Clear();
		tensions_onRelease.Clear();
		deltaZs_onPull.Clear();
		deltaZs_onRelease.Clear();
	}

	static float Average(List<float> values)
	{
		float sum = 0f;
		for (int i = 0; i < values.Count; i++)
			sum += values[i];
		return sum / values.Count;
	}

	// Metres shown on the gauge for the fish's place on z.
	float GetDistance()
	{
		float z = m.fishing.fishFloat.position.z;
		return z * m.fishDistRatio * RenriraHelper.GetDistZToDisplay(z);
	}

	// The distance at which the gauge reads 0, so the fish is at the boat.
	float GetGoalDistance()
	{
		return UserInfo.Instance().selectCharacter == 1 ? 28f : 26f;
	}

	/// <summary>
	/// Works out the next hit once per hit interval, so each hit rolls its critical and its rod
	/// skill chance once.
	/// </summary>
	void UpdateAttack(bool isNow)
	{
		attackT += Time.deltaTime;
		if (!isNow && attackT < attackInterval)
			return;
		attackT = 0f;
		attackInterval = GetAttackInterval();

		UserInfo user = UserInfo.Instance();
		PoleSkillManager pole = m.poleSkillManager;

		float atk = user.getAtk() + pole.OnAttack() + pole.atkUpValue2;
		if (IsBuff(1))
			atk *= 1.2f;
		if (m.bossUI.isBossAtkDown || m.isBigFishAtkDown)
			atk *= 0.9f;

		float critical = user.getCritical() + m.castingBuffCri + pole.criticalPercent;
		if (IsBuff(0))
			critical += 20f;
		if (m.bossUI.isBossCriDown || m.isBigFishCriDown)
			critical *= 0.5f;
		isCri = Random.Range(0f, 100f) < critical;

		// Defence takes its share: 100 defence halves the hit.
		float defence = fish.defence < 0f ? 0f : fish.defence;
		float hit = atk * 100f / (100f + defence);
		if (isCri)
		{
			float criticalDamage = user.getCriticalDamage() + pole.criticalDmgPercent;
			if (IsBuff(2))
				criticalDamage += 50f;
			hit *= criticalDamage / 100f;
		}
		if (!m.bossUI.isBossAddDmgImmune && !m.isBigFishAddDmgImmune)
			hit += user.getAddDamage() * (IsBuff(3) ? 1.5f : 1f);
		if (IsBuff(4))
			hit *= 1.2f;
		if (m.bossUI.isBossDmgDown || m.isBigFishDmgDown)
			hit *= 0.8f;
		if (m.isOnFever)
			hit += feverDmg;

		// While the tornado blows, every hit is a tornado hit.
		if (IsBuff(5))
		{
			hit = tornadoDmg;
			isCri = false;
		}
		dmg = hit < 1f ? 1f : hit;
	}

	bool IsBuff(int type)
	{
		return dicBuff.ContainsKey(type) && dicBuff[type].isBuff;
	}

	void UpdateTensionUI(FishingControl fishing)
	{
		m.ui.img_tensionSlide.fillAmount = fishing.tension;
		RectTransform arrow = m.ui.img_tensionArrow.rectTransform;
		arrow.anchoredPosition = new Vector2(TensionToX(fishing.tension), arrow.anchoredPosition.y);

		bool isHigh = fishing.tension >= TENSION_HIGH;
		m.ui.go_tensionHigh.SetActive(isHigh);
		m.ui.go_tensionLow.SetActive(fishing.tension <= TENSION_LOW);
		if (isHigh && !isDangerLine)
		{
			m.ui.anim_dangerLine.Play("danger_line", 0, 0f);
			m.PlaySound(m.sound.tensionCaution);
		}
		else if (!isHigh && isDangerLine)
		{
			m.ui.anim_dangerLine.Play("empty");
		}
		isDangerLine = isHigh;
	}

	// Place on the tension gauge of a tension: 0 at the left end, 1 at the right end.
	float TensionToX(float tension)
	{
		float width = m.ui.img_tensionSlide.rectTransform.rect.width;
		return (tension - 0.5f) * width;
	}

	// A target lights its centre while the tension is on its mark.
	void UpdateDummyMarks(FishingControl fishing)
	{
		for (int i = 0; i < m.ui.dummy.Length; i++)
		{
			GameManager.Dummy dummy = m.ui.dummy[i];
			if (!dummy.isShow)
				continue;
			dummy.go_dummyCenterOn.SetActive(System.Math.Abs(fishing.tension - dummyTension[i]) < DUMMY_PERFECT);
		}
	}

	// The steps of the first fishing tutorial that wait for the tension.
	void CheckTutorial(FishingControl fishing)
	{
		if (!Statics.IsTutorial() || m.tutorialManager.GetTutorialType() != TutorialManager.TUTORIAL_TYPE.NORMAL_FISHING)
			return;
		TutorialManager.NORMAL_FISHING_TUTORIAL_STEP step = m.tutorialManager.GetNormalFishingTutorialStep();
		if ((step == TutorialManager.NORMAL_FISHING_TUTORIAL_STEP.TOUCH_REEL_TENSION_HIGH
			|| step == TutorialManager.NORMAL_FISHING_TUTORIAL_STEP.TENSION_HIGH_TUTORIAL) && fishing.tension >= 0.75f)
		{
			m.tutorialManager.SetNormalFishingTutorialNextStep();
		}
		else if (step == TutorialManager.NORMAL_FISHING_TUTORIAL_STEP.TENSION_LOW_TUTORIAL && fishing.tension <= 0.25f)
		{
			m.tutorialManager.SetNormalFishingTutorialNextStep();
		}
		else if (step == TutorialManager.NORMAL_FISHING_TUTORIAL_STEP.BUFF_TUTORIAL)
		{
			// The tutorial's target is reached once the tension sits on its mark (its centre lights);
			// the next steps explain it and then hit it.
			for (int i = 0; i < m.ui.dummy.Length; i++)
			{
				if (m.ui.dummy[i].isShow && m.ui.dummy[i].go_dummyCenterOn.activeSelf)
				{
					m.tutorialManager.SetNormalFishingTutorialNextStep();
					break;
				}
			}
		}
	}

	#region End of the fight
	IEnumerator FishingSuccess()
	{
		EndFight(true);

		// A beaten boss is not landed: its boxes are counted once the last one has dropped.
		if (m.stageInfo.isBoss)
		{
			yield return new WaitForSeconds(1.5f);
			m.BossFail();
			yield break;
		}

		m.state = GameManager.State.Catching;
		m.fishing.state = FishingControl.State.LandingStart;
		m.gameAnim.Play("ani_fishLanding");
		m.ui.cg_tension.gameObject.SetActive(false);
		m.GetMoveParticle().Stop();
		yield return new WaitForSeconds(1f);

		m.fishing.state = FishingControl.State.LandingEnd;
		if (m.isBattleMode)
		{
			m.state = GameManager.State.Success;
			m.RequestFBAEnd(1, m.fBAGameManager.GetDeadFishCount());
			yield break;
		}

		// The landing shot by the size of the fish, then the touches on the landed fish.
		m.weatherManager.ResultWaveHigh();
		if (fish.size < 3000)
			m.gameAnim.CrossFade("ani_result_a", 0.1f);
		else if (fish.size < 8000)
			m.gameAnim.CrossFade("ani_result", 0.1f);
		else if (fish.size < 20000)
			m.gameAnim.CrossFade("ani_result_b", 0.1f);
		else
			m.gameAnim.CrossFade("ani_result_c", 0.1f);
		m.StartCoroutine("IEnum_inputCheck");
		m.state = GameManager.State.Success;
	}

	IEnumerator FishingFail()
	{
		EndFight(false);
		m.isFail = true;

		if (m.stageInfo.isBoss)
		{
			m.state = GameManager.State.Fail;
			m.BossFail();
			yield break;
		}

		m.state = GameManager.State.Fail;
		m.fishing.state = FishingControl.State.EscapeStart;
		m.gameAnim.Play("ani_fishEscape");
		m.GetMoveParticle().Stop();
		m.PlaySound(m.sound.fishingFail);
		yield return new WaitForSeconds(1f);
		m.fishing.state = FishingControl.State.LandingEnd;
	}

	void EndFight(bool isCatch)
	{
		isFightingEnd = true;
		StopAllDummy(isCatch);
		StopCoroutine("IEnum_Fever");
		m.fishing.ForceStopFever();
		isFeverReady = false;
		isTugAnim = false;
		m.fishing.deltaDistZ = 0f;
		FishEvent[] running = eventList.ToArray();
		for (int i = 0; i < running.Length; i++)
			running[i].Cancel(this);
		m.fightingTime = (int)(System.DateTime.Now - m.startTime).TotalSeconds;
	}
	#endregion

	#region Fish skills
	// Picks one of the stage's fish skills (any kind when the stage has none); some rod skills
	// stop a jump, a heal or a dive before it starts.
	void CastFishEvent(Stage stage)
	{
		Fish.Event ev;
		if (stage != null && stage.eventList != null && stage.eventList.Count > 0)
			ev = stage.GetRandomFishEvent();
		else
			ev = new Fish.Event { type = (Fish.Event.Type)Random.Range(1, 9), duraiton = 3f };

		switch (ev.type)
		{
			case Fish.Event.Type.Jump:
				// Too close to the boat to leap.
				if (fish.tr.position.z < 6f || m.poleSkillManager.OnJump())
					return;
				break;
			case Fish.Event.Type.HpUp:
				if (m.poleSkillManager.OnHpRecovered())
					return;
				break;
			case Fish.Event.Type.Dive:
				if (m.poleSkillManager.OnDive())
					return;
				break;
		}

		FishEvent fishEvent = GetFishEvent(ev.type);
		if (fishEvent == null)
			return;

		fish.currentEvent.type = ev.type;
		fish.currentEvent.duraiton = ev.duraiton;
		fish.currentEvent.value = ev.value;
		fish.currentEvent.isCasted = true;
		m.isOnFishEvent = true;
		m.ui.go_caution.SetActive(true);
		m.PlaySound(m.sound.caution);
		StartCoroutine(fishEvent.IEnum_upadte(this));
	}

	// The skill's script, kept on this object.
	FishEvent GetFishEvent(Fish.Event.Type type)
	{
		switch (type)
		{
			case Fish.Event.Type.Jump: return Need<FishEventJump>();
			case Fish.Event.Type.Dive: return Need<FishEventDive>();
			case Fish.Event.Type.Flee: return Need<FishEventFlee>();
			case Fish.Event.Type.HpUp: return Need<FishEventHpUp>();
			case Fish.Event.Type.PowerUp: return Need<FishEventPowerUp>();
			case Fish.Event.Type.TensionDeltaUp: return Need<FishEventTensionDeltaUp>();
			case Fish.Event.Type.TensionDeltaDown: return Need<FishEventTensionDeltaDown>();
			case Fish.Event.Type.DistanceUp: return Need<FishEventDistanceUp>();
		}
		return null;
	}

	T Need<T>() where T : FishEvent
	{
		T fishEvent = GetComponent<T>();
		if (fishEvent == null)
			fishEvent = gameObject.AddComponent<T>();
		return fishEvent;
	}

	/// <summary>
	/// Called by the jump skill when the fish is back in the water: the fight goes on.
	/// </summary>
	public void CheckJumpFishState()
	{
		if (m.fishing.state == FishingControl.State.Jumping)
		{
			fish.rg.isKinematic = true;
			fish.rg.velocity = Vector3.zero;
			m.fishing.state = FishingControl.State.Fighting;
		}
		m.ui.go_caution.SetActive(false);
	}

	/// <summary>
	/// The flee debuff: the shown line length runs down from startValue to targetValue.
	/// </summary>
	IEnumerator IEnum_DebuffLine()
	{
		float t = 0f;
		while (t < 0.5f)
		{
			t += Time.deltaTime;
			int shown = (int)Mathf.Lerp(startValue, targetValue, t / 0.5f);
			m.ui.txt_fishDistMaxInfo.text = shown + "m";
			yield return null;
		}
		m.ui.txt_fishDistMaxInfo.text = targetValue + "m";
		isFlee = false;
	}
	#endregion

	#region Targets (dummies)
	/// <summary>
	/// Starts putting targets on the tension gauge for this fight.
	/// </summary>
	public void MakeCheckDummy()
	{
		isDummyPause = false;
		StopCoroutine("IEnum_MakeDummy");
		if (!Statics.IsTutorial())
			StartCoroutine("IEnum_MakeDummy");
	}

	IEnumerator IEnum_MakeDummy()
	{
		yield return new WaitForSeconds(1.5f);
		while (m.state == GameManager.State.Fighting && !m.isFishGroggy)
		{
			// Targets come faster as more are hit, down to about one a second.
			float speedUp = m.buffCount * 0.03f;
			if (speedUp > 0.8f)
				speedUp = 0.8f;
			float wait = Random.Range(1.5f, 3f) - speedUp;
			float t = 0f;
			while (t < wait)
			{
				if (!isDummyPause)
					t += Time.deltaTime;
				yield return null;
			}
			if (isDummyPause || m.isOnJumpEvent || m.isOnExtreme || m.isTornadoStart || m.isOnFever)
				continue;
			if (m.state != GameManager.State.Fighting || m.isFishGroggy)
				break;

			// One target in four is special while a special rod skill is ready.
			bool isSpecial = m.specialBuffList.Exists(x => x.isReady) && Random.Range(0, 4) == 0;
			ShowDummy(Random.Range(0.15f, 0.85f), isSpecial, false);
		}
	}

	// Puts a target on the first free slot at a tension; none when all slots are in use.
	void ShowDummy(float tension, bool isSpecial, bool isTutorial)
	{
		for (int i = 0; i < m.ui.dummy.Length; i++)
		{
			GameManager.Dummy dummy = m.ui.dummy[i];
			if (dummy.isShow)
				continue;
			dummyTension[i] = tension;
			RectTransform arrow = m.ui.img_tensionArrow.rectTransform;
			dummy.SetDummy(new Vector2(TensionToX(tension), arrow.anchoredPosition.y), isSpecial, m.buffCount, isTutorial);
			m.PlaySound(m.sound.dummyOn);
			return;
		}
	}

	/// <summary>
	/// Letting go of the reel: a target counts when the tension is on its mark.
	/// </summary>
	public void TouchCheckDummy()
	{
		CheckDummy(false);
	}

	/// <summary>
	/// Checks every target against the tension; isForce counts them all as perfect (tutorial).
	/// A hit target gives a buff, or its special attack, and raises the combo; a shielded target
	/// loses a shield instead.
	/// </summary>
	public void CheckDummy(bool isForce)
	{
		for (int i = 0; i < m.ui.dummy.Length; i++)
		{
			GameManager.Dummy dummy = m.ui.dummy[i];
			if (!dummy.isShow || (dummy.isPause && !isForce))
				continue;

			float diff = System.Math.Abs(m.fishing.tension - dummyTension[i]);
			int grade;
			if (isForce || diff < DUMMY_PERFECT)
				grade = 0;
			else if (diff < DUMMY_GOOD)
				grade = 1;
			else if (diff < DUMMY_OK)
				grade = 2;
			else
				continue;

			Vector2 pos = dummy.rect_dummy.anchoredPosition;
			PlayDummyGrade(grade, pos);

			if (dummy.isActiveBuff && dummy.shield > 0)
			{
				dummy.shield--;
				m.dummyDefence.CheckDefence(true);
				continue;
			}

			bool isSpecial = dummy.isActiveBuff;
			dummy.StopCountDown(true);
			m.ui.dummyBuffDebuffAni[i].Play(true, pos);

			currentCombo++;
			if (currentCombo > maxCombo)
				maxCombo = currentCombo;
			m.ui.txtCombo.text = currentCombo.ToString();
			m.ui.txtCombo01.text = currentCombo.ToString();
			m.ui.comboAnim.gameObject.SetActive(true);
			m.ui.comboAnim.Play("combo", 0, 0f);

			m.buffSuccessCount++;
			m.buffCount++;

			if (isSpecial)
				StartSpecialAttack();
			else
			{
				int type = Random.Range(0, 5);
				dicBuff[type].SetBuff(type);
			}
		}
	}

	void PlayDummyGrade(int grade, Vector2 pos)
	{
		RectTransform rect;
		Animator anim;
		if (grade == 0)
		{
			rect = m.ui.rect_dummyPerfectEf;
			anim = m.ui.anim_dummyPerfectEf;
		}
		else if (grade == 1)
		{
			rect = m.ui.rect_dummyGoodEf;
			anim = m.ui.anim_dummyGoodEf;
		}
		else
		{
			rect = m.ui.rect_dummyOkEf;
			anim = m.ui.anim_dummyOkEf;
		}
		rect.anchoredPosition = pos;
		anim.gameObject.SetActive(true);
		anim.Play("dummy_effect", 0, 0f);
	}

	/// <summary>
	/// Takes every target off the gauge and stops new ones. isSuccess false puts a missed special
	/// target's rod skill on cooldown, like a target that ran out.
	/// </summary>
	public void StopAllDummy(bool isSuccess = true)
	{
		StopCoroutine("IEnum_MakeDummy");
		for (int i = 0; i < m.ui.dummy.Length; i++)
		{
			if (m.ui.dummy[i].isShow)
				m.ui.dummy[i].StopCountDown(isSuccess);
		}
		m.dummyDefence.gameObject.SetActive(false);
	}

	/// <summary>
	/// Freezes or resumes the targets' timers and the making of new ones.
	/// </summary>
	public void PauseDummy(bool isPause)
	{
		isDummyPause = isPause;
		for (int i = 0; i < m.ui.dummy.Length; i++)
		{
			if (m.ui.dummy[i].isShow)
				m.ui.dummy[i].PauseCountDown(isPause);
		}
	}

	/// <summary>
	/// A target ran out: one of the two fishing debuffs (flee up, hp recovery) at random.
	/// </summary>
	public void SetDeBuff(Vector2 pos, bool isShow)
	{
		int type = Random.Range(0, 2);
		ShowDebuff(type, pos, isShow);
	}

	/// <summary>
	/// A target ran out in a fishery attack: one of the seven attack debuffs at random. The hp
	/// recovery of all fish (type 3) gives each living fish a tenth of its hp back.
	/// </summary>
	public void SetFBADeBuff(Vector2 pos, bool isShow)
	{
		int type = Random.Range(0, 7);
		if (type == 3)
		{
			for (int i = 0; i < m.fBAFishList.Count; i++)
			{
				Fish f = m.fBAFishList[i];
				if (f.isDead)
					continue;
				f.hp += f.hpInit * 0.1f;
				if (f.hp > f.hpInit)
					f.hp = f.hpInit;
				m.fBAGameManager.FBADmg(f.hp / f.hpInit, i);
			}
		}
		ShowDebuff(type, pos, isShow);
	}

	void ShowDebuff(int type, Vector2 pos, bool isShow)
	{
		if (isShow)
		{
			for (int i = 0; i < m.ui.dummy.Length; i++)
			{
				Vector2 at = m.ui.dummy[i].rect_dummy.anchoredPosition;
				if (at.x == pos.x && at.y == pos.y)
				{
					m.ui.dummyBuffDebuffAni[i].Play(false, pos);
					break;
				}
			}
		}
		m.PlaySound(m.sound.dummyMiss);
		dicDeBuff[type].SetDeBuff(type);
	}

	/// <summary>
	/// Tutorial: a target in the middle of the gauge that waits to be hit.
	/// </summary>
	public void TutorialMakeBuff()
	{
		ShowDummy(0.5f, false, true);
	}

	/// <summary>
	/// Tutorial: a debuff, as if a target in the middle had run out.
	/// </summary>
	public void TutorialMakeDebuff()
	{
		RectTransform arrow = m.ui.img_tensionArrow.rectTransform;
		SetDeBuff(new Vector2(TensionToX(0.5f), arrow.anchoredPosition.y), true);
	}

	/// <summary>
	/// Tutorial: a special target at the boss mark of the gauge that waits to be hit.
	/// </summary>
	public void TutorialMakeSpecialBuff()
	{
		ShowDummy(0.58f, true, true);
	}
	#endregion

	#region Special attacks
	// The first ready rod special skill fires and starts its cooldown.
	void StartSpecialAttack()
	{
		SpecialBuff special = m.specialBuffList.Find(x => x.isReady);
		if (special == null)
			return;
		special.StartCooldown();
		m.specialAtkCount++;

		switch (special.type)
		{
			case SpecialBuff.SPECIAL_TYPE.LIGHTNING:
				lightningDmg = special.GetLightningDmg();
				m.Lightning();
				break;
			case SpecialBuff.SPECIAL_TYPE.TORNADO:
				tornadoDmg = special.GetTorandoDmg();
				StopCoroutine("IEnum_Tornado");
				StartCoroutine("IEnum_Tornado");
				break;
			case SpecialBuff.SPECIAL_TYPE.SMITE:
				smiteBuff = special;
				StopCoroutine("IEnum_Smite");
				StartCoroutine("IEnum_Smite");
				break;
		}
	}

	// The tornado lasts as long as its buff; holding the reel fills its gauge, which ends it early
	// with a success.
	IEnumerator IEnum_Tornado()
	{
		dicBuff[5].SetBuff(5);
		m.ShowTournado();
		m.ui.tornadoDmg.ShowTornadoDmg();
		m.TournadoRobbery();
		yield return null;
		while (dicBuff[5].isBuff && m.isTornadoStart)
			yield return null;
		if (m.isTornadoStart)
		{
			m.isTornadoStart = false;
			m.StopTournado();
		}
		m.StopAddTournado();
		m.ui.tornadoDmg.EndTornadoDmg();
		m.isTornadoEnd = false;
	}

	// The smite: a circle shrinks and the reel press that judges it calls ExtremeAttack; no press
	// in time is a miss.
	IEnumerator IEnum_Smite()
	{
		isSmiteDone = false;
		m.isOnExtreme = true;
		m.isExtremeTouch = false;
		PauseDummy(true);
		m.tr_ExtremeFish.gameObject.SetActive(true);
		m.PlayExtremeAttackEffect();
		m.ReelClickAnim();

		RectTransform circle = m.specialAttackCircle.rectTransform;
		m.specialAttackCircle.gameObject.SetActive(true);
		float t = 0f;
		while (t < SMITE_TIME && !isSmiteDone)
		{
			t += Time.deltaTime;
			float size = Mathf.Lerp(SMITE_CIRCLE_START, SMITE_CIRCLE_END, t / SMITE_TIME);
			circle.sizeDelta = new Vector2(size, size);
			yield return null;
		}
		if (!isSmiteDone)
			ExtremeAttack(GameManager.SPECIAL_ATTACK_HIT_TYPE.MISS);
	}

	/// <summary>
	/// The smite lands: a perfect hit does half as much again as a normal one, a miss does the
	/// smaller miss damage.
	/// </summary>
	public void ExtremeAttack(GameManager.SPECIAL_ATTACK_HIT_TYPE hitType)
	{
		isSmiteDone = true;
		m.specialAttackHitType = hitType;
		m.specialAttackCircle.gameObject.SetActive(false);
		m.EndReelClickAnim();

		SpecialBuff special = smiteBuff;
		if (special == null)
			special = m.specialBuffList.Find(x => x.type == SpecialBuff.SPECIAL_TYPE.SMITE);

		float power = fish.power < 1f ? 1f : fish.power;
		float hit;
		if (special != null)
			hit = special.GetSmiteDmg(hitType != GameManager.SPECIAL_ATTACK_HIT_TYPE.MISS, power, UserInfo.Instance().equipRod.GetRangeDmg());
		else
			hit = UserInfo.Instance().getAtk() * 3f;
		if (hitType == GameManager.SPECIAL_ATTACK_HIT_TYPE.PERFECT)
			hit *= 1.5f;

		if (hitType == GameManager.SPECIAL_ATTACK_HIT_TYPE.MISS)
			m.PlaySound(m.sound.attackMiss);
		else
			m.PlaySpecialAttackParticle(hitType == GameManager.SPECIAL_ATTACK_HIT_TYPE.PERFECT ? 2 : 1);

		m.txt_smiteDmg.text = ((int)hit).ToString("n0");
		m.anim_smiteDmg.gameObject.SetActive(true);
		m.anim_smiteDmg.Play("Effect_Fishing_Rod_Special_Strike_Grade_Font", 0, 0f);
		ApplyDamage(hit);

		m.isOnExtreme = false;
		m.tr_ExtremeFish.gameObject.SetActive(false);
		PauseDummy(false);
		smiteBuff = null;
	}

	// Damage that does not travel down the line (smite): hp, bars and a beaten fish, as for a
	// normal hit.
	void ApplyDamage(float hit)
	{
		fish.hp -= hit;
		if (m.isBattleMode)
			m.fBAGameManager.FBADmg(fish.hp / fish.hpInit);
		if (fish.hp <= 0f)
		{
			if (!m.isBattleMode || m.fBAGameManager.SetFishDead())
			{
				m.isFishGroggy = true;
				StopAllDummy();
			}
		}
		else
		{
			AddEventValOnAttack(hit);
		}
	}
	#endregion

	#region Fever
	/// <summary>
	/// Damage done fills the exciting gauge; a full gauge starts the fever.
	/// </summary>
	public void AddEventValOnAttack(float hit)
	{
		if (isFeverReady || m.isOnFever || m.isFishGroggy)
			return;
		eventGauge += hit;
		m.eventVal = (int)eventGauge;
		m.ui.img_excitingSlide.fillAmount = eventGauge / eventGaugeMax;
		if (eventGauge >= eventGaugeMax)
		{
			isFeverReady = true;
			StartCoroutine("IEnum_Fever");
		}
	}

	// A second of build-up, then FEVER_TIME seconds in which the reel wins line fast and every
	// hit does feverDmg more.
	IEnumerator IEnum_Fever()
	{
		m.ui.go_ExcitingTime.SetActive(true);
		m.ui.anim_excitingTimeMaximum.Play("exciting_max", 0, 0f);
		m.PlaySound(m.sound.excitingGaugeFull);
		m.ui.animReelBtn.gameObject.SetActive(false);
		m.ui.go_feverMsg.SetActive(true);
		m.ui.anim_feverReady.Play("fever_ready", 0, 0f);
		yield return new WaitForSeconds(1f);

		m.isOnFever = true;
		isTugAnim = true;
		m.ui.go_feverGauge.SetActive(true);
		m.PlaySound(m.sound.feverStart);
		float t = FEVER_TIME;
		while (t > 0f && m.isOnFever && m.state == GameManager.State.Fighting)
		{
			t -= Time.deltaTime;
			m.ui.img_feverSlide.fillAmount = t / FEVER_TIME;
			yield return null;
		}

		m.fishing.ForceStopFever();
		isTugAnim = false;
		isFeverReady = false;
		eventGauge = 0f;
		m.eventVal = 0;
		m.ui.img_excitingSlide.fillAmount = 0f;
		m.ui.go_feverGauge.SetActive(false);
		m.ui.go_feverMsg.SetActive(false);
		m.ui.go_ExcitingTime.SetActive(false);
		m.PlaySound(m.sound.feverEnd);
	}
	#endregion

	#region Jump mini-game
	/// <summary>
	/// The fish leaps and must be subdued by dragging the reel in the shown direction within three
	/// seconds (no limit in the tutorial); a subdued fish takes strike damage.
	/// </summary>
	public void StartJumpEvent()
	{
		StopCoroutine("IEnum_JumpEvent");
		StartCoroutine("IEnum_JumpEvent");
	}

	IEnumerator IEnum_JumpEvent()
	{
		m.isOnJumpEvent = true;
		PauseDummy(true);
		if (m.isBattleMode)
			m.fBAGameManager.isChangeTimerPause = true;
		m.SetVisibleLine(false);
		m.ui.waterMove.SetActive(false);
		m.ui.cg_tension.alpha = 0f;

		int type = Random.Range(0, 3);
		m.tr_ExtremeFish.gameObject.SetActive(true);
		m.gameAnim.Play("ani_normal_jump_a" + (type + 1));
		m.SetJumpEvent(type);
		m.TutorialJumpStart();
		yield return new WaitForSeconds(0.5f);

		m.SetJumpDragEvent();
		m.TutorialJumpPause();

		float t = 0f;
		while (m.isJumpEvent1 || m.isJumpEvent2 || m.isJumpEvent3)
		{
			if (!Statics.IsTutorial())
			{
				t += Time.deltaTime;
				if (t > 3f)
					break;
			}
			yield return null;
		}

		if (m.isJumpEvent1 || m.isJumpEvent2 || m.isJumpEvent3)
		{
			m.TimeOverEndJumpEvent();
		}
		else
		{
			// The end of the subdue animation.
			yield return new WaitForSeconds(1f);
			m.EndSuccessJumpEvent();
		}
		m.tr_ExtremeFish.gameObject.SetActive(false);
	}
	#endregion
}
