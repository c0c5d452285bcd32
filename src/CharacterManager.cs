/*
 * Keeps one persistent CharacterManager across scene loads and builds character objects from the
 * character asset bundle. Each new character goes under a given parent with its local position,
 * rotation and scale. A static helper looks up each material shader on a character's skinned
 * meshes again by name.
 */
using UnityEngine;

public class CharacterManager : MonoBehaviour {
    public static CharacterManager Instance;
    void Awake()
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

    /// <summary>
    /// Loads the prefab named _name through AssetBundleManager, instantiates it and names the copy
    /// _name. SetParent runs first, so the position, rotation and scale that follow are relative to
    /// _root.
    /// </summary>
    public GameObject SetCharacter(string _name, Transform _root, Vector3 _localPos, Vector3 _localAng, Vector3 _localScale)
    {
        var ch = AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_CHARACTER, _name);
        GameObject obj = Instantiate(ch);
        obj.name = _name;
        obj.transform.SetParent(_root);
        obj.transform.localPosition = _localPos;
        obj.transform.localEulerAngles = _localAng;
        obj.transform.localScale = _localScale;
        return obj;
    }

    /// <summary>
    /// Includes inactive children, and replaces each material's shader with the one Shader.Find
    /// returns for the same name.
    /// </summary>
    public static void ReAssignShader(GameObject obj)
    {
        SkinnedMeshRenderer[] SkinnedMeshRendererArr = obj.transform.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        for (int i = 0; i < SkinnedMeshRendererArr.Length; i++)
        {
            if (SkinnedMeshRendererArr[i].materials != null)
            {
                for (int j = 0; j < SkinnedMeshRendererArr[i].materials.Length; j++)
                {
                    SkinnedMeshRendererArr[i].materials[j].shader = Shader.Find(SkinnedMeshRendererArr[i].materials[j].shader.name);
                }
            }
        }
    }
}
