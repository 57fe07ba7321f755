/*
 * AutoMapper profile that turns parsed device responses into business-layer models. Each
 * DataRecord becomes an HourRow. A TestResultResponse becomes DeviceReadings: its summary record
 * fills the test-level fields and its data records become HourReadings through the HourRow map. A
 * ConnectResponse becomes DeviceConnectionInfo. Raw integers are rescaled on the way: pressure is
 * divided by 100 into kilopascals and radon by 10 into picocuries per liter.
 */
using System;
using System.Linq;
using AutoMapper;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Model.Device;
using Spruce.DataLayer;

namespace Spruce.Parser.BelnodorRS2.Mapping {
    public class ParserProfile : Profile {

        public ParserProfile()
        {
            #region Device Test Result to Hour Row

            // Hour is ignored here because the DeviceReadings AfterMap sets it from each record's
            // position. AC, Battery and Tamper each test one bit of the Event flags. For example,
            // a Pressure of 10132 becomes 101.32 kPa, and a RadonConcentration of 25 becomes 2.5
            // pCi/L.
            CreateMap<DataRecord, HourRow>()
                .ForMember(t => t.AC, s => s.MapFrom(dr => dr.Event.HasFlag(Event.AcDisconnected)))
                .ForMember(t => t.Alpha, s => s.MapFrom(dr => dr.TotalAlphaCounts))
                .ForMember(t => t.Battery, s => s.MapFrom(dr => dr.Event.HasFlag(Event.Battery)))
                .ForMember(t => t.Hour, s => s.Ignore())
                .ForMember(t => t.Humidity, s => s.MapFrom(dr => new HumidityLevel(dr.Humidity, HumidityUnit.RelativeHumidityPercent)))
                .ForMember(t => t.Pressure, s => s.MapFrom(dr => new PressureLevel(dr.Pressure / 100.0, PressureUnit.Kilopascals)))
                .ForMember(t => t.RadonLevel, s => s.MapFrom(dr => new RadonLevel(dr.RadonConcentration / 10.0,RadonUnit.PicoCuriesPerLiter)))
                .ForMember(t => t.Tamper, s => s.MapFrom(dr => dr.Event.HasFlag(Event.TiltMotion)))
                .ForMember(t => t.Temperature, s => s.MapFrom(dr => new TemperatureLevel(dr.Temperature, TemperatureUnit.Celsius)))
                ;

            #endregion

            #region Device Result Response To DeviceReadings

            // Radon and pressure averages use the same scaling as the hourly rows.
            // OriginalDeviceName is the ToString of the same converter result used for DeviceType.
            // Each Presented flag is true when at least one record has a nonzero value, so an
            // empty DataRecords gives false for all four. A TestEnd of 0 maps to null, meaning no
            // end time. TestStart is always read as Unix seconds.
            CreateMap<TestResultResponse, DeviceReadings>()
                .ForMember(t => t.TestId, s => s.MapFrom(tr => new TestIdToStringConverter().Convert(tr.SummaryRecord.TestId, null, null)))
                .ForMember(t => t.AverageBarometricPressure, s => s.MapFrom(tr => new PressureLevel(tr.SummaryRecord.AveragePressure / 100.0, PressureUnit.Kilopascals)))
                .ForMember(t => t.AverageRelativeHumidity, s => s.MapFrom(tr => new HumidityLevel(tr.SummaryRecord.AverageHumidity, HumidityUnit.RelativeHumidityPercent)))
                .ForMember(t => t.AverageTemperature, s => s.MapFrom(tr => new TemperatureLevel(tr.SummaryRecord.AverageTemp, TemperatureUnit.Celsius)))
                .ForMember(t => t.Avg, s => s.MapFrom(tr => new RadonLevel(tr.SummaryRecord.AverageRadon/10.0, RadonUnit.PicoCuriesPerLiter)))
                .ForMember(t => t.Max, s => s.MapFrom(tr => new RadonLevel(tr.SummaryRecord.MaxRadon / 10.0, RadonUnit.PicoCuriesPerLiter)))
                .ForMember(t => t.Min, s => s.MapFrom(tr => new RadonLevel(tr.SummaryRecord.MinRadon / 10.0, RadonUnit.PicoCuriesPerLiter)))
                .ForMember(t => t.DeviceType, s => s.MapFrom(tr => new DeviceModelToDeviceTypeConverter().Convert(tr.SummaryRecord.DeviceModel, DeviceType.RS2, default(ResolutionContext))))
                .ForMember(t => t.OriginalDeviceName, s => s.MapFrom(tr => new DeviceModelToDeviceTypeConverter().Convert(tr.SummaryRecord.DeviceModel, DeviceType.RS2, default(ResolutionContext)).ToString()))
                .ForMember(t => t.Serial, s => s.MapFrom(tr => tr.SummaryRecord.DeviceSerial.ToString()))
                .ForMember(t => t.Delay, s => s.MapFrom(r => r.SummaryRecord.Delay))
                .ForMember(t => t.HourReadings, s => s.MapFrom(tr => tr.DataRecords))
                .ForMember(t => t.HumidityPresented, s => s.MapFrom(tr => tr.DataRecords.Any(dr => dr.Humidity != 0)))
                .ForMember(t => t.PressurePresented, s => s.MapFrom(tr => tr.DataRecords.Any(dr => dr.Pressure != 0)))
                .ForMember(t => t.TemperaturePresented, s => s.MapFrom(tr => tr.DataRecords.Any(dr => dr.Temperature != 0)))
                .ForMember(t => t.AlphaPresented, s => s.MapFrom(tr => tr.DataRecords.Any(dr => dr.TotalAlphaCounts != 0)))
                .ForMember(t => t.Tag, s => s.MapFrom(tr => ""))
                .ForMember(t => t.Version, s => s.MapFrom(tr => ""))
                .ForMember(t => t.TestStart, s => s.MapFrom(tr => DateTimeOffset.FromUnixTimeSeconds((long)tr.SummaryRecord.TestStart)))
                .ForMember(t => t.TestEnd, s => s.MapFrom(tr => tr.SummaryRecord.TestEnd > 0 ? DateTimeOffset.FromUnixTimeSeconds((long)tr.SummaryRecord.TestEnd) : (DateTimeOffset?)null))

                .AfterMap((s, t) =>
                {
                    // This runs after member mapping, so HourReadings is already filled. Hours are
                    // numbered from 1 in the order of DataRecords; for example, three records get
                    // hours 1, 2 and 3.
                    for (int c = 0; c < t.HourReadings.Count(); c++)
                    { 
                        t.HourReadings.ElementAt(c).Hour = c + 1;
                    }
                })
                ;

            #endregion

            #region Device Config Response

            // ConnectStatus is cast straight to the ConnectionStatus enum, so the two sets of
            // numeric values must line up. A number with no matching member passes through as an
            // undefined enum value instead of failing.
            CreateMap<ConnectResponse, DeviceConnectionInfo>()
                .ForMember(r => r.ConnectionStatus, d => d.MapFrom(s => (ConnectionStatus)s.ConnectStatus))
                .ForMember(r => r.Model, d => d.MapFrom(s => s.Model))
                .ForMember(r => r.Serial, d => d.MapFrom(s => s.Serial))
                .ForMember(r => r.QcCount, d => d.MapFrom(s => s.QcCount))

                ;

            #endregion

        }
    }
}
