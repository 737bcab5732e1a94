/*
 * Holds one car's result row for the results screens: car index, place, time, laps down, stage
 * points, an extra text line and a stage-win flag.
 */
using UnityEngine;
using UnityEngine.UI;

using DORNEMEX.ResultsDisplay;

namespace DORNEMEX.ResultsDisplay {
    public class ContestResult
    {
        public int car;
        public int place;
        public float time;
        public int lapsDown;
        public int stagePoints;
        public string advanced_text;
        public bool wonAStage;
        public ContestResult()
        {
        }
        public ContestResult(int c, int p, float t, int laps_down)
        {
            car=c;
            place=p;
            time=t;
            lapsDown=laps_down;
            // Stage points start at -1 here rather than 0; the parameterless constructor leaves
            // them at 0.
            stagePoints=-1;
            advanced_text=string.Empty;
            wonAStage=false;
        }
        
    }
}
