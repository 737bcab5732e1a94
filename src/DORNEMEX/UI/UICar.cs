using System.Collections;
using DORNEMEX.CarManager;
using DORNEMEX.Types;
using UnityEngine;

namespace DORNEMEX.UI
{
	/// <summary>
	/// The car shown behind the front end's screens: built for the model of the appearance asked
	/// for, painted with it, and turned on its stand while asked to. Until the object exists the
	/// calls do nothing.
	/// </summary>
	public class UICar : MonoSingleton<UICar>
	{
		[SerializeField] private Transform m_car_attach_point;
		[SerializeField] private GameObject m_car_lights;
		// The turn speed comes from the scene that holds the car, as the attach points do.
		[SerializeField] private float m_degrees_per_second;

		private CarInstanceUI m_car;
		private CarAppearanceId m_appearance_id;
		private bool m_custom_car_dirty;
		private bool m_is_rotating;

		/// <summary>
		/// The car is rebuilt only for another appearance, or after the custom paint changed.
		/// </summary>
		public static IEnumerator SetCarAppearance(CarAppearanceId id)
		{
			if (!isInstantiated || (id == Instance.m_appearance_id && !Instance.m_custom_car_dirty && Instance.m_car != null))
			{
				yield break;
			}
			yield return CarAppearanceManager.LoadCarAppearance(id, false);
			ICarAppearance appearance = CarAppearanceManager.GetCarAppearance(id);
			Instance.m_appearance_id = id;
			Instance.m_custom_car_dirty = false;
			Instance.show_car(CarManager.CarManager.CreateUICar(appearance.model));
			Instance.m_car.SetPaintjob(appearance);
		}

		/// <summary>
		/// Shows the paint kit's car: the model of that league wearing the texture being edited.
		/// </summary>
		public static void SetPaintKitCarUp(LeagueType league, int model, Texture body, Material rim)
		{
			if (!isInstantiated)
			{
				return;
			}
			Instance.m_appearance_id = null;
			Instance.show_car(CarManager.CarManager.CreateUICar((CarModel)model, league));
			Instance.m_car.SetPaintjob(body, null, rim);
		}

		public static void SetCustomCarDirty()
		{
			if (isInstantiated)
			{
				Instance.m_custom_car_dirty = true;
			}
		}

		public static void StartRotatingImmediateAnim()
		{
			if (isInstantiated)
			{
				Instance.m_is_rotating = true;
			}
		}

		public static void StopAnim()
		{
			if (isInstantiated)
			{
				Instance.m_is_rotating = false;
			}
		}

		public void TurnOnCarLights()
		{
			m_car_lights.SetActive(true);
		}

		public void TurnOffCarLights()
		{
			m_car_lights.SetActive(false);
		}

		private void show_car(CarInstanceUI car)
		{
			if (m_car != null)
			{
				m_car.DestroyMe();
			}
			m_car = car;
			m_car.transform.SetParent(m_car_attach_point, false);
		}

		void Update()
		{
			if (m_is_rotating)
			{
				m_car_attach_point.Rotate(0f, m_degrees_per_second * Time.deltaTime, 0f);
			}
		}
	}
}
