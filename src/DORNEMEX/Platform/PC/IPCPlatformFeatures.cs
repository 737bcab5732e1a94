using System.Xml.Serialization;
using ExpressDataUtils;
using UnityEngine;


namespace DORNEMEX.Platform.PC{
public interface IPCPlatformFeatures
{
    PCControllerManager GetPCControllerManager();
}
}
