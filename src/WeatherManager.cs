/*
 * Chooses the scene's weather preset from inspector-filled lists and applies the fog color of the
 * chosen entry. CheckWeather rotates through four indices every 12 minutes, counted from a start
 * time and starting index held in static fields of Statics, which all instances share.
 * SetSecretWeatehr and SetBossWeather pick fixed presets instead. Every choice is stored in the
 * public weather field, which SetFog reads, so SetFog should follow one of these setters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WeatherManager : MonoBehaviour
{
    #region Weather Enum
    /// <summary>
    /// SKY and FOG list the same seven cases, five numbered ones plus secret and boss, parallel to
    /// the SkyMaterial fields.
    /// </summary>
    public enum SKY
    {
        SKY_01,
        SKY_02,
        SKY_03,
        SKY_04,
        SKY_05,
        SKY_SECRET,
        SKY_BOSS
    }

    public enum FOG
    {
        FOG_01,
        FOG_02,
        FOG_03,
        FOG_04,
        FOG_05,
        FOG_SECRET,
        FOG_BOSS
    }

    #endregion

    #region Weather Material

    [Serializable]
	public class SkyMaterial
	{
		public Material sky01;
		public Material sky02;
		public Material sky03;
		public Material sky04;
		public Material sky05;
		public Material skySecret;
		public Material skyBoss;
	}
	
	[SerializeField]
	public SkyMaterial skyMaterial;
	
	/// <summary>
	/// One weather preset as edited in the inspector. Fog channels are stored on a 0–255 scale, and
	/// SetFog divides them by 255.
	/// </summary>
	[Serializable]
	public class Weather
	{
		public int sky;
        public float fogR;
        public float fogG;
        public float fogB;
        public float fogA;
        public float waveHeightLow;
		public float waveHeightNormal;
		public float waveHeightHigh;
		public float waveMode1;
		public float waveMode2;
		public float waveMode3;
	}
	
	public Weather weatherSecret;
	public Weather weatherBoss;
	#endregion

	private Ocean ocean;
	private float waveScale;
	
	/// <summary>
	/// Channels written as 0–255 values divided by 255f give Unity's 0–1 range; for example,
	/// 155/255f is about 0.61, and a bare 1 is full intensity.
	/// </summary>
	public static readonly Color SURFACE_COLOR_01 = new Color (255/255f, 175/255f, 155/255f);
	public static readonly Color SURFACE_COLOR_02 = new Color (155/255f, 200/255f, 1);
	public static readonly Color SURFACE_COLOR_03 = new Color (1, 186/255f, 141/255f);
	public static readonly Color SURFACE_COLOR_04 = new Color (90/255f, 125/255f, 160/255f);
	public static readonly Color SURFACE_COLOR_05 = new Color (170/255f, 175/255f, 180/255f);

	public static readonly Color WATER_COLOR_01 = new Color (4/255f, 20/255f, 45/255f);
	public static readonly Color WATER_COLOR_02 = new Color (0, 75/255f, 137/255f);
	public static readonly Color WATER_COLOR_03 = new Color (34/255f, 38/255f, 54/255f);
	public static readonly Color WATER_COLOR_04 = new Color (0, 6/255f, 26/255f);
	public static readonly Color WATER_COLOR_05 = new Color (0, 40/255f, 68/255f);
	
	public Weather weather;

	public List<Weather> weatherListType0 = new List<Weather>();

	/// <summary>
	/// CheckWeather reads indices 0 to 4 of this list, so it needs at least five entries.
	/// </summary>
	public List<Weather> weatherListType1 = new List<Weather>();
	public bool isClear = false;
	
	public void SetOcean(Ocean ocean)
	{
		this.ocean = ocean;
		if (this.ocean != null)
        {
            float weatherType = UnityEngine.Random.Range(0f, 1f);
        }
	}

    public Ocean GetOcean()
    {
        return ocean;
    }
	
	public void CheckWeather()
	{
        DateTime curTime = DateTime.UtcNow;
        // A start time whose millisecond part is zero, as in a default DateTime, starts a new
        // rotation at the current time with a random index. The int form of Random.Range excludes
        // the maximum, so that index is 0 to 3. UnityEngine.Random is qualified because
        // System.Random is also in scope.
        if(Statics.weatherStartTime.Millisecond == 0)
        {
            Statics.weatherStartTime = DateTime.UtcNow;
            Statics.startWeatherType = UnityEngine.Random.Range(0,4);
        }
		var da = curTime-Statics.weatherStartTime;
		int passM = (int)da.TotalMinutes;
		
		// Advances one index every 12 whole minutes and wraps at 4. For example, startWeatherType
		// 2 with 30 minutes passed gives 30 / 12 = 2 and (2 + 2) % 4 = 0.
		int w = (Statics.startWeatherType + ((passM/12)%4))%4;
        
        int weatherIdx = w;
		Weather resultWeather = null;

		// Index 1 has a 30% chance per call of using entry 4 instead; this is the only path that
		// sets isClear to false.
		if(weatherIdx == 1 && UnityEngine.Random.Range(0f,1f)<0.3f)
		{
			resultWeather = weatherListType1[4];
			isClear = false;
		}
		else
		{
			resultWeather = weatherListType1[weatherIdx];
			isClear = true;
		}

		weather = resultWeather;
		SetWeather(resultWeather);

        if (this.ocean != null)
        {
            SetOceanColor(w);
        }
	}
	
	public void SetSecretWeatehr()
	{
		weather =  weatherSecret;
		SetWeather(weather);
	}
	
	public void SetBossWeather()
	{
		weather =  weatherBoss;
		SetWeather(weather);
	}
	
	public void SetWeather(Weather weather)
	{
        if (this.ocean != null)
        {
        }

    }

    public void SetFog()
    {
        // Divides each stored 0–255 channel by 255 to get Unity's 0–1 Color, so fogR 51 gives 0.2.
        // The fields are floats, so the division is not truncated.
        RenderSettings.fogColor = new Color(weather.fogR / 255, weather.fogG / 255, weather.fogB / 255, weather.fogA / 255);
    }
	
	public void ResultWaveHigh()
	{
	}
	
	public void PlayWaveHigh()
	{
	}

    public void SetWaveScale(float scale)
    {
    }

    public void SetWaveSpeed(float speed)
    {
    }

    private void SetOceanColor(int type)
	{
	}
}
