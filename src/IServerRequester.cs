/*
 * Declares two request operations that take the same five string parameters and each return a
 * string.
 */
namespace telverio.helper {
    public interface IServerRequester {
        string SendInfoRequest(string identifier, string address, string handle, string status, string info);
        string SendDataRequest(string identifier, string address, string handle, string status, string info);
    }
}
