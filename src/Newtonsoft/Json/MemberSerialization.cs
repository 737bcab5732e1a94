/*
 * OptOut serializes members unless excluded; OptIn serializes only marked members.
 */
namespace Newtonsoft.Json
{
    public enum MemberSerialization
    {
        OptOut,

        OptIn
    }
}
