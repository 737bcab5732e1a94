/*
 * Identifies an Xbox One controller by controller id and user id.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.Input{
public interface IMGIXboxOneController
{
    ulong GetControllerId();
    uint GetUserId();
}
}
