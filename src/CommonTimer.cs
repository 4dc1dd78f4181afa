/// <summary>
/// Counts elapsed time up to a total; Done once the total is reached.
/// </summary>
public class CommonTimer
{
    private float totalTime;
    private float currentTime;

    /// <summary>
    /// An active timer counts from 0; an inactive one starts done.
    /// </summary>
    public CommonTimer(float totalTime, bool isActive = true)
    {
        this.totalTime = totalTime;
        currentTime = isActive ? 0f : totalTime;
    }

    /// <summary>
    /// True once the elapsed time has reached the total.
    /// </summary>
    public bool Done
    {
        get { return currentTime >= totalTime; }
    }

    /// <summary>
    /// Adds the elapsed time, stopping at the total.
    /// </summary>
    public void UpdateTimer(float deltaTime)
    {
        currentTime = System.Math.Min(currentTime + deltaTime, totalTime);
    }

    /// <summary>
    /// Restarts the count from 0.
    /// </summary>
    public void ResetTimer()
    {
        currentTime = 0f;
    }

    /// <summary>
    /// Forces the timer to done.
    /// </summary>
    public void FinishTimer()
    {
        currentTime = totalTime;
    }

    /// <summary>
    /// The time the timer counts up to.
    /// </summary>
    public float GetTotalTime()
    {
        return totalTime;
    }

    /// <summary>
    /// Changes the total without resetting the count.
    /// </summary>
    public void ChangeTotalTime(float time)
    {
        totalTime = time;
    }

    /// <summary>
    /// Elapsed time over total, from 0 to 1; a zero total counts as finished.
    /// </summary>
    public float GetPercentage()
    {
        return totalTime > 0f ? currentTime / totalTime : 1f;
    }
}
