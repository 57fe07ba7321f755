/*
 * Checks the SN1027 serial list kept in the local SQLite file: normalized adds, rejected
 * duplicates, prefix search and removal.
 */
using System;
using GarvoNix.Core.BusinessLogic;
using Spruce.BusinessLayer.Model.Exceptions;
using Xunit;

namespace GarvoNix.Tests.Storage
{
    public class SN1027SerialNumberControllerTests : IDisposable
    {
        private readonly LocalStorage _local = new LocalStorage();

        public void Dispose()
        {
            _local.Dispose();
        }

        [Fact]
        public void SerialIsAddedOnceFoundByPrefixAndRemoved()
        {
            var serials = new SN1027SerialNumberController(_local.UnitOfWork);
            // Surrounding spaces are trimmed and letters upper-cased, which is why "AB100" below
            // counts as a duplicate.
            serials.AddSerial(" ab100 ");
            serials.AddSerial("AB200");
            serials.AddSerial("CD300");

            Assert.Throws<BusinessAssertionException>(() => serials.AddSerial("AB100"));
            // The prefix finds both AB serials and leaves out CD300.
            Assert.Equal(new[] { "AB100", "AB200" }, serials.FindSerials("AB"));

            // Removal matches regardless of case, the same way adding does.
            serials.RemoveSerial("ab100");

            // A null prefix returns every remaining serial.
            Assert.Equal(new[] { "AB200", "CD300" }, serials.FindSerials(null));
            // Removing a serial that is no longer stored throws rather than doing nothing.
            Assert.Throws<BusinessAssertionException>(() => serials.RemoveSerial("AB100"));
        }
    }
}
