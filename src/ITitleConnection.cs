/*
 * Connection pumped from both FixedUpdate and Update, each returning an error object, with a
 * synchronizer and disposal.
 */
using WebAPI;

public interface ITitleConnection
{
	IWWWError FixedUpdate();
	IWWWError Update();

	ISynchronizer Synchronizer();

	void Dispose();
}
