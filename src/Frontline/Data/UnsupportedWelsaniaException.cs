/*
 * Exception type that carries no message or data beyond its type.
 */
using System;

namespace Frontline.Data
{
    public class UnsupportedWelsaniaException : Exception
    {
        public UnsupportedWelsaniaException( )
        {
        }
    }
}
