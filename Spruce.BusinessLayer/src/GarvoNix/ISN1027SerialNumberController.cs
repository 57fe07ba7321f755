using System.Collections.Generic;

namespace GarvoNix.BusinessLayer
{
    /// <summary>
    /// The SN1027 serial numbers the tester has used.
    /// </summary>
    public interface ISN1027SerialNumberController
    {
        void AddSerial(string serial);

        void RemoveSerial(string serial);

        IEnumerable<string> FindSerials(string startsWith);
    }
}
