/*
 * Exception for a failed digital twin update that keeps a status code; ToString puts a fixed
 * heading and the code before the base text, which includes the stack trace.
 */
using System;

namespace Frontline.Data
{
    public class DigitalTwinUploadFailed : Exception
    {
        public int StatusCode;

        public DigitalTwinUploadFailed(int statusCode, string message) : base(message)
        {
            StatusCode = statusCode;
        }

        public override string ToString()
        {
            return $"Failed to update digital twin.\nStatus code: {StatusCode}\nMessage: {base.ToString()}";
        }
    }
}
