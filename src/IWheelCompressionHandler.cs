/// <summary>
/// Receives a float wheel compression value.
/// </summary>
public interface IWheelCompressionHandler
{
   void UpdateWheelCompression(float c);
}
