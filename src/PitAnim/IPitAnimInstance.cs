using System;

namespace PitAnim
{
	/// <summary>
	/// A pit crew animation on the pit box object: the full stop or damage repair only.
	/// </summary>
	public interface IPitAnimInstance
	{
		void Init( int player_idx );
		void NotifyPause( bool pause );
		/// <summary>Matches the animation's pace to the physics pit stop, started at start_time.</summary>
		void AdjustSpeed( PhysType.LCarPitStopStatus ps_status, float start_time );
		void RegisterAnimOverCallback( Action anim_over );
		void Terminate();
	}
}
