/*
 * Maps a rod texture name to one of 36 Texture fields on one shared component. Instance finds an
 * existing RodTexture in the scene or creates a GameObject carrying a new one. GetRodTexture
 * compares the name against fixed lowercase names in order.
 */
using UnityEngine;

public class RodTexture : MonoBehaviour 
{
	/// <summary>
	/// Cached result of Instance; Unity's boolean check treats a destroyed component as missing, so
	/// a new lookup runs after destruction.
	/// </summary>
	private static RodTexture instance;
	
	/// <summary>
	/// Each field is returned for its matching "fc_rod_NNN" name; nothing in this class assigns
	/// them, so a component created by Instance holds null in each.
	/// </summary>
	public Texture FC_Rod_001;
    public Texture FC_Rod_002;
    public Texture FC_Rod_003;
    public Texture FC_Rod_004;
    public Texture FC_Rod_005;
    public Texture FC_Rod_006;
    public Texture FC_Rod_007;
    public Texture FC_Rod_008;
    public Texture FC_Rod_009;
    public Texture FC_Rod_010;
    public Texture FC_Rod_011;
    public Texture FC_Rod_012;
    public Texture FC_Rod_013;
    public Texture FC_Rod_014;
    public Texture FC_Rod_015;
    public Texture FC_Rod_016;
    public Texture FC_Rod_017;
    public Texture FC_Rod_018;
    public Texture FC_Rod_019;
    public Texture FC_Rod_020;
    public Texture FC_Rod_021;
    public Texture FC_Rod_022;
    public Texture FC_Rod_023;
    public Texture FC_Rod_024;
    public Texture FC_Rod_025;
	public Texture FC_Rod_026;
    public Texture FC_Rod_027;
    public Texture FC_Rod_028;
    public Texture FC_Rod_029;
    public Texture FC_Rod_030;
    public Texture FC_Rod_031;
    public Texture FC_Rod_032;
    public Texture FC_Rod_033;
    public Texture FC_Rod_034;
    public Texture FC_Rod_035;
    public Texture FC_Rod_036;
	
	/// <summary>
	/// The lookup runs only while the cached reference tests as missing.
	/// </summary>
	public static RodTexture Instance
	{
		get
        {
            if(!instance)
            {
                // An existing active component is searched for first, so one placed in a scene
                // with assigned textures is preferred over a new empty one.
                instance = FindObjectOfType(typeof(RodTexture)) as RodTexture;
				
                if(!instance)
                {
                    // The created container is named after the class so it can be found in the
                    // hierarchy.
                    GameObject container = new GameObject();
                    container.name = "RodTexture";
                    instance = container.AddComponent(typeof(RodTexture)) as RodTexture;
                }
            }
			
            return instance;
        }
	}
	
	/// <summary>
	/// Matching is exact and case-sensitive, so "FC_Rod_001" falls back too; a null name throws
	/// NullReferenceException at the first Equals call.
	/// </summary>
	public Texture GetRodTexture(string textureName)
	{
		// Names are checked from 001 upward and the first match returns; an unknown name such as
		// "fc_rod_037" gets FC_Rod_001 from the final else, which may itself be null.
		if(textureName.Equals("fc_rod_001"))
			return FC_Rod_001;
		else if(textureName.Equals("fc_rod_002"))
			return FC_Rod_002;
		else if(textureName.Equals("fc_rod_003"))
			return FC_Rod_003;
		else if(textureName.Equals("fc_rod_004"))
			return FC_Rod_004;
		else if(textureName.Equals("fc_rod_005"))
			return FC_Rod_005;
		else if(textureName.Equals("fc_rod_006"))
			return FC_Rod_006;			
		else if(textureName.Equals("fc_rod_007"))
			return FC_Rod_007;
		else if(textureName.Equals("fc_rod_008"))
			return FC_Rod_008;
		else if(textureName.Equals("fc_rod_009"))
			return FC_Rod_009;
		else if(textureName.Equals("fc_rod_010"))
			return FC_Rod_010;
		else if(textureName.Equals("fc_rod_011"))
			return FC_Rod_011;
		else if(textureName.Equals("fc_rod_012"))
			return FC_Rod_012;
		else if(textureName.Equals("fc_rod_013"))
			return FC_Rod_013;
		else if(textureName.Equals("fc_rod_014"))
			return FC_Rod_014;
		else if(textureName.Equals("fc_rod_015"))
			return FC_Rod_015;
		else if(textureName.Equals("fc_rod_016"))
			return FC_Rod_016;
		else if(textureName.Equals("fc_rod_017"))
			return FC_Rod_017;
        else if(textureName.Equals("fc_rod_018"))
            return FC_Rod_018;
        else if(textureName.Equals("fc_rod_019"))
            return FC_Rod_019;
        else if(textureName.Equals("fc_rod_020"))
            return FC_Rod_020;
        else if(textureName.Equals("fc_rod_021"))
            return FC_Rod_021;
        else if(textureName.Equals("fc_rod_022"))
            return FC_Rod_022;
        else if(textureName.Equals("fc_rod_023"))
            return FC_Rod_023;
        else if(textureName.Equals("fc_rod_024"))
            return FC_Rod_024;
        else if(textureName.Equals("fc_rod_025"))
            return FC_Rod_025;
		else if(textureName.Equals("fc_rod_026"))
            return FC_Rod_026;
        else if(textureName.Equals("fc_rod_027"))
            return FC_Rod_027;
        else if(textureName.Equals("fc_rod_028"))
            return FC_Rod_028;
        else if(textureName.Equals("fc_rod_029"))
            return FC_Rod_029;
        else if(textureName.Equals("fc_rod_030"))
            return FC_Rod_030;
        else if(textureName.Equals("fc_rod_031"))
            return FC_Rod_031;
        else if(textureName.Equals("fc_rod_032"))
            return FC_Rod_032;
        else if(textureName.Equals("fc_rod_033"))
            return FC_Rod_033;
        else if(textureName.Equals("fc_rod_034"))
            return FC_Rod_034;
        else if(textureName.Equals("fc_rod_035"))
            return FC_Rod_035;
        else if(textureName.Equals("fc_rod_036"))
            return FC_Rod_036;
		else
			return FC_Rod_001;
	}
}
