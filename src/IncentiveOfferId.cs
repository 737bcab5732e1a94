/*
 * Defines the string-based incentive offer id type, with a shared NONE sentinel built through the
 * private constructor.
 */
using System;
using UnityEngine;

[Serializable]
public class IncentiveOfferId : BaseIdType<string, IncentiveOfferId>
{
   public IncentiveOfferId() {}
   private IncentiveOfferId (string val) : base (val) { }
    
   public static readonly IncentiveOfferId NONE_INCENTIVE_OFFFER_ID = new IncentiveOfferId("NONE");
}
