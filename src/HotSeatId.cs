/*
 * Defines the string-based hot seat id type, with a shared NONE sentinel built through the private
 * constructor.
 */
using System;
using UnityEngine;

[Serializable]
public class HotSeatId : BaseIdType<string, HotSeatId>
{
    public HotSeatId() {}
    private HotSeatId (string val) : base (val) { }

    public static readonly HotSeatId NONE_HOT_SEAT_ID = new HotSeatId("NONE");
}
