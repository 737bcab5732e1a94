/*
 * Shows and hides a loading indicator and sets its text.
 */
using System.Xml.Serialization;
using ExpressDataUtils;
using UnityEngine;


namespace DORNEMEX.Globals{
public interface ILoadingIndicator {
void StartLoad();
void EndLoad();
void SetLoadingText(string text);
}
}
