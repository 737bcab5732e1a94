/*
 * Per-viewport notices sent through IEventProvider.NotifyViewportEvent, covering pit-lane rule
 * breaks, penalties, and car damage or failures. Values count up from 0 in declaration order, so
 * inserting an entry renumbers every later one.
 */
namespace NHostData
{
    public enum ViewportEvent
    { 
        BGVE_BLACK_FLAG_PIT_SPEED_EXCEEDED,            
        BGVE_COURSE_PENALTY,                           
        BGVE_PIT_SPEED_WARNING,                      
        BGVE_WRONG_PIT_LANE,                        
        BGVE_PIT_CLOSED_WARNING,                    
        BGVE_BLACK_FLAG_PIT_CLOSED,                     
        BGVE_WHEEL_DAMAGED,                        
        BGVE_TIRE_BLOWN,                              
        BGVE_ROUGH_ENGINE,                           
        BGVE_CLUTCH_FAILURE,                         
        BGVE_BRAKE_DAMAGE,                          
        BGVE_GRILLE_DEBRIS,
        BGVE_POWER_STEERING
    };
}
