// Stand-in for the device-management web service's client library (in-memory service, see SELBELIAManager).
using System;

namespace IXVEVO.SCCM.SELBELIAInterface
{
    /// <summary>
    /// A request that the service refused; ToString gives the service's error text.
    /// </summary>
    public class SELBELIAException : Exception
    {
        public SELBELIAException(string message)
            : base(message)
        {
        }

        public override string ToString()
        {
            return Message;
        }
    }
}
