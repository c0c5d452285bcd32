using UnityEngine;

public class GameTimeScale : MonoBehaviour
{
    /// <summary>
    /// Game speed control for UI events.
    /// </summary>
    public GameTimeScale()
    {

    }

    /// <summary>
    /// 게임 속도를 조정
    /// </summary>
    public void SetTimeScale(float _time)
    {
        // Affects Time.deltaTime globally, including buff and debuff countdowns.
        Time.timeScale = _time;
    }
}
