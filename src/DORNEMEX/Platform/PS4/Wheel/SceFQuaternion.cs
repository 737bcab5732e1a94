/*
 * Four-float quaternion used for pad orientation in ScePadData.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.Platform.PS4.Wheel{
public  struct SceFQuaternion
{
    public float x;
    public float y;
    public float z;
    public float w;
};
}
