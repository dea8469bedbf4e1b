using System;

namespace RFsynth6
{
    /// <summary>
    /// The program's own exception, such as a unit it cannot drive.
    /// </summary>
    public class RFsynth6Exception : Exception
    {
        public RFsynth6Exception(string message)
            : base(message)
        {
        }
    }
}
