/*
 * Serializable error record for purchase requests; ToString prints an "[Error]" header followed by
 * requestId, errorCode and errorMessage on separate lines, each ending in a newline.
 */
using System;
using System.Text;

namespace IapError
{
    [Serializable]
    public class Error
    {
        public string requestId;
        public string errorCode;
        public string errorMessage;

        public string ToString()
        {
            StringBuilder sb = new StringBuilder("[Error]\n");
            sb.Append("requestId: " + requestId + "\n");
            sb.Append("errorCode: " + errorCode + "\n");
            sb.Append("errorMessage: " + errorMessage + "\n");

            return sb.ToString();
        }
    }
}
