/*
 * Pitbox car models; MAX is 3, the number of real models.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.Pitboxes{
public enum MODEL
{    
    FORD = 0,
    CHEVY = 1,
    TOYOTA = 2,
    MAX = 3
};
}
