/*
 * Keeps serial numbers in an in-memory set for the life of the instance, searchable by prefix.
 */
using System.Collections.Generic;
using System.Linq;
using GarvoNix.BusinessLayer;

namespace Spruce.Mocks
{
    public class MockSN1027SerialNumberController : ISN1027SerialNumberController
    {
        #region Private fields

        private HashSet<string> _serials = new HashSet<string>();

        #endregion

        #region Methods

        public void AddSerial(string serial)
        {
            // Adding a serial already present changes nothing.
            _serials.Add(serial);
        }

        public IEnumerable<string> FindSerials(string startsWith)
        {
            // The match is case-sensitive and culture-aware, and the result is lazy, so it
            // reflects later adds and removes.
            return _serials.Where(x => x.StartsWith(startsWith));
        }

        public void RemoveSerial(string serial)
        {
            _serials.Remove(serial);
        }

        #endregion
    }
}
