/*
 * Defines the string-based goal id type, with a shared NONE sentinel built through the private
 * constructor.
 */
using System;
using UnityEngine;

[Serializable]
public class GoalId : BaseIdType<string, GoalId>
{
   public GoalId() {}
   private GoalId (string val) : base (val) { }
    
   public static readonly GoalId NONE_GOAL_ID = new GoalId("NONE");
}
