/*
 * Plans the steps at which bots appear. Spawn steps advance by a randomized interval from 0 toward
 * the rank-1 step count, and GetRankRatio maps a step to a ratio of 1 at step 0 and 0 at maxStep.
 * InitAutobots must run first.
 */
using PathologicalGames;
using UnityEngine;

public class AutoBotManager
{
    private int lastSpawnedStep;
    private int maxStep;

    private int stepIntervalBase;   // from 10 to 30
    private int stepInterval;       // stepIntervalBase + Rand -2, +2

    public AutoBotManager()
    {
    }

    public void InitAutobots()
    {
        maxStep = SocialManager.Rank1Steps;

        // 처음 시작하여 점프하지 않았을 때 0이 된다 => 30으로 바꾼다.
        if (maxStep == 0)
        {
            maxStep = 30;
        }

        lastSpawnedStep = 0;

        // Integer clamp of maxStep/5 to 10..30: maxStep 120 gives 24, and the fallback 30 gives
        // 10.
        stepIntervalBase = Mathf.Min(Mathf.Max(10, maxStep / 5), 30);
        stepInterval = stepIntervalBase + Random.Range(-2, 3);  // max 제외, 2 1 0 -1 -2
    }

    public int NextStepForAutobot()
    {
        if (lastSpawnedStep >= maxStep)
        {
            return -1;
        }

        // Stops within 5 steps of maxStep; with maxStep 30 and the interval staying 10, steps 10,
        // 20 and 30 are offered, then -1.
        if (lastSpawnedStep + 5 >= maxStep)
        {
            return -1;
        }

        return Mathf.Min(maxStep, lastSpawnedStep + stepInterval);
    }

    public float GetRankRatio(int step)
    {
        return 1.0f - ((float)step / maxStep);
    }

    public void PrepareNextAutobot()
    {
        lastSpawnedStep += stepInterval;
        stepInterval = stepIntervalBase + Random.Range(-2, 3);    // 2 1 0 -1 -2
    }
}
