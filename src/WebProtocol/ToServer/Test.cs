/*
 * Request that sends only the base fields; its reply is parsed as ToClient.Test.
 */
namespace WebProtocol.ToServer
{
    public class Test : Request
    {
        public Test()
        {
        }
        
        public override Response GetResponseInstance()
        {
            return new WebProtocol.ToClient.Test();
        }
    }
}
