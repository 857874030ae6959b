/*
 * Shows how RandomInt spreads its values by counting draws into AnimationCurves visible in the
 * Inspector. Start makes every draw once and turns per-window counts into ten curves; Update
 * rebuilds windowDistribution from single-value counts whenever windowPos changes.
 */
using UnityEngine;
using System.Collections.Generic;
using Quaterex.ProjectM.BattleSimulater;

public class RandomTest : MonoBehaviour
{
    /// <summary>
    /// testRange values split into testMultiple windows of windowRange values: 1000 windows of 10
    /// cover 0 to 9999 exactly.
    /// </summary>
    const int testRange = 10000;
    const int windowRange = 10;
    const int testMultiple = 1000;
    AnimationCurve[] curves;
    List<int[]> countList;
    List<int[]> windowCountList;

    public AnimationCurve distribution00;
    public AnimationCurve distribution01;
    public AnimationCurve distribution02;
    public AnimationCurve distribution03;
    public AnimationCurve distribution04;
    public AnimationCurve distribution05;
    public AnimationCurve distribution06;
    public AnimationCurve distribution07;
    public AnimationCurve distribution08;
    public AnimationCurve distribution09;
    public AnimationCurve windowDistribution;
    public List<AnimationCurve> curveList;

    /// <summary>
    /// Capped at testMultiple - 1, so the values Update reads, windowPos * 10 through windowPos *
    /// 10 + 9, stay inside the counter array.
    /// </summary>
    [Range(0, testMultiple - 1)]
    public int windowPos = 0;
    /// <summary>
    /// Starts at -1 so the first Update always builds the curve.
    /// </summary>
    private int _lastWindowPos = -1;

    void Start()
    {
        // Assigning inside the initializer also sets the public fields, so the same curves appear
        // in the Inspector.
        curves = new AnimationCurve[] {
            distribution00 = new AnimationCurve(), 
            distribution01 = new AnimationCurve(),
            distribution02 = new AnimationCurve(),
            distribution03 = new AnimationCurve(),
            distribution04 = new AnimationCurve(),
            distribution05 = new AnimationCurve(),
            distribution06 = new AnimationCurve(),
            distribution07 = new AnimationCurve(),
            distribution08 = new AnimationCurve(),
            distribution09 = new AnimationCurve()
        };
        int count = curves.Length;
        countList = new List<int[]>();
        windowCountList = new List<int[]>();
        for (int j = 0; j < count; ++j)
        {
            int[] counter = new int[testRange];
            int[] windowCounter = new int[testMultiple];
            for (int i = 0; i < testRange; ++i) counter[i] = 0;
            for (int i = 0; i < windowCounter.Length; ++i) windowCounter[i] = 0;
            countList.Add(counter);
            windowCountList.Add(windowCounter);
        }

        RandomInt r = new RandomInt(0);
        // 10 * 10000 * 1000 gives 100,000,000 draws, all made in Start and shared round-robin,
        // 10,000,000 per counter.
        int times = count * testRange * 1000;
        for (int i = 0; i < times; ++i)
        {
            // The draw indexes the counter directly, so it must lie in 0 to testRange - 1;
            // dividing by windowRange gives its window, so 4567 lands in window 456.
            int random = r.Next(testRange);
            int index = i % count;
            int[] curCounter = countList[index];
            int[] curWindowCounter = windowCountList[index];
            curCounter[random]++;
            curWindowCounter[random / windowRange]++;

        }

        for (int j = 0; j < count; ++j)
        {
            AnimationCurve curve = curves[j];

            int[] windowCounter = windowCountList[j];
            // One key per window: x is the window index and y its count.
            for (int i = 0; i < windowCounter.Length; ++i) curve.AddKey((float)i, (float)windowCounter[i]);
        }
    }

    void Update()
    {
        if (_lastWindowPos != windowPos) 
        {
            Debug.Log("WindowPos changed to " + windowPos);
            windowDistribution = new AnimationCurve();
            int startPos = windowPos * windowRange;
            int[] windowCounter = countList[0];
            // Only countList[0] is plotted; windowPos 3 plots the counts for values 30 to 39.
            for (int i = 0; i < windowRange; ++i) windowDistribution.AddKey((float)i, (float)windowCounter[startPos + i]);
            _lastWindowPos = windowPos;
        }
    }
}
