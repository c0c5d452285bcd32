/*
 * Drives a player avatar: it works out the character's gender from its object name and hands its
 * line anchor to the fishing controller. It dresses the avatar by switching costume meshes and
 * applying a rod texture from the item database, and reports clicks on avatars through an event.
 * On start it branches on the loaded scene name, restores saved costume data for most scenes and
 * fires onCreateCharacter once that is done. In the game scenes a coroutine feeds the fish's
 * sideways offset into the animator while a bite is in progress. Costume strings are kept in
 * Statics.costumeDatas, and SelectAsMain moves this character's entry to the front.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace renrira
{
    public class Character : MonoBehaviour
    {
        /// <summary>
        /// Groups one rod's main renderer with its child renderers so that one rod texture can be
        /// applied to all of them together.
        /// </summary>
        [Serializable]
        public class RodMesh
        {
            public SkinnedMeshRenderer main;
            public SkinnedMeshRenderer[] children;
        }


        [Serializable]
        public class Sound
        {
            public AudioClip ac_fail, ac_nice, ac_perfect, ac_strike;
        }

        public CharacterChanger.Character character;
        public Sound sound;

        public string itsName;
        public int lv;
        public float exp;

        public float dexterity;
        public float totalAttack, totalAddDmg, totalCrit;
        public float totalAttackSpeed;

        public float camOffsetYFactor;
        [HideInInspector]
        public Animator anim;
        public float camFovOffsetOnStartJump = 13f;
        public float delayForCast = 1f;
        public Vector3 castingPower;

        Transform tr;
        public List<Item> myCostumes;
        public SkinnedMeshRenderer[] costumeMeshs;
        public RodMesh[] rodMeshs;
        public Material[] rodmMaterial;
        public Rigidbody dummyLine;
        public int gender;

        bool isOtherCharacter;
        [HideInInspector]
        public bool isNoGameCharacter;
        bool isCharacterSelect;
        /// <summary>
        /// Returns a flat 1500 whatever lv and exp hold.
        /// </summary>
        public float GetExpToNextLevel() { return 1500f; }

        void Awake()
        {
            anim = GetComponent<Animator>();
            tr = transform;
            // Split('(')[0] drops an instantiation suffix, so "Man(Clone)" is compared as "Man";
            // any name other than Statics.COSTUME_MAN makes the character a woman, and the
            // ChangeCostume(Item) overload later uses this value to pick a mesh.
            if (Statics.COSTUME_MAN == gameObject.name.Split('(')[0])
            {
                gender = UserInfo.GENDER_MAN;
            }
            else
            {
                gender = UserInfo.GENDER_WOMAN;
            }
        }


        /// <summary>
        /// Start runs before this object's first Update, so isNoGameCharacter can still be set
        /// right after instantiation and take effect here.
        /// </summary>
        IEnumerator Start()
        {
            if(!isNoGameCharacter && FindObjectOfType<FishingControl>() != null)
            {
                // The fishing controller's poleEnd is pointed at this character's dummyLine body,
                // and only for characters that take part in the game.
                FindObjectOfType<FishingControl>().poleEnd = dummyLine;
            }

             
            switch (Application.loadedLevelName)
            {
                case "2_lobby":
                    Deserialize();
                    break;
                case "5_costume":
                    Deserialize();
                    break;
                case "16_my_room":
                    Deserialize();
                    break;
                case "4_game":
                case "4_game_cam_test":
                    Deserialize();
                    if (!isNoGameCharacter)
                    {
                        StartCoroutine("IEnum_updateAnim");
                    }
                    break;
                // The visit scene skips Deserialize and leaves dressing to ChangeVisitCostume,
                // which takes explicit costume and rod values.
                case "21_visit":
                    print("Application.loadedLevelName : " + Application.loadedLevelName);
                    break;
                default:
                    Deserialize();
                    break;
            }

            // Listeners hear about the character only after the scene-specific setup above, so
            // they see a character that is already dressed.
            if (onCreateCharacter != null)
            {
                onCreateCharacter(this);
            }
            
            yield return null;
        }

        void Update()
        {

            // Click and touch picking is active only in the lobby, lobby-select, game and
            // selecttest scenes; everywhere else Update returns at once.
            if(!(Application.loadedLevelName.Equals(SeceneInfo.SECENE_LOBBY_SELECT) || 
                Application.loadedLevelName.Equals("2_lobby") || 
                Application.loadedLevelName.Equals("4_game") || 
                Application.loadedLevelName.Equals("selecttest")))
            {
                return;
            }

            if (isCharacterSelect)
            {
                if(Input.touchCount > 0)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        if (!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                        {
                            RaycastHit hit;
                            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                            // Layer mask 1 limits the 1000-unit ray to the Default layer. The
                            // listener gets the hit collider's Character component, which is null
                            // when the hit object has none.
                            if (Physics.Raycast(ray, out hit, 1000, 1))
                            {
                                if(onClick != null)
                                {
                                    onClick(hit.collider.GetComponent<Character>());
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Outside character-select mode a mouse press is used, ignored when the pointer is
                // over a UI element.
                if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
                {
                    RaycastHit hit;
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    if (Physics.Raycast(ray, out hit, 1000, 1))
                    {
                        if (onClick != null)
                        {
                            onClick(hit.collider.GetComponent<Character>());
                        }
                    }
                }

            }
        }


        public delegate void OnCreateCharacter(Character character);
        public event OnCreateCharacter onCreateCharacter;
        public void SetOnCreateCharacterDelegate(OnCreateCharacter onCreateCharacter)
        {
            // Assignment replaces every handler already subscribed, instead of adding this one.
            this.onCreateCharacter = onCreateCharacter;
        }

        public delegate void del_onClick(Character character);
        public event del_onClick onClick;

        /// <summary>
        /// Builds "itsName/objectName/costume1,costume2,...", for example "Hana/Woman/Hat,Coat",
        /// and always writes it to slot 0 of Statics.costumeDatas.
        /// </summary>
        public void Serialize()
        {
            string dataStr = "";
            dataStr += itsName + "/" + name + "/";
            for (int i = 0; i < myCostumes.Count; i++)
            {
                if (i == 0)
                {
                    dataStr += myCostumes[i].name;
                    continue;
                }
                dataStr += "," + myCostumes[i].name;
            }

            Statics.costumeDatas[0] = dataStr;
        }

        public void Deserialize()
        {
        }


        /// <summary>
        /// Finds the entry whose second '/'-separated field equals this object's name (the field
        /// Serialize writes) and moves it to the front. For example, ["A/x/..", "B/y/.."] on the
        /// object named y becomes ["B/y/..", "A/x/.."].
        /// </summary>
        public void SelectAsMain()
        {
            List<string> costumeData = Statics.costumeDatas.ToList();
            string target = string.Empty;
            for (int i = 0; i < costumeData.Count; i++)
            {
                if (costumeData[i].Split('/')[1] == this.gameObject.name)
                {
                    target = costumeData[i];
                    costumeData.RemoveAt(i);
                }
            }
            costumeData.Insert(0, target);

            Statics.costumeDatas = costumeData.ToArray();

        }

		/// <summary>
		/// Shows only the costume mesh whose name matches and hides all the others; when none
		/// matches, Deserialize is called before the rod is updated.
		/// </summary>
		public void ChangeCostume(string costume, int rodSeq = 1, bool isMy = true)
		{
			bool isContain = false;
			foreach (SkinnedMeshRenderer costumeMesh in costumeMeshs)
			{
				if(costumeMesh.name == costume)
				{
					isContain = true;
				}
				costumeMesh.gameObject.SetActive (costumeMesh.name == costume);
			}
			if(!isContain)
			{
				Deserialize ();
			}
			ChangeRod (rodSeq, isMy);
		}

        /// <summary>
        /// Works like the string overload, but the mesh name comes from the item for this
        /// character's gender.
        /// </summary>
        public void ChangeCostume(Item costume, int rodSeq = 1, bool isMy = true)
        {
            bool isContain = false;
            foreach (SkinnedMeshRenderer costumeMesh in costumeMeshs)
            {
                if (costumeMesh.name == costume.GetCostumeMesh(gender))
                {
                    isContain = true;
                }
                costumeMesh.gameObject.SetActive(costumeMesh.name == costume.GetCostumeMesh(gender));
            }
            if (!isContain)
            {
                Deserialize();
            }
            ChangeRod(rodSeq, isMy);
        }

		/// <summary>
		/// With isMyRod the rod comes from the user's equipped rod and rodSeq is ignored; otherwise
		/// rodSeq is used. Either way an unknown item sequence falls back to item 1's rod texture.
		/// </summary>
		public void ChangeRod(int rodSeq = 1, bool isMyRod = true)
		{
            if (isMyRod)
            {
                // Any exception while reading the equipped rod or setting textures is caught, and
                // the call then returns.
                try
                {
                    Texture rodTexture = null;
                    if (ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(UserInfo.Instance().equipRod.item.itemSeq))
                    {
                        rodTexture = ItemDatabase.Instance.GetAllItemDictionary()[UserInfo.Instance().equipRod.item.itemSeq].textureRod;
                    }
                    else
                    {
                        rodTexture = ItemDatabase.Instance.GetAllItemDictionary()[1].textureRod;
                    }

                    for (int i = 0; i < rodMeshs.Length; i++)
                    {
                        rodMeshs[i].main.material.mainTexture = rodTexture;

                        foreach (SkinnedMeshRenderer _rodMesh in rodMeshs[i].children)
                        {
                            _rodMesh.material.mainTexture = rodTexture;
                        }
                        break;
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                Texture rodTexture = null;
                if (ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(rodSeq))
                {
                    rodTexture = ItemDatabase.Instance.GetAllItemDictionary()[rodSeq].textureRod;
                }
                else
                {
                    rodTexture = ItemDatabase.Instance.GetAllItemDictionary()[1].textureRod;
                }

                for (int i = 0; i < rodMeshs.Length; i++)
                {
                    rodMeshs[i].main.material.mainTexture = rodTexture; 

                    foreach (SkinnedMeshRenderer _rodMesh in rodMeshs[i].children)
                    {
                        _rodMesh.material.mainTexture = rodTexture;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Started by name from Start in the game scenes. It runs once per physics step until
        /// isNoGameCharacter is seen as true.
        /// </summary>
        IEnumerator IEnum_updateAnim()
        {
            FishingControl ctrl = FindObjectOfType<FishingControl>();
            Fish fish = null;

            while (true)
            {
                // Unity's null check is also true for a destroyed Fish, so a new fish is looked up
                // after the old one goes away.
                if (!fish)
                {
                    fish = GameObject.FindObjectOfType<Fish>();
                }

                switch (ctrl.state)
                {
                    case FishingControl.State.Bite:

                        if (fish != null)
                        {
                            // The direction to the fish is put into the character's local space; a
                            // fish 10 units to the character's right gives relPosX 0.9 after the
                            // 0.09 scale.
                            Vector3 relPos = tr.InverseTransformDirection(fish.GetComponent<Rigidbody>().position - tr.position);
                            anim.SetFloat("relPosX", relPos.x * 0.09f);
                        }



                        break;
                }

                if(isNoGameCharacter)
                {
                    break;
                }

                yield return new WaitForFixedUpdate();
            }
        }

        public void PlayStandAnimation()
        {
            // Jumps straight to the "m_stand_loop" animator state, not through a transition.
            anim.Play("m_stand_loop");
        }

        public void SetOtherCharacter(bool isOtherCharacter)
        {

            this.isOtherCharacter = isOtherCharacter;
        }


        /// <summary>
        /// A variant for visited characters: it never falls back to Deserialize and takes the rod
        /// from rodSeq through ChangeVisitRod.
        /// </summary>
        public void ChangeVisitCostume(string costume, int rodSeq = 1)
        {
            foreach (SkinnedMeshRenderer costumeMesh in costumeMeshs)
            {
                costumeMesh.gameObject.SetActive(costumeMesh.name == costume);
            }
            ChangeVisitRod(rodSeq);
        }


        /// <summary>
        /// The rod texture is chosen as in ChangeRod's non-own branch, including the fallback to
        /// item 1, but without the try/catch.
        /// </summary>
        public void ChangeVisitRod(int rodSeq = 1)
        {
            Texture rodTexture = null;
            if (ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(rodSeq))
            {
                rodTexture = ItemDatabase.Instance.GetAllItemDictionary()[rodSeq].textureRod;
            }
            else
            {
                rodTexture = ItemDatabase.Instance.GetAllItemDictionary()[1].textureRod;
            }

            for (int i = 0; i < rodMeshs.Length; i++)
            {
                rodMeshs[i].main.material.mainTexture = rodTexture;

                foreach (SkinnedMeshRenderer _rodMesh in rodMeshs[i].children)
                {
                    _rodMesh.material.mainTexture = rodTexture;
                }
                break;
            }
        }

        /// <summary>
        /// Switches Update between touch-based picking (true) and mouse-based picking (false).
        /// </summary>
        public void SetCharacterSelect(bool isCharacterSelect)
        {
            this.isCharacterSelect = isCharacterSelect;
        }
    }
}
