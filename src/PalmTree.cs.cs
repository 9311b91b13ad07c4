/*
 * Groups Coconuts into branches and turns them into nested sway data. StartSway recalculates every
 * coconut, gathers the SwayControls into one list per branch, fires TreeSwayed with the result and
 * returns it. ApplyCurrentWeather ORs CurrentWeather into every coconut.
 */
using System;

using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;

public class PalmTree : MonoBehaviour
{
    public bool SwayOnAwake;

    public Coconut.WeatherType CurrentWeather;
    public SwayBranch[] Branches;

    public SwayEvent TreeSwayed;

    void Awake()
    {
        if (SwayOnAwake)
            StartSway();
    }

    public void ApplyCurrentWeather()
    {
        foreach (SwayBranch branch in Branches)
            foreach (Coconut coconut in branch.Coconuts)
                coconut.ApplyWeather(CurrentWeather);
    }

    public List<List<Coconut.SwayControl>> StartSway()
    {
        var outcome = new List<List<Coconut.SwayControl>>();
        // Outer order follows Branches and inner order follows each branch's Coconuts; CodeChecker
        // reads entries by these positions.
        for (int i = 0; i < Branches.Length; i++)
        {
            var newGroup = new List<Coconut.SwayControl>(Branches[i].Coconuts.Length);
            outcome.Add(newGroup);
            for (int j = 0; j < Branches[i].Coconuts.Length; j++)
            {
                var coconut = Branches[i].Coconuts[j];
                coconut.CalculateBoundsAndSwaying();
                newGroup.Add(coconut.swayControl);
            }
        }

        TreeSwayed.Invoke(outcome);

        return outcome;
    }
    [Serializable]
    public class SwayEvent : UnityEvent<List<List<Coconut.SwayControl>>>
    {

    }

    [Serializable]
    public class SwayBranch
    {
        public Coconut[] Coconuts;
    }
}
