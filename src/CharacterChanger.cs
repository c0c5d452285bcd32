/*
 * Spawns named character prefabs under a parent transform and holds the material lists used to
 * reskin them. One instance is kept in the static Instance across scene loads. The nested
 * Character class swaps the face, body-and-hair and rod materials on its renderers, and looks up
 * rod materials by name in the scene's CharacterChanger.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CharacterChanger : MonoBehaviour {

    public static CharacterChanger Instance;

    public System.Collections.Generic.List<Material> faceMats;
    public System.Collections.Generic.List<Material> bodyAndHairMats;
    public System.Collections.Generic.List<Material> rodMats;

    public System.Collections.Generic.List<GameObject> characterGos;

    /// <summary>
    /// The first CharacterChanger to wake becomes Instance, and any later one destroys its own game
    /// object.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }


    public GameObject SetCharacter(string _name, Transform _root, Vector3 _localPos, Vector3 _localAng, Vector3 _localScale)
    {
        // Find returns null when no entry in characterGos has this name.
        GameObject go = characterGos.Find(x => x.name == _name);

        var spawnedGo = GameObject.Instantiate<GameObject>(go);

        // Restores the exact name, replacing the "(Clone)" suffix Unity adds on instantiation.
        spawnedGo.name = _name;
        spawnedGo.transform.SetParent(_root);
        // These are set after parenting, so the values are relative to _root.
        spawnedGo.transform.localPosition = _localPos;
        spawnedGo.transform.localEulerAngles = _localAng;
        spawnedGo.transform.localScale = _localScale;

        return spawnedGo;
    }

    public static void ReAssignShader(GameObject obj)
    {
        // Passing true also collects renderers on inactive children.
        SkinnedMeshRenderer[] _smrs = obj.transform.GetComponentsInChildren<SkinnedMeshRenderer>(true);

        for (int i = 0; i < _smrs.Length; i++)
        {
            if (_smrs[i].materials != null)
            {
                for (int x = 0; x < _smrs[i].materials.Length; x++)
                {
                    // Each material's shader is looked up again by its own name through
                    // Shader.Find.
                    _smrs[i].materials[x].shader = Shader.Find(_smrs[i].materials[x].shader.name);
                }
            }
        }
    }

    [System.Serializable]
    public class Character
    {
        public SkinnedMeshRenderer face;
        public SkinnedMeshRenderer bodyAndHair;
        public SkinnedMeshRenderer[] rods;

        public void ChangeFaceMat(Material mat)
        {
            face.material = mat;
        }

        public void ChangeBodyAndHairMat(Material mat)
        {
            bodyAndHair.material = mat;
        }

        public void ChangeRodMats(string _name)
        {
            var ch = FindObjectOfType<CharacterChanger>();
            for (int i = 0; i < rods.Length; i++)
            {
                // Every rod gets the same material. When no rod material has this name, Find
                // yields null and that is what gets assigned.
                rods[i].material = ch.rodMats.Find(x => x.name == _name);
            }
        }
    }
}
