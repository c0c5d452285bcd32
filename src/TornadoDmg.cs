/*
 * Shows a running tornado hit counter. ShowTornadoDmg resets it and starts a per-frame check that
 * shows the panel only while polePullFactorTarget is above 0 and at least one hit has been
 * counted. SetHitCount adds hits and EndTornadoDmg stops and hides the counter. SetGameManager
 * must run before ShowTornadoDmg.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using renrira;
public class TornadoDmg : MonoBehaviour {

    public CanvasGroup cg_TornadoDmg;
    public Animator anim_Dmg;
    public Text txt_Dmg;

    GameManager gm;

    bool isTornado = false;
    int count = 0;
    public void SetGameManager(GameManager gm) {
        this.gm = gm;
    }

    public void ShowTornadoDmg() {
        count = 0;
        txt_Dmg.text = "0";
        cg_TornadoDmg.alpha = 0;
        isTornado = true;
        gameObject.SetActive(true);
        // The object is activated first because Unity cannot start a coroutine on an inactive
        // GameObject.
        StartCoroutine("Enum_CheckTornadoHit");

    }

    public void EndTornadoDmg() {
        isTornado = false;

        StopCoroutine("Enum_CheckTornadoHit");
        gameObject.SetActive(false);
        count = 0;
        cg_TornadoDmg.alpha = 0;
    }

    IEnumerator Enum_CheckTornadoHit() {
        while (isTornado) {
            if (gm.polePullFactorTarget > 0) {
                if (count > 0) {
                    cg_TornadoDmg.alpha = 1;
                }
            } else {
                cg_TornadoDmg.alpha = 0;
            }
            yield return null;
        }
        yield return null;
    }

    public void SetHitCount() {
        count++;
        txt_Dmg.text = count.ToString("n0");
    }
}
