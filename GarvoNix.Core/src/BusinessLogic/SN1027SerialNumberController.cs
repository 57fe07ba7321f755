/*
 * Keeps a registry of SN1027 serial numbers, stored as device entities in the unit of work's
 * used-device repository. Every serial is upper-cased and trimmed before lookup, so " ab12" and
 * "AB12" refer to the same record. Adding and removing each look the record up by device type and
 * serial, then insert or delete and save; a blank serial, a duplicate on add or a missing serial
 * on remove raises a business assertion instead. Searching returns every SN1027 serial in sorted
 * order, optionally narrowed by a prefix.
 */
using GarvoNix.BusinessLayer;
using Spruce.BusinessLayer.Model.Exceptions;
using Spruce.DataLayer;
using Spruce.DataLayer.Model;
using System.Collections.Generic;
using System.Linq;

namespace GarvoNix.Core.BusinessLogic
{
    public class SN1027SerialNumberController : ISN1027SerialNumberController
    {
        private IUnitOfWork _unitOfWork;

        public SN1027SerialNumberController(IUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
        }

        public void AddSerial(string serial)
        {
            // Upper-casing comes before trimming, so whitespace-only input becomes empty and is
            // rejected below; for example " ab12 " becomes "AB12".
            serial = serial.ToUpperInvariant().Trim();
            if (string.IsNullOrEmpty(serial))
            {
                throw new BusinessAssertionException("Invalid serial number");
            }
            var dt = DeviceType.SN1027;
            // The duplicate check is limited to SN1027 entries, so the same serial stored under
            // another device type does not block the insert.
            var existing = _unitOfWork.UsedDeviceRepository.All.Where(d => d.DeviceType == dt && d.Serial == serial).FirstOrDefault();
            if (existing == null)
            {
                // DeviceName is set to an empty string rather than left unset.
                var entity = new DeviceEntity()
                {
                    DeviceType = dt,
                    DeviceName = string.Empty,
                    Serial = serial,
                };
                _unitOfWork.UsedDeviceRepository.Insert(entity);
                // Save runs only after a successful insert or delete, and a rejected call throws
                // before the repository is touched.
                _unitOfWork.Save();
            }
            else
            {
                throw new BusinessAssertionException("SN1027 with specified serial already exists");
            }
        }

        public void RemoveSerial(string serial)
        {
            serial = serial.ToUpperInvariant().Trim();
            if (string.IsNullOrEmpty(serial))
            {
                throw new BusinessAssertionException("Invalid serial number");
            }
            var dt = DeviceType.SN1027;
            var existing = _unitOfWork.UsedDeviceRepository.All.Where(d => d.DeviceType == dt && d.Serial == serial).FirstOrDefault();
            if (existing != null)
            {
                _unitOfWork.UsedDeviceRepository.Delete(existing);
                _unitOfWork.Save();
            }
            else
            {
                throw new BusinessAssertionException("SN1027 with specified serial is not found");
            }
        }

        public IEnumerable<string> FindSerials(string startsWith)
        {
            var dt = DeviceType.SN1027;
            // All SN1027 serials are sorted and loaded into a list first, so prefix filtering runs
            // in memory over the whole list.
            var values = _unitOfWork.UsedDeviceRepository.All.Where(d => d.DeviceType == dt).OrderBy(d => d.Serial).Select(d => d.Serial).ToList();
            if (!string.IsNullOrEmpty(startsWith))
            {
                // The prefix is normalised the same way as stored serials, so "ab" matches "AB12";
                // a null or empty prefix returns the full sorted list.
                return values.Where(s => s.StartsWith(startsWith.ToUpperInvariant().Trim())).ToList();
            }
            return values;
        }
    }
}
