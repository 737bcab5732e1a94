/*
 * Gives access to the PC controller manager.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.Platform.PC{
public interface IPCPlatformFeatures
{
    PCControllerManager GetPCControllerManager();
}
}
