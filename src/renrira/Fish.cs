using System.Collections.Generic;
using UnityEngine;

namespace renrira
{
    /// <summary>
    /// A fish model with its fight stats. In the game scene FishingControl moves it and the fight
    /// reads and lowers hp; its skill in progress is currentEvent. In the fishery it swims on its
    /// own between fishTankMinPos and fishTankMaxPos (local positions), unless it is held for a
    /// close-up.
    /// </summary>
    public class Fish : MonoBehaviour
    {
        public enum Scene
        {
            GAME,
            FISHTANK
        }

        /// <summary>
        /// One fish skill: its kind, how long it lasts and its strength. chanceFactor is its weight
        /// inside its group; Stage turns the weights into chanceFactor0, the share of the group that
        /// comes before it.
        /// </summary>
        [System.Serializable]
        public class Event
        {
            public enum Type
            {
                None,
                Jump,
                Dive,
                Flee,
                HpUp,
                PowerUp,
                TensionDeltaUp,
                TensionDeltaDown,
                DistanceUp
            }

            public Type type = Type.None;
            public float duraiton;
            public float value;
            public float chanceFactor = 1f;
            public float chanceFactor0;
            public bool isCasted;
        }

        /// <summary>
        /// Skills of which one is cast per group; isCasted once the group has had its turn.
        /// </summary>
        [System.Serializable]
        public class EventGroup
        {
            public List<Event> events = new List<Event>();
            public bool isCasted;
        }

        public Scene scene = Scene.GAME;

        [HideInInspector]
        public Transform tr;
        public Transform fishMouseTr;
        [HideInInspector]
        public Rigidbody rg;
        public Animation ani;

        // Fight stats
        public float hp;
        public float hpInit;
        public float power;
        public int speed;
        public float defence;
        public int lv;
        public bool isDead;

        // Record of the caught fish shown in the fishery
        public int star;
        public int exp;
        public int size;

        public Event currentEvent = new Event();

        // Fishery swimming
        public Vector3 fishTankMinPos;
        public Vector3 fishTankMaxPos;
        const float TANK_SWIM_SPEED = 0.2f;
        bool isCloseUp;
        Vector3 swimFrom;
        Vector3 swimTo;
        float swimT = 1f;
        float swimTime;

        void Awake()
        {
            // tr and rg cache the fish's own transform and body; the body is kinematic but for
            // the leaps, which FishingControl starts.
            tr = transform;
            rg = GetComponent<Rigidbody>();
        }

        void Update()
        {
            if (scene != Scene.FISHTANK || isCloseUp)
                return;

            // Swims in a straight line to a random point of the box, then picks the next one.
            if (swimT >= 1f)
            {
                swimFrom = tr.localPosition;
                swimTo = new Vector3(Random.Range(fishTankMinPos.x, fishTankMaxPos.x),
                                     Random.Range(fishTankMinPos.y, fishTankMaxPos.y),
                                     Random.Range(fishTankMinPos.z, fishTankMaxPos.z));
                swimTime = Vector3.Distance(swimFrom, swimTo) / TANK_SWIM_SPEED;
                swimT = 0f;
                // Faces left or right along the way it swims.
                tr.localEulerAngles = new Vector3(0f, swimTo.x < swimFrom.x ? -90f : 90f, 0f);
            }

            if (swimTime <= 0f)
                swimT = 1f;
            else
                swimT += Time.deltaTime / swimTime;
            tr.localPosition = Vector3.Lerp(swimFrom, swimTo, swimT);
        }

        /// <summary>
        /// true holds the fish still at the given local position and rotation (for the detail
        /// view); false lets it swim again from where it is.
        /// </summary>
        public void CloseUp(bool isCloseUp, Vector3 pos, Vector3 rot)
        {
            this.isCloseUp = isCloseUp;
            if (isCloseUp)
            {
                tr.localPosition = pos;
                tr.localEulerAngles = rot;
            }
            else
            {
                swimT = 1f;
            }
        }
    }
}
