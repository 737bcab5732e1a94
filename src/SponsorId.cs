/*
 * Sponsor id type that stores a string value through BaseIdType; only the parameterless
 * constructor is public.
 */
using UnityEngine;
using System;

[Serializable]
public class SponsorId : BaseIdType<string, SponsorId> 
{
    public SponsorId() 
    {
    
    }

    private SponsorId(string val) : base( val ) 
    {
    }
}
