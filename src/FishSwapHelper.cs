/*
 * Keeps hidden copies of a set of fish and shows one at a time at the fishing float. Set3Fishes
 * spawns the copies at a parking point and hides them a frame later. SetActiveFish shows one, and
 * SwapActiveFish parks the current fish and moves the new one to the float's position and
 * rotation.
 */
using System.Collections.Generic;
using UnityEngine;
using renrira;

public class FishSwapHelper : MonoBehaviour
{
    private List<Fish> fishInss = new List<Fish>();
    public Fish activeFish;

    private Vector3 pos_inactiveFishes = new Vector3(0, -20, -20);

    FishingControl fishingCtrl;
    PoGameManager poGm;
    GameManager gm;

    private void Awake()
    {
        fishingCtrl = FindObjectOfType<FishingControl>();
        poGm = FindObjectOfType<PoGameManager>();
        gm = FindObjectOfType<GameManager>();
    }


    public void Set3Fishes(List<Fish> _fishes)
    {
        // The coroutine is started by its method name, so renaming IEnum_Set3Fishes breaks this
        // call.
        StartCoroutine("IEnum_Set3Fishes", _fishes);
    }

    System.Collections.IEnumerator IEnum_Set3Fishes(List<Fish> _fishes)
    {
        for (int i = 0; i < _fishes.Count; i++)
        {
            Fish newFish = Instantiate(_fishes[i]);
            newFish.transform.position = pos_inactiveFishes;
            fishInss.Add(newFish);
        }

        // Hides the copies only after one frame has passed. Every entry in fishInss is hidden,
        // including those added by earlier calls.
        yield return null;

        for (int i = 0; i < fishInss.Count; i++)
        {
            fishInss[i].gameObject.SetActive(false);
        }
    }

    public void SetActiveFish(Fish _fish)
    {
        // Only activates and records the fish; it is not moved to the float.
        _fish.gameObject.SetActive(true);
        activeFish = _fish;
    }

    public void SwapActiveFish(Fish _fishToBeActive)
    {
        // Needs activeFish set beforehand, by SetActiveFish or an earlier swap.
        activeFish.gameObject.SetActive(false);
        activeFish.tr.position = pos_inactiveFishes;
        _fishToBeActive.tr.position = fishingCtrl.fishFloat.position;
        _fishToBeActive.tr.rotation = fishingCtrl.fishFloat.rotation;

        _fishToBeActive.gameObject.SetActive(true);


        activeFish = _fishToBeActive;
    }
}
