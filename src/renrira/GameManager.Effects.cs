/*
 * Runs the fishing scene's effects as GameManager coroutines and Invoke chains: water splash
 * animators, the casting gauge, jump slow-motion, camera turns, lightning, tornado and wind
 * particles, and water bursts placed at the fish. Lightning runs as a chain: Lightning, then
 * Cloud, then LightningEf after 1.3 s, ElectricShock after 0.21 s and LightningEnd after 1 s. Each
 * step is started by Invoke with the method's name, so renaming any of them silently breaks the
 * chain. Lightning, TournadoRobbery and SmiteRobbery share the robbery rules and write isRobbery,
 * which ElectricShock reads later. Damage steps subtract from fish.hp and, at zero, mark the fish
 * groggy, going through fBAGameManager in battle mode. Started coroutines are kept in fields such
 * as iEnumTournado and iEnumWind5 so the Stop methods can end them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using renrira;
using System;

namespace renrira
{
	public partial class GameManager : MonoBehaviour
	{
		/// <summary>
		/// Closes the page indexed by before (0 is my room, 1 and 2 the shop) and opens the one
		/// indexed by current: 1 opens the shop with SHOP_LOAD_SCENE_TYPE_HOOK and 2 with 0. Any
		/// other index closes or opens nothing.
		/// </summary>
		public void ShopMyRoomButtonDelegate(int before, int current)
		{
			switch (before)
			{
				case 0:
					scenePopupControllers.myRoomController.moveBack();
					break;
				case 1:
				case 2:
					shopController.moveBack();
					break;
			}
			switch (current)
			{
				case 0:
					scenePopupControllers.myRoomController.transform.parent.gameObject.SetActive(true);
					scenePopupControllers.myRoomController.ShowMyRoom(BackDelegate, false);
					break;
				case 1:
					showShop(ShopController.SHOP_LOAD_SCENE_TYPE_HOOK);
					break;
				case 2:
					showShop(0);
					break;
			}
		}

		/// <summary>
		/// Shows the water animator, plays its clip from the start and hides it once the clip's
		/// length has passed. The fixed-step wait lets the Animator enter the new state before its
		/// length is read. If the length still reads 0, it waits 0.1 s, reads again and waits the
		/// rest; with a 1.2 s clip that is 0.1 + 1.1 s.
		/// </summary>
		public IEnumerator IEnum_water01()
		{
			ui.aniWater01.gameObject.SetActive(true);
			ui.aniWater01.Play("f_water01", 0);
			yield return new WaitForFixedUpdate();
			if (ui.aniWater01.GetCurrentAnimatorStateInfo(0).length == 0)
			{
				yield return new WaitForSeconds(0.1f);
				yield return new WaitForSeconds(ui.aniWater01.GetCurrentAnimatorStateInfo(0).length - 0.1f);
			}
			else
				yield return new WaitForSeconds(ui.aniWater01.GetCurrentAnimatorStateInfo(0).length);
			ui.aniWater01.gameObject.SetActive(false);
			yield return null;
		}

		/// <summary>
		/// Same steps as IEnum_water01, for aniWater02 and clip f_water02.
		/// </summary>
		public IEnumerator IEnum_water02()
		{
			ui.aniWater02.gameObject.SetActive(true);
			ui.aniWater02.Play("f_water02", 0);
			yield return new WaitForFixedUpdate();
			if (ui.aniWater02.GetCurrentAnimatorStateInfo(0).length == 0)
			{
				yield return new WaitForSeconds(0.1f);
				yield return new WaitForSeconds(ui.aniWater02.GetCurrentAnimatorStateInfo(0).length - 0.1f);
			}
			else
				yield return new WaitForSeconds(ui.aniWater02.GetCurrentAnimatorStateInfo(0).length);
			ui.aniWater02.gameObject.SetActive(false);
			yield return null;
		}

		/// <summary>
		/// Same steps as IEnum_water01, for aniWater03 and clip f_water03.
		/// </summary>
		public IEnumerator IEnum_water03()
		{
			ui.aniWater03.gameObject.SetActive(true);
			ui.aniWater03.Play("f_water03", 0);
			yield return new WaitForFixedUpdate();
			if (ui.aniWater03.GetCurrentAnimatorStateInfo(0).length == 0)
			{
				yield return new WaitForSeconds(0.1f);
				yield return new WaitForSeconds(ui.aniWater03.GetCurrentAnimatorStateInfo(0).length - 0.1f);
			}
			else
				yield return new WaitForSeconds(ui.aniWater03.GetCurrentAnimatorStateInfo(0).length);
			ui.aniWater03.gameObject.SetActive(false);
			yield return null;
		}

		/// <summary>
		/// Bounces the casting gauge between 0 and 1 every frame until something stops the
		/// coroutine. It mirrors the value into both slide images and loops the pin sound on
		/// aSources[5].
		/// </summary>
		public IEnumerator IEnum_Casting()
		{
			ui.go_casting.SetActive(true);
			aSources[4].PlayOneShot(sound.castbar); //캐스팅바 사운드
			ui.img_castingLeftSlide.fillAmount = 0f;
			ui.img_castingRightSlide.fillAmount = 0f;
			float t = 0f;
			bool isUp = true;
			aSources[5].clip = sound.pinMove;
			aSources[5].loop = true;
			aSources[5].Play(); //게이지 바운스 사운드
			int count = 0;
			while (true)
			{
				if (isUp)
				{
					// Speed rises near the top: 1x up to 0.7, 1.1x above 0.7, 1.3x above 0.8 and
					// 1.5x above 0.9, the same going down. A full rise takes 0.7 + 0.1/1.1 +
					// 0.1/1.3 + 0.1/1.5, about 0.93 s.
					if (t > 0.9)
						t += Time.deltaTime * 1.5f;
					else if (t > 0.8)
						t += Time.deltaTime * 1.3f;
					else if (t > 0.7)
						t += Time.deltaTime * 1.1f;
					else
						t += Time.deltaTime;
				}
				else
				{
					if (t > 0.9)
						t -= Time.deltaTime * 1.5f;
					else if (t > 0.8)
						t -= Time.deltaTime * 1.3f;
					else if (t > 0.7)
						t -= Time.deltaTime * 1.1f;
					else
						t -= Time.deltaTime;
				}
				if (t > 1)
				{ //위로 올라갈때 1이되면 내려감 3번 반복후 캐스팅 바 취소
					t = 1.0f;
					isUp = false;
					ui.animCastingMax.Play("Casting_max_ani", 0, 0f);
					count++;
				}
				// Clamping at either end keeps fillAmount within 0..1 and turns the direction
				// around.
				if (t < 0f)
				{
					t = 0f;
					isUp = true;
				}
				ui.img_castingLeftSlide.fillAmount = t;
				ui.img_castingRightSlide.fillAmount = t;
				// count rises each time the top is reached, so the fourth top cancels the cast. In
				// the tutorial the gauge bounces on without limit.
				if (count == 4 && !Statics.IsTutorial())
				{
					CancelCasting();
					yield break;
				}
				yield return null;
			}
		}

		/// <summary>
		/// Sets isJump. Once the float rises above y 2.8, it sets isJumpHigh, shows the drag arrow
		/// chosen by ranNum (0 left, any other value right), tells reelEvent which drag to check
		/// and slows time to 0.1. t counts only while isJumpHigh is set and uses scaled deltaTime,
		/// so 0.7 s of game time is about 7 s of real time before normal speed returns. isJumpHigh
		/// is not cleared here; if it is already set on entry, the slow-motion step is skipped and
		/// the timer runs at once.
		/// </summary>
		IEnumerator IEnum_jump()
		{
			isJump = true;
			float t = 0;
			while (true)
			{
				if (isJumpHigh)
					t += Time.deltaTime;
				if (fishing.fishFloat.position.y > 2.8 && !isJumpHigh)
				{
					isJumpHigh = true;
					if (ranNum == 0)
					{
						ui.leftDirection.gameObject.SetActive(true);
						ui.reelEvent.SetCheckDrag(ReelEvent.DIRECTION.LEFT);
					}
					else
					{
						ui.rightDirection.gameObject.SetActive(true);
						ui.reelEvent.SetCheckDrag(ReelEvent.DIRECTION.RIGHT);
					}
					Time.timeScale = 0.1f;
				}
				if (t > 0.7f)
				{
					Time.timeScale = 1.0f;
					isJump = false;
					yield break;
				}
				yield return null;
			}
		}
		/// <summary>
		/// Turns root_cam 5 degrees about y: +5 for RIGHT and -5 for LEFT. Any other type undoes
		/// the last side turn (-5 if the camera was on RIGHT, else +5) and is then stored. Each
		/// frame lerps from the current rotation with t growing by 1.5 x deltaTime, so the turn
		/// eases out. It ends once t passes 1, after about 0.67 s, and clears isMove.
		/// </summary>
		IEnumerator TestIEnumMoveCamRotation(CamType camType)
		{
			float t = 0f;
			float y = 0;
			if (camType == CamType.RIGHT)
				y = 5f;
			else if (camType == CamType.LEFT)
				y = -5f;
			else
			{
				if (this.camType == CamType.RIGHT)
					y = -5f;
				else
					y = 5f;
			}
			this.camType = camType;
			Quaternion destQuaternion = root_cam.rotation * Quaternion.Euler(0f, y, 0f);
			while (true)
			{
				t += Time.deltaTime * 1.5f;
				root_cam.rotation = Quaternion.Lerp(root_cam.rotation, destQuaternion, t);
				if (t > 1)
				{
					isMove = false;
					break;
				}
				yield return null;
			}
			yield return null;
		}
		/// <summary>
		/// Random.Range with int arguments gives 100 to 499. The value goes to the first
		/// fishDamages entry not in use; if all are in use, nothing is shown.
		/// </summary>
		public void OnClicktestTest3()
		{
			float dmg = UnityEngine.Random.Range(100, 500);
			for (int i = 0; i < fishDamages.Length; i++)
			{
				if (!fishDamages[i].isUse)
				{
					fishDamages[i].ShowDmg(dmg);
					break;
				}
			}
		}

		/// <summary>
		/// Swaps each mesh named Ocean under bgGameObject between skyboxScript.GetOcean() and
		/// GetOceanMaterial(). The renderer list is fetched once and cached in bgMesh.
		/// </summary>
		public void OnClicktestTest4()
		{
			if (bgMesh == null)
				bgMesh = bgGameObject.GetComponentsInChildren<MeshRenderer>();
			for (int i = 0; i < bgMesh.Length; i++)
			{
				if (bgMesh[i].name.Equals("Ocean"))
				{
					if (!isTestOcean)
					{
						isTestOcean = true;
						bgMesh[i].material = skyboxScript.GetOcean();
					}
					else
					{
						isTestOcean = false;
						bgMesh[i].material = skyboxScript.GetOceanMaterial();
					}
				}
			}
		}

		/// <summary>
		/// Decides whether this strike steals an item, then always starts the cloud effect. Outside
		/// boss and tournament stages, and while robberyCount is below 3, the first robbery (count
		/// 0) always succeeds. Later ones succeed when a 0..100 roll is under (drop probability +
		/// item bonus) times 0.8 at count 1 or 0.7 at count 2. Example: drop 20 plus bonus 5 at
		/// count 2 gives 25 x 0.7 = 17.5, so rolls below 17.5 rob.
		/// </summary>
		public void Lightning()
		{
			if (!stageInfo.isBoss && stageInfo.stageType != StageInfo.STAGE_TYPE.TOURNAMENT)
			{
				isRobbery = false;
				if (robberyCount < 3)
				{
					if (robberyCount == 0)
						isRobbery = true;
					else
					{
						float dp = 0f;
						if (isBattleMode)
							dp = dropProb;
						else
							dp = fishInfo.dropProb;
						dp += UserInfo.Instance().GetItemBonus();    //아이템 보너스 추가.
						float ran = UnityEngine.Random.Range(0f, 100f);
						float pp = 0f;
						if (robberyCount == 1)
							pp = 0.8f;
						else if (robberyCount == 2)
							pp = 0.7f;
						isRobbery = ran < (dp * pp) ? true : false;
					}
					if (isRobbery && isBattleMode)
					{
						// In battle mode the current fish's drop item id is queued as soon as the
						// robbery is decided, before any item animation runs.
						int id = ItemDatabase.Instance.GetFishInfo(UserInfo.Instance().GetFBAFishInfoList()[fBAGameManager.GetCurrentFBAFishIndex()].fishSeq.ToString()).dropitemId;
						fBARobberyItemList.Add(id);
					}
				}
			}
			Cloud();
		}



		void Cloud()
		{
			ui.anim_lightningCloud.gameObject.SetActive(true);
			ui.anim_lightningCloud.Play("lightning_effect_cloud_001", 0, 0);
			ui.anim_lightning.gameObject.SetActive(true);
			ui.anim_lightning.Play("lightning_effect_follow_cloud", 0, 0);
			Invoke("LightningEf", 1.3f);
		}

		void LightningEf()
		{
			Vibration(500, 1);
			ShakeCameraRotation(0.3f, 3f);
			aSources[5].PlayOneShot(sound.lightning);
			ui.anim_electricBg.gameObject.SetActive(true);
			ui.anim_lightning.Play("lightning_effect", 0, 0);
			Invoke("ElectricShock", 0.21f);
		}

		/// <summary>
		/// Damage lands here, 1.51 s after Lightning. The lingering shock starts only when the
		/// LIGHTNING entry of specialBuffList has a positive electricShockTime.
		/// </summary>
		public void ElectricShock()
		{
			PlaySpecialAttack();
			aSources[6].PlayOneShot(sound.electricshock);
			ui.anim_electricshock.gameObject.SetActive(true);
			if (isRobbery)
			{
				StartCoroutine("IEnum_GetRobberyItem", true);
			}
			LightningDmg();
			if (specialBuffList.Find(x => x.type == SpecialBuff.SPECIAL_TYPE.LIGHTNING).electricShockTime > 0f)
			{
				ShowElectricShock();
			}
			Invoke("LightningEnd", 1f);
		}

		public void LightningEnd()
		{
			ui.anim_electricBg.gameObject.SetActive(false);
			ui.anim_lightning.gameObject.SetActive(false);
			ui.anim_electricshock.gameObject.SetActive(false);
			ui.anim_lightningCloud.gameObject.SetActive(false);
		}

		/// <summary>
		/// Shows and subtracts the damage gathered in poManager.lightningDmg, then resets it to 0
		/// so the next strike starts fresh. In battle mode the battle manager gets the remaining hp
		/// ratio, e.g. 300 of 1000 gives 0.3. At 0 hp or below the fish turns groggy, but in battle
		/// mode only when SetFishDead() returns true.
		/// </summary>
		void LightningDmg()
		{
			ui.lightningDmg.ShowLightningDmg(poManager.lightningDmg);
			fish.hp -= poManager.lightningDmg;
			if (isBattleMode)
				fBAGameManager.FBADmg(fish.hp / fish.hpInit);
			if (fish.hp <= 0)
			{
				if (isBattleMode)
				{
					if (fBAGameManager.SetFishDead())
					{
						isFishGroggy = true;
						poManager.StopAllDummy(false);
					}
				}
				else
				{
					isFishGroggy = true;
					poManager.StopAllDummy(false);
				}
			}
			poManager.lightningDmg = 0f;
		}

		/// <summary>
		/// Applies the stored lastTornadoDmg once and resets it to 0. If the damage would take hp
		/// below zero, hp is set to 100 instead: hp 80 with damage 90 becomes 100. Hp 80 with
		/// damage 80 becomes 0, and the groggy branch runs.
		/// </summary>
		void TornadoLastDmg()
		{
			float dmg = lastTornadoDmg;
			print("lastTornadoDmg - " + lastTornadoDmg);
			if (fish.hp - dmg < 0)
			{
				fish.hp = 100f;
			}
			else
			{
				fish.hp -= dmg;
			}

			if (isBattleMode)
			{
				// The damage, cut to an int, is added to fBATotalDmg even when hp was set to 100.
				fBATotalDmg += (int)dmg;
			}
			// The number shows only while poManager.dicBuff[5].isBuff holds, in the first free
			// fishDamages slot.
			for (int i = 0; i < fishDamages.Length; i++)
				if (!fishDamages[i].isUse && poManager.dicBuff[5].isBuff)
				{
					fishDamages[i].ShowDmg(dmg);
					break;
				}
			if (isBattleMode)
			{
				if (fish.hp <= 0)
				{
					if (fBAGameManager.SetFishDead())
					{
						isFishGroggy = true;
						poManager.StopAllDummy(false);

					}
				}
			}
			else
			{
				if (fish.hp <= 0)
				{
					isFishGroggy = true;
					poManager.StopAllDummy(false);
				}
			}
			// The attack event value gets the damage only while the fish is not groggy.
			if (!isFishGroggy)
				poManager.AddEventValOnAttack(dmg);
			lastTornadoDmg = 0f;
		}

		/// <summary>
		/// Same robbery rules as Lightning, but every roll after the first uses 0.8. The item
		/// coroutine starts here at once instead of from a later chain step.
		/// </summary>
		public void TournadoRobbery()
		{
			if (!stageInfo.isBoss && stageInfo.stageType != StageInfo.STAGE_TYPE.TOURNAMENT)
			{
				isRobbery = false;
				if (robberyCount < 3)
				{
					if (robberyCount == 0)
						isRobbery = true;
					else
					{
						float dp = 0f;
						if (isBattleMode)
							dp = dropProb;
						else
							dp = fishInfo.dropProb;
						dp += UserInfo.Instance().GetItemBonus();    //아이템 보너스 추가.
						float ran = UnityEngine.Random.Range(0f, 100f);
						float pp = 0.8f;
						isRobbery = ran < (dp * pp) ? true : false;
					}
					if (isRobbery && isBattleMode)
					{
						int id = ItemDatabase.Instance.GetFishInfo(UserInfo.Instance().GetFBAFishInfoList()[fBAGameManager.GetCurrentFBAFishIndex()].fishSeq.ToString()).dropitemId;
						fBARobberyItemList.Add(id);
					}
				}
				if (isRobbery)
				{
					StartCoroutine("IEnum_GetRobberyItem", true);
				}
			}
		}

		/// <summary>
		/// Pauses the dummies and starts MoveElectricShock, keeping its enumerator in
		/// iEnumElectricShock for StopElectricShock. The particle sits at a fixed offset from the
		/// fish.
		/// </summary>
		public void ShowElectricShock()
		{
			poManager.PauseDummy(true);
			waterPtcs.electricShock.transform.position = new Vector3(fish.transform.position.x + -0.1499634f, -8.190063f, fish.transform.position.z + 38);
			if (!waterPtcs.electricShock.gameObject.activeSelf)
			{
				waterPtcs.electricShock.gameObject.SetActive(true);
			}
			waterPtcs.electricShock.Play();
			iEnumElectricShock = MoveElectricShock();
			StartCoroutine(iEnumElectricShock);
		}

		/// <summary>
		/// Keeps the shock particle on the fish for electricShockTime seconds of scaled time, with
		/// the LIGHTNING buff's isElectricShock set. Then it clears the flag, hides the particle
		/// and resumes the dummies. With a time of 0 or less, all of this happens inside the
		/// StartCoroutine call.
		/// </summary>
		public IEnumerator MoveElectricShock()
		{
			float t = 0f;
			float time = specialBuffList.Find(x => x.type == SpecialBuff.SPECIAL_TYPE.LIGHTNING).electricShockTime;
			specialBuffList.Find(x => x.type == SpecialBuff.SPECIAL_TYPE.LIGHTNING).isElectricShock = true;
			print("time - " + time);
			while (t < time)
			{
				t += Time.deltaTime;
				waterPtcs.electricShock.transform.position = new Vector3(fish.transform.position.x + -0.1499634f, -8.190063f, fish.transform.position.z + 38);
				yield return null;
			}
			specialBuffList.Find(x => x.type == SpecialBuff.SPECIAL_TYPE.LIGHTNING).isElectricShock = false;
			waterPtcs.electricShock.gameObject.SetActive(false);
			poManager.PauseDummy(false);
			yield return null;
		}

		/// <summary>
		/// Early stop that does the same cleanup as the end of MoveElectricShock.
		/// </summary>
		public void StopElectricShock()
		{
			StopCoroutine(iEnumElectricShock);
			poManager.PauseDummy(false);
			waterPtcs.electricShock.gameObject.SetActive(false);
			specialBuffList.Find(x => x.type == SpecialBuff.SPECIAL_TYPE.LIGHTNING).isElectricShock = false;
		}

		/// <summary>
		/// Starts the tornado phase: clears lastTornadoDmg, sets isTornadoStart and swaps the line
		/// and tension display for the tornado gauge. IEnumTornadoTension has to be started by its
		/// string name because StopTournado stops it by that name.
		/// </summary>
		public void ShowTournado()
		{
			print("ShowTournado");
			lastTornadoDmg = 0;
			tr_ExtremeFish.gameObject.SetActive(true);
			isTornadoStart = true;
			ui.cg_tension.alpha = 0;
			ui.img_tournadoTension.fillAmount = 0;
			SetVisibleLine(false);
			ui.tr_fishGaugeInfoFolder.gameObject.SetActive(false);
			ui.anim_tournadoTension.gameObject.SetActive(true);
			ui.waterMove.SetActive(false);
			StartCoroutine("IEnumTornadoTension");
			if (!waterPtcs.tornado.gameObject.activeSelf)
			{
				waterPtcs.tornado.gameObject.SetActive(true);
			}
			waterPtcs.tornado.Play();
			aSources[5].PlayOneShot(sound.wind); //바람 사운드
			iEnumTournado = MoveTournado();
			StartCoroutine(iEnumTournado);
		}

		/// <summary>
		/// Only waits 5 s of scaled time. Ending the tornado is left to StopTournado, which acts
		/// only once iEnumTournado is set here.
		/// </summary>
		public IEnumerator MoveTournado()
		{
			float t = 0f;
			while (t < 5f)
			{
				t += Time.deltaTime;
				yield return null;
			}
			yield return null;
		}

		private void EndTournadoTension()
		{
			ui.anim_tournadoTension.gameObject.SetActive(false);
		}

		/// <summary>
		/// Does nothing until ShowTournado has set iEnumTournado; after that, every call repeats
		/// the cleanup, since the field is never cleared. It plays the gauge end animation and
		/// hides the gauge 0.15 s later through EndTournadoTension, then restores the line, water
		/// movement and tension display.
		/// </summary>
		public void StopTournado()
		{
			print("StopTournado");
			if (iEnumTournado != null)
			{
				StopCoroutine(iEnumTournado);
				StopCoroutine("IEnumTornadoTension");
				aSources[5].Stop(); //바람 사운드
				ui.anim_tournadoTension.Play("Tornado_Gauge_2018_02_27_End");
				Invoke("EndTournadoTension", 0.15f);
				waterPtcs.tornado.gameObject.SetActive(false);
				fishing.ForceStopFever();
				SetVisibleLine(true);
				ui.waterMove.SetActive(true);
				ui.cg_tension.alpha = 1f;
			}
		}

		/// <summary>
		/// While polePullFactorTarget is above 0, fills the gauge by a quarter per second (4 s from
		/// empty to full). Otherwise it drains by an eighth per second, never staying below 0. The
		/// arrow follows the fill from 133.8 degrees at 0 to -43.8 at 1, so half full gives 45.
		/// Reaching 1 calls TornadoSuccess once and ends the loop.
		/// </summary>
		public IEnumerator IEnumTornadoTension()
		{
			ui.img_tournadoTension.fillAmount = 0f;
			ui.rect_tournadoTensionArrow.localEulerAngles = new Vector3(0f, 0f, 133.8f);
			float t = 0;
			while (true)
			{
				yield return null;
				if (t >= 1f)
				{
					TornadoSuccess();
					break;
				}
				ui.img_tournadoTension.fillAmount = t;
				ui.rect_tournadoTensionArrow.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(133.8f, -43.8f, ui.img_tournadoTension.fillAmount));
				if (polePullFactorTarget > 0f)
				{
					t += Time.deltaTime / 4f;
				}
				else
				{
					if (t > 0f)
					{
						t -= Time.deltaTime / 8f;
					}
					else
					{
						t = 0f;
					}
				}
			}
			yield return null;
		}

		/// <summary>
		/// Marks the tornado ended, then runs the shared StopTournado cleanup.
		/// </summary>
		private void TornadoSuccess()
		{
			StopWind10Add();
			isTornadoEnd = true;
			isTornadoStart = false;
			StopTournado();
		}

		/// <summary>
		/// Unlike Lightning and TournadoRobbery there is no roll: outside boss and tournament
		/// stages, and while robberyCount is below 3, the robbery always succeeds. The argument is
		/// stored on every call, even when no robbery happens.
		/// </summary>
		private void SmiteRobbery(bool isSmiteAdditionalRobbery)
		{
			this.isSmiteAdditionalRobbery = isSmiteAdditionalRobbery;
			if (!stageInfo.isBoss && stageInfo.stageType != StageInfo.STAGE_TYPE.TOURNAMENT)
			{
				isRobbery = false;
				if (robberyCount < 3)
				{
					isRobbery = true;
					if (isRobbery && isBattleMode)
					{
						int id = ItemDatabase.Instance.GetFishInfo(UserInfo.Instance().GetFBAFishInfoList()[fBAGameManager.GetCurrentFBAFishIndex()].fishSeq.ToString()).dropitemId;
						fBARobberyItemList.Add(id);
					}
				}
				if (isRobbery)
				{
					StartCoroutine("IEnum_GetRobberyItem", true);
				}
			}
		}

		/// <summary>
		/// Starts the wind5 particle and sound, then MoveWind5, which keeps the particle under the
		/// fish at y -10 for 5 s. Wind4 and MoveWind4 do the same for 4 s.
		/// </summary>
		public void Wind5()
		{
			waterPtcs.wind5.transform.position = new Vector3(fish.transform.position.x, -10, fish.transform.position.z);
			if (!waterPtcs.wind5.gameObject.activeSelf)
			{
				waterPtcs.wind5.gameObject.SetActive(true);
			}
			waterPtcs.wind5.Play();
			aSources[5].PlayOneShot(sound.wind); //바람 사운드
			iEnumWind5 = MoveWind5();
			StartCoroutine(iEnumWind5);
		}

		public IEnumerator MoveWind5()
		{
			float t = 0f;
			while (t < 5f)
			{
				t += Time.deltaTime;
				waterPtcs.wind5.transform.position = new Vector3(fish.transform.position.x, -10, fish.transform.position.z);
				yield return null;
			}
			// aSources[5] is shared with the casting pin loop and the lightning and tornado
			// sounds, so this Stop ends whatever that source is playing.
			aSources[5].Stop();
			waterPtcs.wind5.gameObject.SetActive(false);
			yield return null;
		}

		/// <summary>
		/// Early stop: hides the particle without calling aSources[5].Stop(). iEnumWind5 comes from
		/// Wind5.
		/// </summary>
		public void StopWind5()
		{
			StopCoroutine(iEnumWind5);
			waterPtcs.wind5.gameObject.SetActive(false);
		}

		public void Wind4()
		{
			waterPtcs.wind4.transform.position = new Vector3(fish.transform.position.x, -10, fish.transform.position.z);
			if (!waterPtcs.wind4.gameObject.activeSelf)
			{
				waterPtcs.wind4.gameObject.SetActive(true);
			}
			waterPtcs.wind4.Play();
			aSources[5].PlayOneShot(sound.wind); //바람 사운드
			iEnumWind4 = MoveWind4();
			StartCoroutine(iEnumWind4);
		}

		public IEnumerator MoveWind4()
		{
			float t = 0f;
			while (t < 4f)
			{
				t += Time.deltaTime;
				waterPtcs.wind4.transform.position = new Vector3(fish.transform.position.x, -10, fish.transform.position.z);
				yield return null;
			}
			aSources[5].Stop();
			waterPtcs.wind4.gameObject.SetActive(false);
			yield return null;
		}

		public void StopWind4()
		{
			StopCoroutine(iEnumWind4);
			waterPtcs.wind4.gameObject.SetActive(false);
		}



		/// <summary>
		/// Every frame, copies the animation roots' poses onto the camera, fish and pole end and
		/// puts the float at the fish's mouth. Unless isTTTTt is set, it also redraws netLine from
		/// tr_testLine to the float. It runs until stopped.
		/// </summary>
		IEnumerator tttest()
		{
			while (true)
			{
				root_cam.rotation = camAnimRoot.rotation;
				root_cam.position = camAnimRoot.position;
				fish.tr.position = fishfloatAnimRoot.position;
				fish.tr.rotation = fishfloatAnimRoot.rotation;
				fishing.poleEnd.position = poleEndAnimRoot.position;
				fishing.fishFloat.position = fish.fishMouseTr.position;
				if (!isTTTTt)
					netLine.UpdateLine(tr_testLine.position, fishing.fishFloat.position);
				yield return null;
			}
		}

		/// <summary>
		/// Sets the tornado arrow angle to testZZ every frame until stopped.
		/// </summary>
		IEnumerator tttestZ()
		{
			while (true)
			{
				ui.rect_tournadoTensionArrow.localEulerAngles = new Vector3(0, 0, testZZ);
				yield return null;
			}
		}

		public void OnClicktestTest5()
		{
		}

		/// <summary>
		/// After a random 1 to 2.5 s delay, shakes the camera and vibrates once per fixed step plus
		/// 0.35 s, until stopped. Strength grows by 0.1 a pulse while it is at most 1.5, so it
		/// levels off at about 1.5 to 1.6.
		/// </summary>
		public IEnumerator IEnumBossReadyShake()
		{
			float shake = 0f;
			yield return new WaitForFixedUpdate();
			yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2.5f));
			while (true)
			{
				if (shake <= 1.5f)
					shake += 0.1f;
				ShakeCameraRotation(0.5f, shake);
				Vibration(50, 1);
				yield return new WaitForFixedUpdate();
				yield return new WaitForSeconds(0.35f);
			}
		}

		public void PlayExtremeAttackEffect()
		{
			StartCoroutine("IEnumPlayExtremeAttackEffect");
		}
		/// <summary>
		/// Keeps extremeAttackEffect active for one fixed step plus 1.6666 s, then hides it.
		/// </summary>
		public IEnumerator IEnumPlayExtremeAttackEffect()
		{
			extremeAttackEffect.SetActive(true);
			//콤비네이션 휘가 나오는 애니메이션인데 이게 Ocean의 Update에서 돌아가기 때문에 해당 스크립트가 켜진 후 한 프레임, 끝나기전까지 켜줘야 함
			Ocean ae = FindObjectOfType<Ocean>();
			yield return new WaitForFixedUpdate();
			yield return new WaitForSeconds(1.6666f);
			extremeAttackEffect.SetActive(false);
		}



		/// <summary>
		/// Reached by Invoke with its name; plays the sound only when SoundManager.ins exists.
		/// </summary>
		private void DelaySmiteSound()
		{
			if (SoundManager.ins)
				SoundManager.ins.PlayCommonSingle(sound.smiteSuccess);
		}

		/// <summary>
		/// Type 1 plays the normal strike with the sound 0.15 s later, and type 2 the strong strike
		/// with the sound 0.3 s later. Any other type plays specialAttackNomalParticle at a fixed
		/// offset from tr_ExtremeFish, with the sound after 0.15 s.
		/// </summary>
		public void PlaySpecialAttackParticle(int type)
		{
			if (type == 1)
			{
				anim_smiteEffect.Play("Effect_Fishing_Rod_Special_Skill_Normal_Strike", 0, 0f);
				Invoke("DelaySmiteSound", 0.15f);
				return;
			}
			if (type == 2)
			{
				anim_smiteEffect.Play("Effect_Fishing_Rod_Special_Skill_Strike", 0, 0f);
				Invoke("DelaySmiteSound", 0.3f);
				return;
			}
			float w = 1f / ((float)Screen.width / 1280f);
			float h = 1f / ((float)Screen.height / 720f);
			Vector3 worldPos = Camera.main.ScreenToWorldPoint(testVector);
			ParticleSystem ps = null;
			Vector3 v;
			ps = specialAttackNomalParticle;
			v = new Vector3(-0.183f, 0.143f, -0.165f);
			ps.transform.parent.position = new Vector3(tr_ExtremeFish.position.x + v.x, tr_ExtremeFish.position.y + v.y, tr_ExtremeFish.position.z + v.z);
			if (!ps.transform.parent.gameObject.activeSelf)
			{
				ps.transform.parent.gameObject.SetActive(true);
			}
			ps.Play();
			Invoke("DelaySmiteSound", 0.15f);
		}

		public void PlaySpecialAttackCircleParticle(int type)
		{
		}
		/// <summary>
		/// Each PlayWater method moves one particle under tr_ExtremeFish at a fixed height (-1, or
		/// 1.6 for PlayWaterJump), activates it if needed and restarts it. Some also play a sound
		/// when SoundManager.ins exists.
		/// </summary>
		public void PlayWaterNomalJump()
		{
			waterPtcs.nomalJump.transform.position = new Vector3(tr_ExtremeFish.position.x, -1, tr_ExtremeFish.position.z);
			if (!waterPtcs.nomalJump.gameObject.activeSelf)
			{
				waterPtcs.nomalJump.gameObject.SetActive(true);
			}
			waterPtcs.nomalJump.Play();
		}
		public void PlayWaterNomalDown()
		{
			waterPtcs.nomalDown.transform.position = new Vector3(tr_ExtremeFish.position.x, -1, tr_ExtremeFish.position.z);
			if (!waterPtcs.nomalDown.gameObject.activeSelf)
			{
				waterPtcs.nomalDown.gameObject.SetActive(true);
			}
			waterPtcs.nomalDown.Play();
		}
		public void PlayWaterNomalAttackDown()
		{
			waterPtcs.nomalAttackDown.transform.position = new Vector3(tr_ExtremeFish.position.x, -1, tr_ExtremeFish.position.z);
			if (!waterPtcs.nomalAttackDown.gameObject.activeSelf)
			{
				waterPtcs.nomalAttackDown.gameObject.SetActive(true);
			}
			waterPtcs.nomalAttackDown.Play();
			if (SoundManager.ins)
				SoundManager.ins.PlayEfx(sound.AttackDown);
		}
		public void PlayWaterBossJump()
		{
			waterPtcs.bossJump.transform.position = new Vector3(tr_ExtremeFish.position.x, -1, tr_ExtremeFish.position.z);
			if (!waterPtcs.bossJump.gameObject.activeSelf)
			{
				waterPtcs.bossJump.gameObject.SetActive(true);
			}
			waterPtcs.bossJump.Play();
			if (SoundManager.ins)
				SoundManager.ins.PlayEfx(sound.bossJump);
		}
		public void PlayWaterBossDown()
		{
			waterPtcs.bossDown.transform.position = new Vector3(tr_ExtremeFish.position.x, -1, tr_ExtremeFish.position.z);
			if (!waterPtcs.bossDown.gameObject.activeSelf)
			{
				waterPtcs.bossDown.gameObject.SetActive(true);
			}
			waterPtcs.bossDown.Play();
			if (SoundManager.ins)
				SoundManager.ins.PlayEfx(sound.bossJump);
		}
		public void PlayWaterBossAttackDown()
		{
			waterPtcs.bossAttackDown.transform.position = new Vector3(tr_ExtremeFish.position.x, -1, tr_ExtremeFish.position.z);
			if (!waterPtcs.bossAttackDown.gameObject.activeSelf)
			{
				waterPtcs.bossAttackDown.gameObject.SetActive(true);
			}
			waterPtcs.bossAttackDown.Play();
		}
		public void PlayWaterJump()
		{
			waterPtcs.jump.transform.position = new Vector3(tr_ExtremeFish.position.x, 1.6f, tr_ExtremeFish.position.z);
			if (!waterPtcs.jump.gameObject.activeSelf)
			{
				waterPtcs.jump.gameObject.SetActive(true);
			}
			waterPtcs.jump.Play();
		}

		/// <summary>
		/// Reuses the nomalJump particle, but places it under fish instead of tr_ExtremeFish;
		/// ElectricShock calls it.
		/// </summary>
		public void PlaySpecialAttack()
		{
			waterPtcs.nomalJump.transform.position = new Vector3(fish.transform.position.x, -1f, fish.transform.position.z);
			if (!waterPtcs.nomalJump.gameObject.activeSelf)
			{
				waterPtcs.nomalJump.gameObject.SetActive(true);
			}
			waterPtcs.nomalJump.Play();
		}

		public void OnClicktestTest2()
		{
			isTestMode = true; //test
			isBigTest = true; //test
			tr_ExtremeFish.gameObject.SetActive(true); //test
			specialAttackPerfectParticle.Play(); //test
		}

		/// <summary>
		/// Toggles isTestMode and shows T or F in textTest.
		/// </summary>
		public void OnClicktestTest()
		{
			isTestMode = !isTestMode;
			if (isTestMode)
			{
				textTest.text = "T";
			}
			else
			{
				textTest.text = "F";
			}
		}

		/// <summary>
		/// Public entry that only calls GMStart.
		/// </summary>
		public void GameStart()
		{
			GMStart();
		}
	}
}
