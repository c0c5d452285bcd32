/*
 * Inspector-set description of a fish tank: its icon, name, slot counts, stat name and price, plus
 * the stored fish, each recorded by name, star count and level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FishTank : MonoBehaviour
{
    public Sprite icon;
    public string itsName;
    public int slotCount = 0;
    public int maxSlotCount = 0;
    public string statName;

    public int price;

    public List<FishData> fishes;

    [System.Serializable]
    public class FishData
    {
        public string fishName;
        public int star;
        public int lv;
    }
}
