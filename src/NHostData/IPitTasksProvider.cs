namespace NHostData
{
    /// <summary>
    /// The set of tasks for each car's pit stops
    /// </summary>
    public interface IPitTasksProvider
    {
        /// <summary>
        /// Tasks are tracked per player id.
        /// </summary>
        void NotifyInit( PitTasks p , int player_id );
        void NotifyFinished( int player_id );
        void NotifyDamageRepaired( int car_idx );
        void Get( out PitTasks p , int player_id );
    }
}
