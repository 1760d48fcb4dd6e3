/*
 * A request with no body fields of its own; ToClient.GetMail takes its reply.
 */
namespace WebProtocol.ToServer
{
    public class GetMail : Request
    {
        public GetMail()
        {
        }

        public override Response GetResponseInstance()
        {
            return new WebProtocol.ToClient.GetMail();
        }
    }
}
