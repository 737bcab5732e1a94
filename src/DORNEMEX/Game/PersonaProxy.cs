/*
 * Pairs a persona with a second, proxy persona.
 */
namespace DORNEMEX.Game
{
    public struct PersonaProxy
    {
        public IPersona persona;
        public IPersona ProxyPersona;
    }
}
