/*
 * String-valued trophy identifier; only its parameterless constructor is public.
 */
using System;
[Serializable]
public class TrophyId : BaseIdType<string, TrophyId>
{
    public TrophyId() { }
    TrophyId(string val) : base(val) { }
}
