/*
 * Placeholder dash strings for results fields that have no value, one constant per kind of field;
 * the lap time one keeps the minutes, seconds and milliseconds layout.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.ResultsDisplay {
    public class EmptyStrings {
        public const string POS_CHANGE = "---";
        public const string POS = "--";
        public const string LAP = "--";
        public const string NAME = "----------";
        public const string LAP_TIME = "--:--.---";
        public const string PITTING_STATUS = "---";
    }
}
