/*
 * Defines the string-based incentive id type, with a shared NONE sentinel built through the
 * private constructor.
 */
using System;
using UnityEngine;

[Serializable]
public class IncentiveId : BaseIdType<string, IncentiveId>
{
   public IncentiveId() {}
   private IncentiveId (string val) : base (val) { }
    
   public static readonly IncentiveId NONE_INCENTIVE_ID = new IncentiveId("NONE");
}
