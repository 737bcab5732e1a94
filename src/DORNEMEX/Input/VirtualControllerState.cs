/*
 * Stores a controller snapshot as fixed-size arrays of button flags and analog values, indexed by
 * converting enum values to int. The two concrete states differ only in their enum types and array
 * sizes. Merge and Copy combine snapshots of the same kind.
 */
using System;

namespace DORNEMEX.Input
{
    public abstract class BaseControllerState<TDigital, TAnalog>
		where TDigital : IConvertible
		where TAnalog : IConvertible
	{
        private bool[] m_buttons;
        private float[] m_analogs;

		protected BaseControllerState(int num_buttons, int num_analogs)
        {
            m_buttons = new bool[num_buttons];
            m_analogs = new float[num_analogs];
        }

        /// <summary>
        /// Convert.ToInt32 yields the enum's underlying value, so each enum value must lie below
        /// the array size given to the constructor, or indexing throws.
        /// </summary>
        private int enum_to_int<T>(T c) where T : IConvertible
        {
            return Convert.ToInt32(c);
        }

        public bool GetButton(TDigital c)
		{
            int index = enum_to_int(c);
            return m_buttons[index];
        }

        public void SetButton(TDigital c, bool val)
		{
            int index = enum_to_int(c);
            m_buttons[index] = val;
        }

        public float GetAnalog(TAnalog c)
		{
            int index = enum_to_int(c);
            return m_analogs[index];
        }

        public void SetAnalog(TAnalog c, float val)
		{
            int index = enum_to_int(c);
            m_analogs[index] = val;
        }

        public void Clear()
		{
            for (int i = 0; i < m_buttons.Length; i++)
			{
                m_buttons[i] = false;
            }
            for (int i = 0; i < m_analogs.Length; i++)
			{
                m_analogs[i] = 0;
            }
        }

        /// <summary>
        /// Buttons are ORed. Each analog keeps the value with the larger magnitude, e.g. current
        /// 0.3 and other -0.8 gives -0.8; on a tie the current value stays.
        /// </summary>
        public void Merge(BaseControllerState<TDigital, TAnalog> s)
		{
            for (int i = 0; i < m_buttons.Length; i++)
			{
                m_buttons[i] |= s.m_buttons[i];
            }
            for (int i = 0; i < m_analogs.Length; i++)
			{
                if (UnityEngine.Mathf.Abs(s.m_analogs[i]) > UnityEngine.Mathf.Abs(m_analogs[i]))
                {
                    m_analogs[i] = s.m_analogs[i];
                }
            }
        }

        /// <summary>
        /// Copies element by element into this object's own arrays, so the two states stay
        /// independent afterwards.
        /// </summary>
        public void Copy(BaseControllerState<TDigital, TAnalog> s)
		{
            for (int i = 0; i < m_buttons.Length; i++)
			{
                m_buttons[i] = s.m_buttons[i];
            }
            for (int i = 0; i < m_analogs.Length; i++)
			{
                m_analogs[i] = s.m_analogs[i];
            }
        }
    }

    public class VirtualControllerState : BaseControllerState<ControllerDigitalControlType, ControllerAnalogControlType>
    {
        public VirtualControllerState() : base(47, 17)
        {
        }
    }

	public class GameControllerState : BaseControllerState<GameDigitalControlType, GameAnalogControlType>, IGameControllerState
    {
        public GameControllerState() : base(50, 15)
        {
        }

		/// <summary>
		/// Explicit interface members forward to the base class accessors.
		/// </summary>
		bool IGameControllerState.GetButton(GameDigitalControlType c)
		{
			return GetButton(c);
		}
			
		float IGameControllerState.GetAnalog(GameAnalogControlType c)
		{
			return GetAnalog(c);
		}
    }

}
