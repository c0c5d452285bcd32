/*
 * Holds three public integers, coin, cash and grade, each defaulting to zero, with no logic.
 */
using UnityEngine;

namespace renrira
{
    public class FBAFirstGradeData
    {
        public int coin;
        public int cash;
        public int grade;
    }
}
