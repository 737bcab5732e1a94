/*
 * Forwards grass and dirt throw requests to the global grass thrower controller cached in Start,
 * so calls made before Start, or with no controller in the scene, have no target.
 */
using UnityEngine;
using DORNEMEX;

public class DORNEMEXGrassThrowerClient : MonoBehaviour
{
  private DORNEMEXGrassThrowerController m_gtc;

  private void Start()
  {
    m_gtc = DORNEMEXGrassThrowerController.GetGlobal();
  }

  public void ThrowGrass(Vector3 location, Vector3 forward, float rot_speed, Vector3 velocity)
  {
    m_gtc.ThrowGrass(location, forward, rot_speed, velocity);
  }

  public void ThrowDirt(Vector3 location, Vector3 forward, float rot_speed, Vector3 velocity)
  {
    m_gtc.ThrowDirt(location, forward, rot_speed, velocity);
  }
}
