/*
 * Reply to AddTimeattackRank; it carries only the base code and message.
 */
using SimpleJSON;

namespace WebProtocol.ToClient
{
    public class AddTimeattackRank : Response
    {
        public AddTimeattackRank()
        {
        }
    }
}
