using System.Xml.Serialization;
using ExpressDataUtils;
using UnityEngine;


namespace DORNEMEX.Input{
public interface IMGIXboxOneController
{
    ulong GetControllerId();
    uint GetUserId();
}
}
