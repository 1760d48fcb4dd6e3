/*
 * Sends a product id, a receipt, signed data and a signature, all strings, as the body;
 * ToClient.Purchase takes the reply.
 */
using System.Collections;

namespace WebProtocol.ToServer
{
    public class Purchase : Request
    {
        /// <summary>
        /// All four start empty, so any left unset are sent as empty strings rather than JSON null.
        /// </summary>
        public string product_id = string.Empty;
        public string receipt = string.Empty;
        public string signed_data = string.Empty;
        public string signature = string.Empty;

        public Purchase()
        {
        }

        public override Hashtable GetRequestData()
        {
            Hashtable result = new Hashtable();
            result.Add("product_id", product_id);
            result.Add("receipt", receipt);
            result.Add("signed_data", signed_data);
            result.Add("signature", signature);
            return result;
        }

        public override Response GetResponseInstance()
        {
            return new WebProtocol.ToClient.Purchase();
        }
    }
}
