/*
 * Reply to the Test request; its ProcessResponse reads nothing from the data.
 */
using SimpleJSON;

namespace WebProtocol.ToClient
{
    public class Test : Response
    {
        public Test()
        {
        }

        public override void ProcessResponse(string response)
        {
        }
    }
}
