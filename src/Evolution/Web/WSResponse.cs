/*
 * Status envelope deserialized from a service reply. The connection reads only its code to choose
 * how to react.
 */
namespace Evolution.Web
{
    public class WSResponse
    {
        public StatusCode code;
        public int servertime;
        public string status;

        public override string ToString()
        {
            return string.Format("Code: {0}, Status: {1}, ServerTime: {2}", code, status, servertime);
        }
    }
}
