/*
 * Turns this object's physics collisions with colliders that have no rigidbody into wall-scrape
 * notifications. The notifications go to a controller that Start spawns as a sibling under the
 * same parent. Both enter and stay events report at most the first plausible contact per call.
 */
using UnityEngine;

public class DORNEMEXWallScrapeClient : MonoBehaviour
{
	private DORNEMEXWallScrapeController m_sc;

	private void Start()
	{
		m_sc = DORNEMEXPhysicsPrefabWarehouse.GetGlobal().InstantiateWallScrapeController();
		m_sc.name = "wallscrape_ctrl";
		m_sc.transform.parent = base.transform.parent;
	}

	private static bool is_wall(Collision c)
	{
		return c.rigidbody == null;
	}

	private static bool is_normal_a_plausible_wall_collision(Vector3 n)
	{
		// Keeps only contacts whose normal is mostly horizontal (|y| < 0.7), so floor and ceiling
		// hits are ignored.
		return DORNEMEXMath.Abs(n.y) < 0.7f;
	}

	private void handle_collision(Collision c)
	{
		if (!(m_sc == null) && is_wall(c))
		{
			for (int i = 0; i < c.contacts.Length; i++)
			{
				ContactPoint contactPoint = c.contacts[i];
				if (is_normal_a_plausible_wall_collision(contactPoint.normal))
				{
					m_sc.NotifyWallScrape(contactPoint.point, contactPoint.normal);
					break;
				}
			}
		}
	}

	private void OnCollisionEnter(Collision c)
	{
		handle_collision(c);
	}

	private void OnCollisionStay(Collision c)
	{
		handle_collision(c);
	}
}
