/*
 * Signals a malformed frame: a bad total length or an unknown message id.
 */
using System;

namespace Ice.LibClient
{
    public class ProtoException : Exception
    {
        public ProtoException(string sDesc)
            : base(sDesc)
        { }
    }
}
