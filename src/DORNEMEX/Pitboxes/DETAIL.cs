/*
 * Pitbox detail levels; MAX is 3, the number of real levels.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.Pitboxes{
public enum DETAIL
{    
    LOW = 0,
    MED = 1,
    HIGH = 2,
    MAX = 3
};
}
